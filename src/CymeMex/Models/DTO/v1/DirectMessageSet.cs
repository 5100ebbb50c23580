/*
 * Groups a list of DirectMessage entries with the user identifiers they concern and the identifier
 * of the message the set starts from, each under its own short key.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DirectMessageSet : IDTO
	{
		/// <summary>
		/// One instance is shared by every caller. Readonly fixes only the reference, so any item
		/// added to this list is seen everywhere it is used.
		/// </summary>
		public static readonly DTOList<string> AllUsers = new DTOList<string>();

		[JsonProperty(PropertyName="usrs")] private DTOList<string> users;
		[JsonProperty(PropertyName="msgs")] private DTOList<DirectMessage> data;
		
		[JsonProperty(PropertyName="smpsk")] private string startMessageIdentifier; 

		public DirectMessageSet () : base()
		{
		}

		public DTOList<string> UserServiceIdentifiers{
			get { return users; }
			set { users = value; }
		}

		public DTOList<DirectMessage> Data {
			get { return data; }
			set { data = value; }
		}

		public string StartMessageServiceIdentifier {
			get { return startMessageIdentifier; }
			set { startMessageIdentifier = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
	}
}
