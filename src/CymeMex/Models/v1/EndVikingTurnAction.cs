/*
 * Finishing action of type VikingEndTurn that is always allowed and changes nothing when
 * performed. Only the base fields are archived.
 */
using System;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	[FinishingAction]
	public class EndVikingTurnAction : OrtusAction
	{
		/// <summary>
		/// Carries no state of its own, so copy, decode and encode all defer to the base.
		/// </summary>
		public EndVikingTurnAction(IMatch match, IPlayer actor) : base (match, actor, ActionType.VikingEndTurn)
		{
		}
		
		public EndVikingTurnAction(IMatch match, EndVikingTurnAction other) : base(match, other)
		{
		}

		public EndVikingTurnAction(ModelArchive archive) : base(archive)
		{
		}
		
		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
		}
		
		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
		}
		
		public override bool CanPerformAction()
		{
			return true;
		}
		
		public override void PerformAction()
		{

		}
	}
}
