/*
 * Lets the current player, during an idle turn with no main action yet, turn a mercenary card from
 * their hand into a new army leader. The leader object is created only when the action is
 * performed, so ArmyLeader stays null until then. It is still encoded and linked like the trigger
 * card, so a performed action restores its leader from the archive.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	[MainAction]
	public class PlaceMercenaryAction : OrtusAction, IOrtusAction, ISimpleCardAction
	{
		public ICard TriggerCard {get; set;}
		public IArmyLeader ArmyLeader { get; set; }

		public PlaceMercenaryAction(IMatch match, IPlayer actor, ICard card) : base(match, actor, ActionType.PlaceMercenary) {
			if(!PossibleTriggerCardTypes().Contains(card.Type)) {
				throw new InvalidCardUsedForActionException("Unable to create PlaceArmyLeaderAction without mercenary");
			}
			TriggerCard = card;
		}

		/// <summary>
		/// Only the trigger card is remapped, by GUID from the actor's hand in the new match.
		/// ArmyLeader is left null and is rebuilt when the copy is performed.
		/// </summary>
		public PlaceMercenaryAction(IMatch match, PlaceMercenaryAction other) : base(match, other) {
			TriggerCard = Actor.Hand.FirstOrDefault(x=>x.GUID.Equals(other.TriggerCard.GUID));
		}

		public PlaceMercenaryAction(ModelArchive archive) : base(archive) {}

		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			archive.EncodeEncodableModelForKey("c", TriggerCard);
			archive.EncodeEncodableModelForKey("a", ArmyLeader);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
			ArmyLeader = (IArmyLeader)archive.DecodeEncodableModelForKey("a");
		}

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			TriggerCard = linker.FindCard(TriggerCard);
			ArmyLeader = linker.FindArmyLeader(ArmyLeader);
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor, TriggerCard);
		}

		public override void PerformAction()
		{
			// The leader's id is derived from this action's GUID with "_l" appended, e.g. "x1"
			// becomes "x1_l", so repeated replays of the same action produce the same id. The
			// leader is added before the card leaves the hand.
			ArmyLeader = new ArmyLeader(GUID+"_l", TriggerCard, Match);
			Actor.AddArmyLeader(ArmyLeader);
			Actor.RemoveCard(TriggerCard);
		}

		public static List<CardType> PossibleTriggerCardTypes()
		{
			var types = new List<CardType>();
			types.Add(CardType.Mercenary);
			return types;
		}

		/// <summary>
		/// Returns false on a null card before reading its Type, which the constructor does not
		/// guard against.
		/// </summary>
		public static bool CanPerformAction(IMatch match, IPlayer actor, ICard card)
		{
			if (card == null) { return false; }
			if (!match.CurrentPlayer().Equals(actor)) { return false; }
			if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) { return false; }
			if (match.CurrentTurn().HasHadMainAction()) { return false; }
			if (!PossibleTriggerCardTypes().Contains(card.Type)) { return false; }
			if (!actor.Hand.Contains(card)) { return false; }
			return true;
		}

		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
		{
			var actions = new List<IOrtusAction>();
			if (CanPerformAction(match, actor, triggerCard)) {
				actions.Add(new PlaceMercenaryAction(match, actor, triggerCard));
			}
			return actions;
		}

	}
}
