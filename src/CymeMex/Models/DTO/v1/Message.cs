/*
 * Serializable record of one message: identifiers for the message and its registration, creation
 * time, a sent flag, notification text, a registration token and an app id. Opt-in serialization
 * writes only the attributed private fields, under JSON keys that can differ from the property
 * names, such as messageId for MessageServiceIdentifier.
 */
using System;

using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	 [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Message : IDTO
	{
		[JsonProperty(PropertyName = "messageId")]
		private string messageServiceIdentifier;
		[JsonProperty(PropertyName = "registrationId")]
		private string registrationServiceIdentifier;
		[JsonProperty(PropertyName = "created")]
		private DateTime created;
		[JsonProperty(PropertyName = "sent")]
		private bool sent;
		[JsonProperty(PropertyName = "notification")]
		private string notification;
		[JsonProperty(PropertyName = "registrationToken")]
		private string registrationToken;
		[JsonProperty(PropertyName = "appId")]
		private string appId;

		public Message()
		{ }

		public string MessageServiceIdentifier
		{
			get { return this.messageServiceIdentifier; }
			set { this.messageServiceIdentifier = value; }
		}

		public string RegistrationServiceIdentifier
		{
			get { return this.registrationServiceIdentifier; }
			set { this.registrationServiceIdentifier = value; }
		}

		public DateTime Created
		{
			get { return this.created; }
			set { this.created = value; }
		}

		public bool Sent
		{
			get { return this.sent; }
			set { this.sent = value; }
		}

		public string Notification
		{
			get { return this.notification; }
			set { this.notification = value; }
		}

		public string RegistrationToken
		{
			get { return this.registrationToken; }
			set { this.registrationToken = value; }
		}
		
		public string AppId
		{
			get { return this.appId; }
			set { this.appId = value; }
		}

		public string ModelType 
		{
                // Returns the runtime type name, so a subclass would report its own name rather
                // than Message.
                get { return this.GetType().Name; }
    	 }
	}
}
