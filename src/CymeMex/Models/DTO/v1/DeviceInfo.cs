/*
 * Carries a device identifier and a registration flag as a serializable data object, and ModelType
 * reports the runtime class name.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DeviceInfo : IDTO
	{
		[JsonProperty(PropertyName="deviceId")] private string deviceId;
		/// <summary>
		/// Nullable, so a missing value stays null and is not read as false.
		/// </summary>
		[JsonProperty(PropertyName="IsRegistered")] private bool? isRegistered;

		public DeviceInfo ()
		{
		}

		public string DeviceId{ 
			get { 	return deviceId; }
			set{	deviceId = value;}
		}

		public bool? IsRegistered{ 
			get { 	return isRegistered; }
			set{	isRegistered = value;}
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
