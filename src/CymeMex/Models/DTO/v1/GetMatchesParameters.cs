/*
 * Query object that chooses which groups of matches to fetch. Boolean flags select invited, lobby,
 * in-progress and completed matches, two more flags set minimize and recent, and an optional list
 * names specific matches by identifier.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class GetMatchesParameters : IDTO
	{
		/// <summary>
		/// Every flag defaults to false, so a fresh instance serializes all six flags as false.
		/// </summary>
		[JsonProperty(PropertyName="invited")] private bool _invited;
		[JsonProperty(PropertyName="inlobby")] private bool _inLobby;
		[JsonProperty(PropertyName="inprogress")] private bool _inProgress;
		[JsonProperty(PropertyName="completed")] private bool _completed;
		[JsonProperty(PropertyName="minimize")] private bool _minimize;
		[JsonProperty(PropertyName="recent")] private bool _recent;
		/// <summary>
		/// Each entry names one match only by its matchId. The list is null unless assigned.
		/// </summary>
		[JsonProperty(PropertyName="requestedMatches")] private DTOList<IdentifiableMatch> _requestedMatches;


		public GetMatchesParameters ()
		{
		}

		public bool Invited {
			get{ return _invited;}
			set{_invited = value;}
		}

		public bool InLobby {
			get{ return _inLobby;}
			set{_inLobby = value;}
		}

		public bool InProgress {
			get{ return _inProgress;}
			set{_inProgress = value;}
		}

		public bool Completed {
			get{ return _completed;}
			set{_completed = value;}
		}
		
		public bool Minimize {
			get{ return _minimize;}
			set{_minimize = value;}
		}
		
		public bool Recent {
			get{ return _recent;}
			set{_recent = value;}
		}
		
		public DTOList<IdentifiableMatch> RequestedMatches {
			get{ return _requestedMatches;}
			set{_requestedMatches = value;}
		}

		public string ModelType {
			get { return GetType ().Name; }
		}

}
}
