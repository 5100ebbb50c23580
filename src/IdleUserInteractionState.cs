/*
 * Handles the current player's turn when no selection is in progress. SetUp clears the state
 * label, shows the Train, Tower and Attack buttons the engine has moves for, and marks the deck
 * with a glow or bounce. TearDown hides the buttons, the hand glows and the deck glow. A card tap
 * may show hand glows and then goes through the base card-selection logic, and a deck tap commits
 * an end-turn action. The Tower and Attack buttons switch Context.CurrentState to selection
 * states, and Train commits the first training action at once. activePlayer is cached by the deck
 * helper and reused by the hand-glow helpers and TearDown.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class IdleUserInteractionState : BaseUserInteractionState
{
	/// <summary>
	/// Set in both branches of ShowDeckGlowIfMainActionHappened, which SetUp calls, so it holds the
	/// player from the most recent call.
	/// </summary>
	private IPlayer activePlayer;
	
	public IdleUserInteractionState(UserInteractionBehaviour context) : base(context)
	{
	}

	/// <summary>
	/// Picks one of three help texts: one while the hand shows the army, one after the turn's main
	/// action (without attacking, recruiting or card play), and one before it that also explains
	/// playing cards and ending the turn early.
	/// </summary>
	public override string TutorialText {
		get { 
			IPlayer currentPlayer = Context.Match.CurrentPlayer();
			IPlayerBehavior playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(currentPlayer);

			if (playerBehavior.PlayerHandMode == PlayerHandMode.ArmyUp)
			{
				return "To place cards from your hand down as [990000][i]Towers[/i][-], press the [990000][i]Tower[/i][-] icon to the right of your Earldom. " +
					"This will enter \"[990000][i]Towering[/i][-]\" mode. In this mode, you can inspect previously placed [990000][i]Towers[/i][-] and place new ones.\n\n" +
					"To attack other players, tap the [990000][i]Sword[/i][-] icon. This icon is deactivated if you don't have any cards with which to attack.\n\n" +
					"To recruit troops to your [990000][i]Army Reserve Pool[/i][-], press the [990000][i]Helmet[/i][-] icon. This icon is deactivated if you control no [990000][i]Lands[/i][-].\n\n" +
					"To review the allegiance of the [990000][i]Vikings[/i][-], tap the brown [990000][i]Vikings[/i][-] bag.\n\n" +
					"To attach an army card to a [990000][i]Mercenary[/i][-] or [990000][i]King[/i][-], tap the desired army card, then tap the highlighted area next to the desired [990000][i]Mercenary[/i][-] or [990000][i]King[/i][-].\n\n" +
					"If your main hand contains cards, tap on any of the face-down cards in your hand to hide the army and reshow your hand.";
			}
			else
			{
				ITurn currentTurn = Context.Match.CurrentTurn();
				if (currentTurn.HasHadMainAction())
				{
					return "To place cards from your hand down as [990000][i]Towers[/i][-], press the [990000][i]Tower[/i][-] icon to the right of your Earldom. " +
						"This will enter \"[990000][i]Towering[/i][-]\" mode. In this mode, you can inspect previously placed [990000][i]Towers[/i][-] and place new ones.\n\n" +					
						"To review the allegiance of the [990000][i]Vikings[/i][-], tap the brown [990000][i]Vikings[/i][-] bag.\n\n" +
						"To examine your [990000][i]Army Reserve Pool[/i][-], tap on one of the face-down army cards directly to the right of your hand.\n\n" + 
						"To end your turn, tap on your [990000][i]Deck[/i][-], just to the left of your hand. " +
						"If there are no more cards left in your [990000][i]Deck[/i][-], tap where your [990000][i]Deck[/i][-] was to admit defeat -- you have died of old age!";
				}
				else
				{
					return "To place cards from your hand down as [990000][i]Towers[/i][-], press the [990000][i]Tower[/i][-] icon to the right of your Earldom. " +
						"This will enter \"[990000][i]Towering[/i][-]\" mode. In this mode, you can inspect previously placed [990000][i]Towers[/i][-] and place new ones.\n\n" +
						"To attack other players, tap the [990000][i]Sword[/i][-] icon. This icon is deactivated if you don't have any cards with which to attack.\n\n" +
						"To recruit troops to your [990000][i]Army Reserve Pool[/i][-], press the [990000][i]Helmet[/i][-] icon. This icon is deactivated if you control no [990000][i]Lands[/i][-].\n\n" +
						"To review the allegiance of the [990000][i]Vikings[/i][-], tap the brown [990000][i]Vikings[/i][-] bag.\n\n" +
						"To examine your [990000][i]Army Reserve Pool[/i][-], tap on one of the face-down army cards directly to the right of your hand.\n\n" +						
						"If it is legal to play a card from your hand, tapping that card will highlight it and select it for play.\n\n" +
						"If you wish to end your turn without performing an action, tap on your [990000][i]Deck[/i][-], just to the left of your hand. " +
						"If there are no more cards left in your [990000][i]Deck[/i][-], tap where your [990000][i]Deck[/i][-] was to admit defeat -- you have died of old age!";
				}
			}
		}
	}

    /// <summary>
    /// After a main action the deck glows to invite ending the turn. Before one, it bounces only
    /// when the deck is low: with LOW_DECK_PUBLIC_NOTIFICATION_NUMBER equal to 5, a deck of 5 cards
    /// bounces and a deck of 6 does not.
    /// </summary>
    protected void ShowDeckGlowIfMainActionHappened()
	{
		// If you have performed a main action, show a small glow on your deck
        if (Context.Match.CurrentTurn().HasHadMainAction())
        {
			activePlayer = Context.Match.CurrentPlayer();
			FiniteDeckBehavior activePlayerDeckBehavior = (FiniteDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(activePlayer.Deck);
			activePlayerDeckBehavior.ShowGlow();
        }
        else
        {
			// Do a bounce animation on the deck to tell the player that they can end their turn here
			activePlayer = Context.Match.CurrentPlayer();
			FiniteDeckBehavior activePlayerDeckBehavior = (FiniteDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(activePlayer.Deck);

			if (activePlayerDeckBehavior.AllCards.Count <= ModelConstants.LOW_DECK_PUBLIC_NOTIFICATION_NUMBER)
			{
				// Our only cue on the deck is a bounce, but only do it if the deck is relatively low
				activePlayerDeckBehavior.ShowBounce();
			}
        }
	}

	/// <summary>
	/// Relies on activePlayer having been set by ShowDeckGlowIfMainActionHappened; it asks the
	/// engine for each hand card's actions and lights only those with at least one.
	/// </summary>
	private void ShowCardGlowsInHand()
	{
		// Show a glow behind cards in hand which have possible legal moves
		foreach (ICard card in activePlayer.Hand)
		{
			if (Context.Engine.PossibleActionsForCard(Context.Match, activePlayer, card).Count > 0)
			{
				(ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior).ShouldGlowInHand(true);
			}
		}
	}
	
	/// <summary>
	/// Only cards whose IsHighlighted is true have their hand glow turned off.
	/// </summary>
	private void HideCardGlowsInHand()
	{
		foreach (ICard card in activePlayer.Hand)
		{
			CardBehavior cardBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;

			if (cardBehavior.IsHighlighted)
			{
				cardBehavior.ShouldGlowInHand(false);
			}
		}
	}

	public override void SetUp()
	{
		ClearStateLabelText();
		
		ShowActionGUIButtons();
		ShowDeckGlowIfMainActionHappened();
	}

	public override void TearDown()
	{
		HideAllButtons();
		HideCardGlowsInHand();

		// Only the deck glow is guarded by this null check.
		if (activePlayer != null)
		{
		FiniteDeckBehavior activePlayerDeckBehavior = (FiniteDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(activePlayer.Deck);
			activePlayerDeckBehavior.HideGlow();
		}
	}
		
	/// <summary>
	/// A button is listed only when the engine returns at least one action of its kind, so an empty
	/// array is possible.
	/// </summary>
	public virtual void ShowActionGUIButtons()
	{
		List<ActionButtonType> activeButtonTypes = new List<ActionButtonType>();

		if (Context.Engine.PossibleTrainingActions(Context.Match, Context.Match.CurrentPlayer()).Count > 0)
		{
			activeButtonTypes.Add(ActionButtonType.Train);
		}

		if (Context.Engine.PossibleToweringActions(Context.Match, Context.Match.CurrentPlayer()).Count > 0)
		{
			activeButtonTypes.Add(ActionButtonType.Tower);
		}

		if (Context.Engine.PossibleAttackActions(Context.Match, Context.Match.CurrentPlayer()).Count > 0)
		{
			activeButtonTypes.Add(ActionButtonType.Attack);
		}

		// Under tournament rules the attack button is hidden in round 1 even when attack actions
		// exist.
		bool shouldHideAttack = Context.Match.CurrentRound() < 2 && Context.Match.IsTournamentRules;
		
		ShowActionButtons(shouldHideAttack, activeButtonTypes.ToArray());
	}
	
	#region ITouchHandler implementation

	/// <summary>
	/// Tapping a card in the Vikings discard pile first shows the Viking tokens, which disables the
	/// state, and processing then continues with the same card.
	/// </summary>
	public override void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
		if (cardBehavior.CardModel != null)
		{
            if (Context.Match.VikingsPlayer.DiscardPile.Contains(cardBehavior.CardModel))
            { 
                DidTapVikingsBagBehavior(null); // behavior unused so passing null
            }

            // Check if this card is the lord of a fief, which means you are trying to do a monk recruiting.
            // Since the recruiting moves are generated off the anchor, have this tap register as a tap on
            // the fief's anchor instead of the lord.
            ICard lordCard = LordCardFromFiefAnchor(cardBehavior.CardModel);
            // When the tapped card anchors a fief whose lord is a Monk, the rest of this method
            // uses the lord's behaviour instead of the tapped card's.
            if (lordCard != null && lordCard.Type.Equals(CardType.Monk))
            {
                cardBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(lordCard) as CardBehavior;
            }

			// Hand glows appear only when the setting is on, the tapped card is in hand, it has no
			// actions, and no main action has happened this turn.
			if (CymeMexSettings.Instance.CardGlowEnabled)
			{
				IMatch match = Context.Match;
				IPlayer currentPlayer = Context.Match.CurrentPlayer();

				// if a card in hand has no possible actions before the main action, glow the cards that do
				if (currentPlayer.Hand.Contains(cardBehavior.CardModel)
				    && Context.Engine.PossibleActionsForCard(match, currentPlayer, cardBehavior.CardModel).Count == 0 
				    && match.CurrentTurn().MainAction == null)
				{
					ShowCardGlowsInHand();
				}
			}
			
			UpdateUserInteractionStateForNewlySelectedCard(cardBehavior);
		} 
		else
		{
			LogHelper.LogError("Cannot perform action with cardBehavior: " + cardBehavior);
		}
	}

	/// <summary>
	/// Finite decks commit each EndTurnAction the engine offers; on failure the deck glow and
	/// action buttons are restored, and success runs no extra code.
	/// </summary>
	public override void DidTapDeckBehavior(IDeckBehavior deckBehavior)
	{
		if (deckBehavior.DeckModel is IFiniteDeck)
		{
			List<IOrtusAction> actions = Context.Engine.PossibleActionsForFiniteDeck(Context.Match, Context.Match.CurrentPlayer(), (IFiniteDeck)deckBehavior.DeckModel);
			
			if (actions != null && actions.Count > 0)
			{
				// Should only be one of these, this is just paranoia
				foreach (IOrtusAction action in actions)
				{
					if (action is EndTurnAction)
					{
						HideAllButtons();

						((FiniteDeckBehavior)deckBehavior).HideGlow();

						CommitAction(action, null, () => 
						{ 
							ShowDeckGlowIfMainActionHappened();
							ShowActionGUIButtons();
						});
					}
				}
			}
		}
		else
		{
			// Other decks, such as the Viking army deck, use the base token display.
			base.DidTapDeckBehavior(deckBehavior);
		}
	}
	
	public override void DidTapTrainButton()
	{
		IMatch match = Context.Match;
		IPlayer currentPlayer = match.CurrentPlayer();

		List<IOrtusAction> actions = Context.Engine.PossibleTrainingActions(match, currentPlayer);
		
		//We should only have one available at a time, check it just in case
		if (actions != null && actions.Count > 0)
		{
			// Uses the overload whose callbacks only re-enable the state, so no further UI change
			// follows here.
			CommitAction(actions[0]);
		}
	}

	public override void DidTapTowerButton()
	{
		List<IOrtusAction> actions = Context.Engine.PossibleToweringActions(Context.Match, Context.Match.CurrentPlayer());

        // Normally this list should only have one item, but we need to place multiple towers so we need to allow
        // the first one to be used (and subsequently allow the user to add more BaseTowers to it)
        if (actions != null && actions.Count > 0 && actions[0] is CreateTowersAction)
        {
            if (Context.Match.IsGameOver())
            {
                Context.CurrentState = new GameOverUserInteractionState(Context);
            }
            else
            {
                Context.CurrentState = new TowerSelectionUserInteractionState(Context, (CreateTowersAction)actions[0]);
            }
		}
	}

	public override void DidTapAttackButton()
	{
		List<IOrtusAction> actions = Context.Engine.PossibleAttackActions(Context.Match, Context.Match.CurrentPlayer());
		
		if (actions != null && actions.Count > 0)
		{
            if (Context.Match.IsGameOver())
            {
                Context.CurrentState = new GameOverUserInteractionState(Context);
            }
            else
            {
                // The full list of attack actions is handed to the selection state.
                Context.CurrentState = new AttackPlayerSelectionUserInteractionState(Context, actions);
            }
        }
	}

	#endregion
}
