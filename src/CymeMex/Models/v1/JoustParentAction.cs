/*
 * Models a joust that a player starts by playing a banner card from their hand during an idle turn
 * with no main action yet. Performing it moves that card out of the hand and makes it the match's
 * joust banner card. Spoils cards and sub-actions are then added one by one. The spoils placed so
 * far are worked out from the sub-actions each time they are asked for. The joust counts as over
 * once a JoustCleanUpAction sub-action has been added.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	[MainAction]
	public class JoustParentAction : OrtusAction, IJoustParentAction
	{
		private List<ICard> spoils;
		private List<ISubAction> subActions;

		public JoustParentAction(IMatch match, IPlayer actor, ICard card)
			: base(match, actor, ActionType.BeginJoust)
		{
			// The card type is checked here as well as in CanPerformAction, so a non-banner card
			// fails at construction and not only when the action is validated.
			if (!PossibleTriggerCardTypes().Contains(card.Type)) {
				throw new InvalidCardUsedForActionException("Unable to create BeginJoustAction with non-banner card");
			}
			TriggerCard = card;
			spoils = new List<ICard>();
			subActions = new List<ISubAction>();
			JoustModel = new JoustObject(match, actor);
		}

		/// <summary>
		/// Spoils and sub-actions start empty rather than copied from the other action. The trigger
		/// card is looked up by GUID in this match's copy of the actor's hand, so it is null if
		/// that hand does not hold a matching card.
		/// </summary>
		public JoustParentAction(IMatch match, JoustParentAction other)
			: base(match, other)
		{
			spoils = new List<ICard>();
			subActions = new List<ISubAction>();
			JoustModel = new JoustObject(match, Actor);
			TriggerCard = Actor.Hand.FirstOrDefault(x=>x.GUID.Equals(other.TriggerCard.GUID));
		}

		public JoustParentAction(ModelArchive archive) : base(archive) {}

		public ICard TriggerCard { get; set; }

		public IJoustObject JoustModel { get; set; }

		/// <summary>
		/// Scans the sub-actions in order and stops at the first JoustCleanUpAction, so the result
		/// only changes when AddSubAction appends one.
		/// </summary>
		public bool IsJoustOver
		{
			get {
				foreach (ISubAction action in subActions) {
					if (action is JoustCleanUpAction) { return true; }
				}
				return false;
			}
		}

		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);

			// Subclass keys share one archive with the keys written by OrtusAction, so new keys
			// here must not reuse any of those.
			archive.EncodeListForKey("s", spoils);
			archive.EncodeListForKey("sa", subActions);
			archive.EncodeEncodableModelForKey("c", TriggerCard);
			archive.EncodeEncodableModelForKey("m", JoustModel);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);

			spoils = archive.DecodeListForKey<ICard>("s");
			subActions = archive.DecodeListForKey<ISubAction>("sa");
			TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
			JoustModel = (IJoustObject)archive.DecodeEncodableModelForKey("m");
		}

		/// <summary>
		/// Must run after DecodeWithArchive. It swaps the decoded card and sub-action copies for
		/// the match's own instances, so the Contains checks in PlacedSpoils and CanPlaceSpoil
		/// compare against the same objects.
		/// </summary>
		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);

			spoils = linker.FindCards(spoils);
			subActions = linker.FindSubActions(subActions);
			TriggerCard = linker.FindCard(TriggerCard);
			JoustModel.LinkWithMatch(linker);
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<ISubAction> SubActions
		{
			get { return subActions.AsReadOnly(); }
		}

		public void AddSubAction(ISubAction action)
		{
			subActions.Add(action);
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<ICard> Spoils
		{
			get { return spoils.AsReadOnly(); }
		}

		public void AddSpoils(ICard card)
		{
			spoils.Add(card);
		}

		/// <summary>
		/// Rebuilt on each read. It collects the PlacedSpoil of every spoils-placement sub-action
		/// whose card is in the spoils list, so placements of cards outside the spoils are ignored.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<ICard> PlacedSpoils
		{
			get{
				var cards = new List<ICard>();
				foreach (IOrtusAction action in subActions) {
					if (action is ISpoilsPlacementSubAction && spoils.Contains(((ISpoilsPlacementSubAction)action).PlacedSpoil)) {
						cards.Add(((ISpoilsPlacementSubAction)action).PlacedSpoil);
					}
				}
				return cards.AsReadOnly();
			}
		}

		public int PlaceableLimit
		{
			get {
				return spoils.Count;
			}
		}

		/// <summary>
		/// A card passes only if it is one of the spoils, is not yet placed, and one more placement
		/// stays within PlaceableLimit. For example, with 3 spoils and 2 placed, 2 + 1 &gt; 3 is
		/// false, so the card is accepted. With 3 placed, 4 &gt; 3 rejects it.
		/// </summary>
		public bool CanPlaceSpoil(ICard card)
		{
			if (!Spoils.Contains(card)) { return false; }
			if (PlacedSpoils.Contains(card)) { return false; }
			if (PlacedSpoils.Count + 1 > PlaceableLimit) { return false; }
			return true;
		}

		/// <summary>
		/// The same checks as PlaceMercenaryAction, in a different order, without
		/// PlayBannerAction's rule that no king exists yet.
		/// </summary>
		public static bool CanPerformAction(IMatch match, IPlayer actor, ICard card)
		{
			if (card == null) { return false;  }
			if (!match.CurrentPlayer().Equals(actor)) { return false; }
			if (!PossibleTriggerCardTypes().Contains(card.Type)) { return false; }
			if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) { return false; }
			if (match.CurrentTurn().HasHadMainAction())	{ return false; }
			if (!actor.Hand.Contains(card)) { return false; }
			return true;
		}

		public static List<CardType> PossibleTriggerCardTypes()
		{
			var types = new List<CardType>();
			types.Add(CardType.Banner);
			return types;
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor, TriggerCard);
		}

		/// <summary>
		/// Does not call CanPerformAction itself, so callers validate first. The card leaves the
		/// hand before the match records it as the joust banner.
		/// </summary>
		public override void PerformAction()
		{
			Actor.RemoveCard(TriggerCard);
			Match.SetJoustBannerCard(TriggerCard);
		}

		/// <summary>
		/// Returns either an empty list or a list holding a single new action, so callers can merge
		/// the results of several action types.
		/// </summary>
		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
		{
			var actions = new List<IOrtusAction>();
			if (CanPerformAction(match, actor, triggerCard)) {
				actions.Add(new JoustParentAction(match, actor, triggerCard));
			}
			return actions;
		}
	}
}
