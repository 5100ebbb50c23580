/*
 * Serializable user account: username and password, email with its verification and subscription
 * flags, service identifier, permissions, registrations, status and a Steam identifier. It
 * implements IServiceIdentifiable through ServiceIdentifier, and opt-in serialization writes each
 * attributed private field under its own JSON key.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class User : IDTO, IServiceIdentifiable
	{
		[JsonProperty(PropertyName="username")]
		private string username;
		/// <summary>
		/// Attributed like the other fields, so the password is written whenever a User is
		/// serialized.
		/// </summary>
		[JsonProperty(PropertyName = "password")]
		private string password;
		[JsonProperty(PropertyName = "email")]
		private string email;
		/// <summary>
		/// Backs ServiceIdentifier and travels as userId, the same key that Registration uses for
		/// its user.
		/// </summary>
		[JsonProperty(PropertyName = "userId")]
		private string serviceIdentifier;
		/// <summary>
		/// Serialized under the key authorization. It stays null unless assigned, even though a new
		/// UserPermissions creates its own list.
		/// </summary>
		[JsonProperty(PropertyName = "authorization")]
		private UserPermissions userPermissions;
		/// <summary>
		/// Null on a new User, so callers must assign a list before adding to it.
		/// </summary>
		[JsonProperty(PropertyName = "registrations")]
		private DTOList<Registration> registrations;
		[JsonProperty(PropertyName = "verified")]
		private bool verifiedEmail;
		[JsonProperty(PropertyName = "status")]
		private UserStatus status;
		[JsonProperty(PropertyName = "emailsub")]
		private bool emailSubscription;
        [JsonProperty(PropertyName = "steamId")]
		private string steamIdentifier;

		public User()
		{ }

		public string Username
		{
			get { return this.username; }
			set { this.username = value; }
		}

		public string Password
		{
			get { return this.password; }
			set { this.password = value; }
		}

		public string Email
		{
			get { return this.email; }
			set { this.email = value; }
		}

		public string ServiceIdentifier
		{
			get { return this.serviceIdentifier; }
			set
			{
				this.serviceIdentifier = value;
			}
		}

		public UserPermissions UserPermissions
		{
			get { return this.userPermissions; }
			set { this.userPermissions = value; }
		}

		public DTOList<Registration> Registrations
		{
			get { return this.registrations; }
			set { this.registrations = value; }
		}

		public bool VerifiedEmail
		{
			get { return this.verifiedEmail; }
			set { this.verifiedEmail = value; }
		}

		public UserStatus Status
		{
			get { return this.status; }
			set { this.status = value; }
		}

		public bool EmailSubscription
		{
			get { return this.emailSubscription; }
			set { this.emailSubscription = value; }
		}

        public string SteamIdentifier
        {
            get { return this.steamIdentifier; }
            set { this.steamIdentifier = value; }
        }

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
