/*
 * Ends a turn with no draw and no side effect. It always reports performable and its PerformAction
 * does nothing, so the empty-deck death in EndTurnAction does not occur.
 */
using System;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	[FinishingAction]
	public class EndTurnNoDrawAction : EndTurnAction
	{
		/// <summary>
		/// Passes the actor's own deck, so the inherited SourceDeck matches the actor.
		/// </summary>
		public EndTurnNoDrawAction(IMatch match, IPlayer actor) : base(match, actor, actor.Deck)
		{
		}
		
		public EndTurnNoDrawAction(IMatch match, EndTurnNoDrawAction other) : base(match, other)
		{
		}

		public EndTurnNoDrawAction(ModelArchive archive) : base(archive)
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

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);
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
