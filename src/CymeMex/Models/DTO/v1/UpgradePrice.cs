/*
 * Pairs a platform id with a price for that platform, sent under the JSON keys platformpsk and
 * price.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	 [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class UpgradePrice : IDTO
	{
		[JsonProperty(PropertyName = "platformpsk")]
		private int platformpsk;
		/// <summary>
		/// Kept as a string, so the text form of the price passes through without numeric parsing.
		/// </summary>
		[JsonProperty(PropertyName = "price")]
		private string price;

		public UpgradePrice()
		{ }

		public int PlatformId
		{
			get { return this.platformpsk; }
			set { this.platformpsk = value; }
		}

        public string Price
        {
            get { return this.price; }
            set { this.price = value; }
        }

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
