/*
 * Holds one chat message posted in a match: the text, the creation time, the sender identifier,
 * the identifier of the match it belongs to and the message's own service identifier. Its date,
 * msg and sid keys match DirectMessage's, while the sender and the match use fr and fo.
 */
using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public  class MatchMessage : IDTO
	{
		[JsonProperty(PropertyName = "date")] private DateTime created;
		[JsonProperty(PropertyName = "msg")] private String message;
		
		[JsonProperty(PropertyName = "fr")] private String from;
		/// <summary>
		/// Exposed as MatchServiceIdentifier.
		/// </summary>
		[JsonProperty(PropertyName = "fo")] private String forMatch;
		[JsonProperty(PropertyName = "sid")] protected String serviceIdentifier;

		public MatchMessage () : base()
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

		public String FromUserServiceIdentifier {
			get{ return from; }
			set{ from = value; }
		}

		public String MatchServiceIdentifier {
			get{ return forMatch; }
			set{ forMatch = value; }
		}

		public String ServiceIdentifier {
			get{ return serviceIdentifier; }
			set{ serviceIdentifier = value; }
		}
		
		public string ModelType {
			get { return GetType().Name; }
		}

	}
}
