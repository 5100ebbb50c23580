/*
 * Carries a single receipt string under the JSON key "data"; with opt-in serialization only the
 * attributed field is written.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class AppleReceiptData : IDTO
	{
		[JsonProperty(PropertyName = "data")]
		private string data;

		public AppleReceiptData()
		{ }

		public string Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}

        public string ModelType 
		{
            get { return this.GetType().Name; }
    	 }
	}
}
