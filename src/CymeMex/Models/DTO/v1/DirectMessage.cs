/*
 * Holds one direct message between two users as a data object. It carries the text, the creation
 * time, the sender and recipient identifiers, a read flag, the message's own service identifier
 * and a message type, each serialized under a short key.
 */
using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DirectMessage : IDTO
	{
		[JsonProperty(PropertyName = "date")] private DateTime created;
		[JsonProperty(PropertyName = "msg")] private String message;
		
		/// <summary>
		/// The short keys t and f carry the recipient and sender identifiers, which are exposed as
		/// ToUserServiceIdentifier and FromUserServiceIdentifier.
		/// </summary>
		[JsonProperty(PropertyName = "t")] private String to;
		[JsonProperty(PropertyName = "f")] private String from;
		
		[JsonProperty(PropertyName = "ir")] private bool isRead;
		/// <summary>
		/// Protected, so subclasses can set these directly. Until set, serviceIdentifier is null
		/// and messageType holds its enum's zero value.
		/// </summary>
		[JsonProperty(PropertyName = "sid")] protected String serviceIdentifier;
		[JsonProperty(PropertyName = "mt")] protected DirectMessageType messageType;

		public DirectMessage () : base()
		{
		}

		public DateTime Created {
			get { return created; }
			set { created = value; }
		}
		
		public String Message {
			get{ return message; }
			set{ message = value; }
		}

		public bool IsRead {
			get{ return isRead; }
			set{ isRead = value; }
		}

		public String ToUserServiceIdentifier {
			get{ return to; }
			set{ to = value; }
		}

		public String FromUserServiceIdentifier {
			get{ return from; }
			set{ from = value; }
		}

		public String ServiceIdentifier {
			get{ return serviceIdentifier; }
			set{ serviceIdentifier = value; }
		}

		public DirectMessageType MessageType {
			get{ return messageType; }
			set{ messageType = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
