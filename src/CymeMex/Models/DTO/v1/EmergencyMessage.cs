/*
 * Data object carrying a header and a message text, each serialized under its own name. Nothing
 * here checks either value, so both may be null.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;


namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public  class EmergencyMessage : IDTO
	{
		[JsonProperty(PropertyName = "message")] private string message;
		[JsonProperty(PropertyName = "header")] private string header;

		public EmergencyMessage ()
		{
		}

		public string Message {
			get { return message; }
			set { message = value; }
		}
		public string Header {
			get { return header; }
			set { header = value; }
		}
		
		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
