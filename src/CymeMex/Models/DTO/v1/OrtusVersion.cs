using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	/// <summary>
	/// Ortus version.
	/// That is, a response to a version query.
	/// </summary>
	 [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class OrtusVersion : IDTO
	{
		/// <summary>
		/// The JSON key stays "platformpsk" even though the property is exposed as PlatformId.
		/// </summary>
		[JsonProperty(PropertyName = "platformpsk")]
		private int platformpsk;
		[JsonProperty(PropertyName = "minversion")]
		private string minversion;
		/// <summary>
		/// May be null, and Includes then applies no upper bound.
		/// </summary>
		[JsonProperty(PropertyName = "maxversion")]
		private string maxversion;
		[JsonProperty(PropertyName = "description")]
		private string description;

		/// <summary>
		/// Nulary constructor
		/// </summary>
		public OrtusVersion() { }


		/// <summary>
		/// Backed by the "platformpsk" field; renaming the field's JSON key would break parsing of
		/// existing replies.
		/// </summary>
		public int PlatformId
		{
			get
			{
				return this.platformpsk;
			}
			set
			{
				this.platformpsk = value;
			}

		}

		/// <summary>
		/// Gets or sets the minimum version.
		/// </summary>
		/// <value>The min version.</value>
		public string MinVersion
		{
			get
			{
				return this.minversion;
			}
			set
			{
				this.minversion = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the maximum version.
		/// </summary>
		/// <value>The max version.</value>
		public string MaxVersion
		{
			get
			{
				return this.maxversion;
			}
			set
			{
				this.maxversion = value;
			}
		}

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

        public string ModelType 
		{
            get { return this.GetType().Name; }
    	 }
	}
}
