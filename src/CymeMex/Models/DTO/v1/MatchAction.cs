using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;
using CymeMex.Models.DTO;

namespace CymeMex.Models.DTO.v1
{
	
	/// <summary>
	/// Match action wrapper is necessary due to the fact that when sent to front-end, action is in full archive form (from JSON spec)
	/// Whereas when being sent back from client-side to server-side, action is in minified form
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class MatchAction : IDTO, IServiceIdentifiable
	{		
		
		/// <summary>
		/// Same "matchId" key as IdentifiableMatch, though this class does not inherit from it.
		/// </summary>
		[JsonProperty(PropertyName = "matchId")] private string serviceIdentifier;
		/// <summary>
		/// Strike count for the actor, and whether this action added one.
		/// </summary>
		[JsonProperty(PropertyName = "strikes")] private int actorStrikes;
		[JsonProperty(PropertyName = "causedStrike")] private bool actionCausedStrike;
		
		/// <summary>
		/// The converter writes the action in minified form for the trip to the server; a different
		/// converter would change the wire format.
		/// </summary>
		[JsonProperty(PropertyName = "action"),
		JsonConverter(typeof(CymeMex.Models.v1.MinimizedArchivableSerializationConverter))] private IOrtusAction action;

		public MatchAction () : base()
		{
		}
		
		

		public string ServiceIdentifier {
			get{ return serviceIdentifier;}
			set{ serviceIdentifier = value;}
		}


		public IOrtusAction Action {
			get{ return action;}
			set{ action = value;}
		}

		public int ActorStrikes {
			get{ return actorStrikes;}
			set{ actorStrikes = value;}
		}

		public bool ActionCausedStrike {
			get{ return actionCausedStrike;}
			set{ actionCausedStrike = value;}
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}

}
