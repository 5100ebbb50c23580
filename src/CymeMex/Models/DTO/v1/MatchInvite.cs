/*
 * Describes an invitation to a match. It holds the match and the invited user by identifier, the
 * inviting User, the invitee's PlayerMatchEntry, a full User record and the invite's status.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MatchInvite : IDTO
	{
		[JsonProperty(PropertyName="matchId")] private string matchServiceIdentifier;
		/// <summary>
		/// The invited user appears twice, as this identifier and in the user field, and nothing
		/// here keeps the two consistent.
		/// </summary>
		[JsonProperty(PropertyName="userId")] private string  userServiceIdentifier;
		[JsonProperty(PropertyName="invitedBy")] private User invitedBy;
		[JsonProperty(PropertyName="matchEntry")] private PlayerMatchEntry matchEntry;
		[JsonProperty(PropertyName="user")] private User user;// for user info
		/// <summary>
		/// Until set, this holds the zero value of MatchInviteStatus.
		/// </summary>
		[JsonProperty(PropertyName="status")] private MatchInviteStatus status;


		public MatchInvite () : base()
		{
		}

		public string MatchServiceIdentifier {
			get { return matchServiceIdentifier; }
			set{ matchServiceIdentifier = value; }
		}

		public string UserServiceIdentifier {
			get { return userServiceIdentifier; }
			set{ userServiceIdentifier = value; }
		}

		public User InvitedBy {
			get { return invitedBy; }
			set{ invitedBy = value; }
		}

		public PlayerMatchEntry MatchEntry {
			get { return matchEntry; }
			set{ matchEntry = value; }
		}

		public User User {
			get { return user; }
			set{ user = value; }
		}

		public MatchInviteStatus Status {
			get { return status; }
			set{ status = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
