/*
 * Lets the current player, during an idle turn with no main action yet and while the match has no
 * king, move a banner card from their hand into their banners. If that makes the actor eligible,
 * they are crowned at once through a BecomeKingAction. That action is stored as the side effect
 * and is already marked performed.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	[MainAction]
	public class PlayBannerAction : OrtusAction, IOrtusAction, ISimpleCardAction
	{
		public ICard TriggerCard {get;set;}

		public PlayBannerAction(IMatch match, IPlayer actor, ICard card) : base(match, actor, ActionType.PlayBanner) {
			if(!PossibleTriggerCardTypes().Contains(card.Type)) {
				throw new InvalidCardUsedForActionException("Unable to place banner with non-banner card");
			}
			TriggerCard = card;
		}

		/// <summary>
		/// The trigger card is remapped by GUID from the actor's hand in the new match, and is null
		/// if that hand has no match.
		/// </summary>
		public PlayBannerAction(IMatch match, PlayBannerAction other) : base(match, other) {
			TriggerCard = Actor.Hand.FirstOrDefault(x=>x.GUID.Equals(other.TriggerCard.GUID));
		}

		public PlayBannerAction(ModelArchive archive) : base(archive) {}

		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			archive.EncodeEncodableModelForKey("c", TriggerCard);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
		}

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			TriggerCard = linker.FindCard(TriggerCard);
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor, TriggerCard);
		}

		public override void PerformAction()
		{
			Actor.RemoveCard(TriggerCard);
			Actor.AddBannerCard(TriggerCard);

			// Checked only after the banner is added, because the new banner is what can make the
			// actor eligible. The side effect's GUID is this GUID plus "_a".
			if (BecomeKingAction.CanPerformAction(Match, Actor)) {
				SideEffectAction = new BecomeKingAction(Match, Actor);
				SideEffectAction.GUID = GUID + "_a";
				SideEffectAction.PerformAction();
				SideEffectAction.HasPerformedAction = true;
			}
		}

		public static List<CardType> PossibleTriggerCardTypes()
		{
			var types = new List<CardType>();
			types.Add(CardType.Banner);
			return types;
		}

		public static bool CanPerformAction(IMatch match, IPlayer actor, ICard card)
		{
			if (card == null) { return false; }
			if (!match.CurrentPlayer().Equals(actor)) { return false; }
			if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) { return false; }
			if (!PossibleTriggerCardTypes().Contains(card.Type)) { return false; }
			if (!actor.Hand.Contains(card)) { return false; }
			// Once any king exists, no player can play a banner this way.
			if (match.King() != null) { return false; }
			if (match.CurrentTurn().HasHadMainAction()) { return false; }
			return true;
		}

		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
		{
			var actions = new List<IOrtusAction>();
			if (CanPerformAction(match, actor, triggerCard)) {
				actions.Add(new PlayBannerAction(match, actor, triggerCard));
			}
			return actions;
		}
	}
}
