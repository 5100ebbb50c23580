/*
 * Carries a user's feedback as a data object: the sender's identifier, a topic and the message
 * text. The identifier is serialized under the key userId, although the field and property call it
 * a service identifier.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class FeedbackMessage : IDTO
	{
		[JsonProperty(PropertyName="userId")] private string userServiceIdentifier;
		[JsonProperty(PropertyName="topic")] private string topic;
		[JsonProperty(PropertyName="message")] private string message;

		public FeedbackMessage ()
		{
		}

		public string UserServiceIdentifier
		{
			get {return userServiceIdentifier;}
			set {userServiceIdentifier = value;}
		}
		
		public string Topic
		{
			get {return topic;}
			set {topic = value;}
		}
		
		public string Message
		{
			get {return message;}
			set {message = value;}
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
