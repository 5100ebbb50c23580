using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	public partial class MilitaryDamageAssignmentAction
	{
		/// <summary>
		/// True when this player's ransom in the same attack bought the lord back.
		/// </summary>
		private bool DidPlayerRansomLord(ICard card)
		{
			return SafeLinq.Any(AttackAction.SubActions, x => x is IMilitaryRansomAction && x.Actor.Equals(Actor) && ((IMilitaryRansomAction)x).RansomedLords.Contains(card));
		}
	}
}
