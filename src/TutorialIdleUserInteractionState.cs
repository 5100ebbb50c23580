/*
 * Guides the tutorial's idle turn phase by letting the player do only what the scripted mandatory
 * actions allow. On set-up, the first mandatory action decides which card, button or deck the
 * tutorial panel focuses and what instruction it shows. The GUI buttons shown are limited to the
 * action kinds present in the list. Taps on cards, the deck or the train, tower and attack buttons
 * are checked against that same list. They either commit an action directly or replace
 * Context.CurrentState with a tutorial selection state, after a game-over check.
 */
using System;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialIdleUserInteractionState : IdleUserInteractionState
{
    public TutorialIdleUserInteractionState(UserInteractionBehaviour context)
        : base(context)
    {

    }
    
    public override void SetUp()
    {
        // The base set-up runs first, so the tutorial focus and text are set after whatever the
        // idle state prepares.
        base.SetUp();

        HandleTutorialSetUp();
    }
    
    private void HandleTutorialSetUp()
    {
        // Only the first mandatory action drives the hint, so the list is assumed to hold at least
        // one entry.
        var action = MandatoryActions()[0];
        var actionButtonWidget = GameObject.FindObjectOfType<InGameActionButtonWidgetBehavior>();
        
        // For action kinds not matched below, focus stays null and text stays empty, and both are
        // still passed to the tutorial UI.
        object tutorialFocusObject = null;
        string tutorialInstructionText = string.Empty;
        
        if (action is ISimpleCardAction)
        {
            var card = (action as ISimpleCardAction).TriggerCard;
            tutorialFocusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
            
            // A card held in either the hand or the army hand is described as in your hand; any
            // other card is described as on the table.
            if (action.Actor.Hand.Contains(card) || action.Actor.ArmyHand.Contains(card))
            {
                tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]{0} Card[/h] in your hand", card.Type);
            }
            else
            {
                tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]{0} Card[/h] on the table", card.Type);
            }
        }
        else if (action is CreateTowersAction)
        {
            tutorialFocusObject = actionButtonWidget.towerButton;
            tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]Tower Button[/h]");
        }
        else if (action is AttackAction)
        {
            tutorialFocusObject = actionButtonWidget.attackButton;
            tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]Attack Button[/h]");
        }
        else if (action is TrainTroopsAction)
        {
            tutorialFocusObject = actionButtonWidget.trainButton;
            tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]Recruit Button[/h]");
        }
        else if (action is EndTurnAction)
        {
            // Ending a turn is done by tapping the player's own deck, so the deck's behaviour
            // becomes the focus.
            tutorialFocusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor.Deck) as FiniteDeckBehavior;
            tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]Deck[/h] to end your turn");
        }
        
        TutorialUIBehavior.Instance.SetFocusObject(tutorialFocusObject, true);
        TutorialUIBehavior.Instance.SetActionInstructions(tutorialInstructionText);
        TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Fiefs);
        TutorialUIBehavior.Instance.ShowActionInstructions();
    }
    
    public override void ShowActionGUIButtons()
    {
        var visibleButtonTypes = new System.Collections.Generic.List<ActionButtonType>();
        // Each button appears only if a mandatory action of its kind exists; for example, a list
        // holding just one TrainTroopsAction yields an array with only ActionButtonType.Train.
        if (MandatoryActions().Where(x => x is TrainTroopsAction).ToList().Count > 0)
        {
            visibleButtonTypes.Add(ActionButtonType.Train);
        }
        if (MandatoryActions().Where(x => x is CreateTowersAction).ToList().Count > 0)
        {
            visibleButtonTypes.Add(ActionButtonType.Tower);
        }
        if (MandatoryActions().Where(x => x is AttackAction).ToList().Count > 0)
        {
            visibleButtonTypes.Add(ActionButtonType.Attack);
        }
        
        ShowActionButtons(false, visibleButtonTypes.ToArray());
    }
    
    public override void DidTapCardBehavior(ICardBehavior cardBehavior)
    {
        if (cardBehavior.CardModel != null)
        {
            // A card in the Vikings player's discard pile also triggers the Vikings bag handler,
            // and processing then continues with the same card.
            if (Context.Match.VikingsPlayer.DiscardPile.Contains(cardBehavior.CardModel))
            {
                DidTapVikingsBagBehavior(null);
            }

            var match = Context.Match;
            var card = cardBehavior.CardModel;

            var allPoliticsActions = MandatoryActions();

            // When no mandatory actions exist but the current turn's main action is a politics
            // action, the list is read again.
            if (allPoliticsActions.Count == 0)
            {
                var newTurn = match.CurrentTurn().MainAction;
                if (newTurn != null && newTurn is IPoliticsAction)
                {
                    allPoliticsActions = MandatoryActions();
                }
            }
            
            // Process politics actions
            if (allPoliticsActions.Count > 0)
            {
                if (Context.Match.IsGameOver())
                {
                    Context.CurrentState = new GameOverUserInteractionState(Context);
                    return;
                }
                
                // Only actions whose trigger card equals the tapped card count; taps on other
                // cards leave the state unchanged.
                var actionsOfType = allPoliticsActions.Where(x => x is ISimpleCardAction && (x as ISimpleCardAction).TriggerCard.Equals(card));
                if (actionsOfType.Count() > 0)
                {
                    //if intrigue and treachery
                    if (allPoliticsActions.Any(x => x is IPoliticsAction))
                    {
                        // The politics check covers the whole list, not just the matching actions,
                        // and both branches hand the full list to the next state.
                        Context.CurrentState = new TutorialPoliticsPlayerSelectionUserInteractionState(Context, allPoliticsActions);
                    }
                    else
                    {
                        Context.CurrentState = new TutorialTargetSelectionUserInteractionState(Context, card, allPoliticsActions);
                    }
                }
            }
        }
        else
        {
            LogHelper.LogError("Cannot perform action with cardBehavior: " + cardBehavior);
        }
    }
    
    public override void DidTapDeckBehavior(IDeckBehavior deckBehavior)
    {
        // Only finite decks end the turn here; any other deck falls back to the base idle
        // handling.
        if (deckBehavior.DeckModel is IFiniteDeck)
        {
            var allPoliticsActions = MandatoryActions();

            // Process politics actions
            if (allPoliticsActions != null && allPoliticsActions.Count > 0)
            {
                foreach (var action in allPoliticsActions)
                {
                    // Every EndTurnAction in the list is committed; buttons and deck glow are
                    // hidden first, and the callback re-shows them.
                    if (action is EndTurnAction)
                    {
                        HideAllButtons();
                        (deckBehavior as FiniteDeckBehavior).HideGlow();
                        CommitAction(action, null, () => {
                            ShowDeckGlowIfMainActionHappened();
                            ShowActionGUIButtons();
                        });
                    }
                }
            }
        }
        else
        {
            base.DidTapDeckBehavior(deckBehavior);
        }
    }
    
    public override void DidTapTrainButton()
    {

        // Only the first train action is committed; with none, the tap is ignored.
        var trainActions = MandatoryActions().Where(x => x is TrainTroopsAction).ToList();
        
        if (trainActions != null && trainActions.Count > 0)
        {
            CommitAction(trainActions[0]);
        }
    }
    
    public override void DidTapTowerButton()
    {
        var allPoliticsActions = MandatoryActions();
        
        if (allPoliticsActions != null && allPoliticsActions.Count > 0)
        {
            // Unlike the attack button, the tower button reacts only when the first mandatory
            // action is a tower action.
            if (allPoliticsActions[0] is CreateTowersAction)
            {
                if (Context.Match.IsGameOver())
                {
                    Context.CurrentState = new GameOverUserInteractionState(Context);
                    return;
                }
                
                Context.CurrentState = new TutorialTowerSelectionUserInteractionState(Context, allPoliticsActions[0] as CreateTowersAction);
            }
        }
    }
    
    public override void DidTapAttackButton()
    {
        var allPoliticsActions = MandatoryActions();
        
        if (allPoliticsActions != null && allPoliticsActions.Count > 0)
        {
            if (Context.Match.IsGameOver())
            {
                Context.CurrentState = new GameOverUserInteractionState(Context);
                return;
            }
            
            // Any non-empty mandatory list leads to attack player selection, which receives the
            // whole list.
            Context.CurrentState = new TutorialAttackPlayerSelectionUserInteractionState(Context, allPoliticsActions);
        }
    }
}
