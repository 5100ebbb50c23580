/*
 * Ends the current player's turn by drawing one card from their deck. When the deck is empty, it
 * instead kills the player through a side-effect KillPlayersAction. The static check confirms the
 * turn, the idle state and that the given deck is the actor's own. EndTurnNoDrawAction reuses this
 * class without drawing.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]	
	[FinishingAction]
	public class EndTurnAction : OrtusAction
	{
		public EndTurnAction(IMatch match, IPlayer actor, IFiniteDeck deck) : base(match, actor, ActionType.EndTurn)
		{
			SourceDeck = deck;
		}
		
		public EndTurnAction(IMatch match, EndTurnAction other) : base(match, other)
		{
			// The deck is taken from the actor in this match, not looked up from the other action.
			SourceDeck = Actor.Deck;
		}

		public EndTurnAction(ModelArchive archive) : base(archive)
		{
		}

		/// <summary>
		/// Set only by decoding or when PerformAction draws a card, so it stays unset after an
		/// empty-deck turn.
		/// </summary>
		public ICard DrawnCard { get; set; }
		public IFiniteDeck SourceDeck { get; set; }
		
		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			archive.EncodeEncodableModelForKey("c", DrawnCard);
			archive.EncodeEncodableModelForKey("d", SourceDeck);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			DrawnCard = (ICard)archive.DecodeEncodableModelForKey("c");
			SourceDeck = (IFiniteDeck)archive.DecodeEncodableModelForKey("d");
		}

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			DrawnCard = linker.FindCard(DrawnCard);
			SourceDeck = linker.FindPlayerDeck(SourceDeck);
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor, SourceDeck);
		}

		public override void PerformAction()
		{
			// Draws from Actor.Deck directly, which CanPerformAction has tied to SourceDeck.
			// Example: with 1 card left that card is drawn; with 0 left the player dies.
			if (Actor.Deck.NumberOfCardsRemaining() > 0)
			{
				DrawnCard = Actor.Deck.PopCard();
				Actor.AddCard(DrawnCard);
			}
			else
			{
				KillPlayerFromOldAge();
			}
		}
		
		protected void KillPlayerFromOldAge()
		{
			SideEffectAction = new KillPlayersAction(Match, Actor, DeathType.OutOfCards);
			((OrtusAction)SideEffectAction).GUID = this.GUID + "_a";
			SideEffectAction.PerformAction();
			// Marked performed here because it runs inside this action rather than on its own.
			SideEffectAction.HasPerformedAction = true;
		}
		
		// MARK: - Check-a-ble
		public static bool CanPerformAction(IMatch match, IPlayer actor, IFiniteDeck deck)
		{
			if (!match.CurrentPlayer().Equals(actor)) return false;
				
			if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) return false;
				
			// Rejects any deck other than the actor's own.
			if (!deck.Equals(actor.Deck)) return false;

			return true;
		}
		
    	public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, IFiniteDeck deck)
		{
			List<IOrtusAction> actions = new List<IOrtusAction>();
			
			if (CanPerformAction(match, actor, deck))
			{
				actions.Add(new EndTurnAction(match, actor, deck));
			}
			
			return actions;
		}
	}
}
