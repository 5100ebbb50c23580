/*
 * Serializable link between a user and a token, with a free-text note; the user identifier travels
 * under the JSON key userId.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Registration : IDTO
	{
		[JsonProperty(PropertyName = "userId")]
		private string userServiceIdentifier;
		/// <summary>
		/// Stored and serialized as given; nothing here checks its format or whether it is empty.
		/// </summary>
		[JsonProperty(PropertyName = "token")]
		private string token;
		[JsonProperty(PropertyName = "note")]
		private string note;

		public Registration()
		{ }

		public string UserServiceIdentifier
		{
			get { return this.userServiceIdentifier; }
			set { this.userServiceIdentifier = value; }
		}

		public string Token
		{
			get { return this.token; }
			set { this.token = value; }
		}

		public string Note
		{
			get { return this.note; }
			set { this.note = value; }
		}

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
