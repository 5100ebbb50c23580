/*
 * Holds four AuthoritativeMatch lists under the keys invited, inlobby, inprogress and completed,
 * which are the same keys GetMatchesParameters uses for its flags. It also holds a list of the
 * latest MatchMessage entries.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class GetMatchesResult : IDTO
	{
		[JsonProperty(PropertyName="invited")] private DTOList<AuthoritativeMatch> _invited;
		[JsonProperty(PropertyName="inlobby")] private DTOList<AuthoritativeMatch> _inLobby;
		[JsonProperty(PropertyName="inprogress")] private DTOList<AuthoritativeMatch> _inProgress;
		[JsonProperty(PropertyName="completed")] private DTOList<AuthoritativeMatch> _completed;
		/// <summary>
		/// Each list stays null unless it is assigned or deserialized, so a group missing from the
		/// payload reads as null, not as an empty list.
		/// </summary>
		[JsonProperty(PropertyName="latestmessages")] private DTOList<MatchMessage> _latestMessages;



		public GetMatchesResult () : base()
		{
		}
		
		public DTOList<AuthoritativeMatch> Invited {
			get{ return _invited;}
			set{_invited = value;}
		}

		public DTOList<AuthoritativeMatch> InLobby {
			get{ return _inLobby;}
			set{_inLobby = value;}
		}
		
		public DTOList<AuthoritativeMatch> InProgress {
			get{ return _inProgress;}
			set{_inProgress = value;}
		}
		
		public DTOList<AuthoritativeMatch> Completed {
			get{ return _completed;}
			set{_completed = value;}
		}

		public string ModelType {
			get { return GetType ().Name; }
		}

		public DTOList<MatchMessage> LatestMessages {
			get { return _latestMessages; }
			set { _latestMessages = value; }
		}
	}
}
