/*
 * Narrows the jousting ante choice to the single step the tutorial script expects. A card tap
 * accepts only the card named by the first mandatory action: the ante card of a
 * JoustSelectAnteAction or the trigger card of a JoustOptOutAction. The tap is accepted only while
 * no card is selected. After a tap, the hint moves to the next target, such as the Confirm button
 * or the play area. Opting out goes through the single button, and cancel is disabled by an empty
 * override.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialJoustingChooseAnteUserInteractionState : JoustingChooseAnteUserInteractionState
{
    public TutorialJoustingChooseAnteUserInteractionState(UserInteractionBehaviour context)
        : base(context)
    { }
    
    public override void SetUp()
    {
        base.SetUp();
        
        TutorialHighlightNextTarget();
        TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Center);
    }
    
    // Set the text of the button;
    protected override void UpdateButtonText()
    {
        
        // With no active actions, opt-out actions are requested from the engine; the OptOut
        // button's flag is true only when the script's first mandatory action is an opt-out.
        if (activeActions.Count == 0)
        {
            activeActions = Context.Engine.PossibleJoustingOptOutActions(Context.Match, Context.Match.CurrentPlayer(), null, ParentAction);

            if (activeActions.Count > 0)
            {
                ShowTextButton("OptOut", MandatoryActions()[0] is JoustOptOutAction);
            }
            else
            {
                HideAllButtons();
            }
        }
        else
        {
            var action = activeActions[0];
            // An ante selection shows Confirm and Cancel, passing whether a card has been
            // selected.
            if (action is JoustSelectAnteAction)
            {
                ShowConfirmAndCancelButtons(selectedCardBehavior != null);
            }
            else
            {
                HideAllButtons();
            }
        }
    }
    
    // Test only accepting what you need
    public override void DidTapCardBehavior(ICardBehavior cardBehavior)
    {
        // Find if tapped card is the anteCard.
        if (cardBehavior.CardModel != null)
        {
            var action = MandatoryActions()[0];
            // The selectedCardBehavior == null condition stops a second card from being picked
            // once one is selected.
            if (action is JoustSelectAnteAction && (action as JoustSelectAnteAction).anteCard.Equals(cardBehavior.CardModel) && selectedCardBehavior == null)
            {
                SelectCardWithActions(cardBehavior, new List<IOrtusAction> { action });
            }
            else if (action is JoustOptOutAction && (action as JoustOptOutAction).TriggerCard != null && (action as JoustOptOutAction).TriggerCard.Equals(cardBehavior.CardModel) && selectedCardBehavior == null)
            {
                SelectCardWithActions(cardBehavior, new List<IOrtusAction> { action });
            }
            
            // Runs for any tapped card, matching or not, so the hint reflects the current
            // selection.
            TutorialHighlightNextTarget();
        }
        else
        {
            LogHelper.LogError("Cannot perform action with cardBehavior: " + cardBehavior);
        }
    }
    
    public override void DidTapSingleGUIButton()
    {
        var action = MandatoryActions()[0];
        if (action is JoustOptOutAction)
        {
            HideAllButtons();
            // The committed action is the first active action from the engine, not the mandatory
            // action itself, and the callback calls ResetToInitialState.
            CommitAction(activeActions[0], null, () => { 
                    ResetToInitialState();
                });   
        }
    }
    
    public override void DidTapCancelButton()
    {
        // Do nothing in interstitial
    }
    
    private void TutorialHighlightNextTarget()
    {
        var action = MandatoryActions()[0];
        
        object tutorialFocusObject;
        string tutorialInstructionText = string.Empty;
        
        // With an ante action, the hint is the ante card until one is selected, then the Confirm
        // button of the double button widget.
        if (action is JoustSelectAnteAction)
        {
            if (selectedCardBehavior == null)
            {
                var card = (action as JoustSelectAnteAction).anteCard;
                tutorialFocusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
                tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]{0}[/h] to [h]Ante it[/h]", card.Type);
            }
            else
            {
                var doubleButtonWidget = GameObject.FindObjectOfType<InGameDoubleButtonWidgetBehavior>();
                tutorialFocusObject = doubleButtonWidget.confirmButton;
                tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] [h]Confirm[/h] to [h]{0}[/h]", "Choose your Ante");
            }    
        }
        else
        {
            // Any action that is not an ante selection is treated as a JoustOptOutAction, and a
            // trigger card on it marks the banner route.
            var hasBanner = (action as JoustOptOutAction).TriggerCard != null;
            
            // Without a banner, the player opts out with the single OptOut button.
            if (!hasBanner)
            {
                var buttonWidget = GameObject.FindObjectOfType<InGameSingleButtonWidgetBehavior>();
                tutorialFocusObject = buttonWidget.button;
                tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] [h]Opt Out[/h] to withdraw from the [h]Joust[/h]", "Withdraw");
            }
            else
            {
                if (selectedCardBehavior == null)
                {
                    var card = (action as JoustOptOutAction).TriggerCard;
                    tutorialFocusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
                    tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]{0} Card[/h] in your hand", card.Type);
                }
                else
                {
                    // Once the banner is selected, the focus moves to the actor's joust playable
                    // area, where it must be played.
                    var player = ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor) as PlayerBehavior;
                    
                    tutorialFocusObject = player.JoustPokerContainer.PlayableAreaBehavior;
                    tutorialInstructionText = TutorialStringValues.ParseTutorialText("Play the [h]Banner[/h] to [h]Opt Out[/h] of the [h]Joust[/h]");
                }
            }
        }
        
    	TutorialUIBehavior.Instance.SetActionInstructions(tutorialInstructionText);
    	TutorialUIBehavior.Instance.SetFocusObject(tutorialFocusObject, true);
        TutorialUIBehavior.Instance.ShowActionInstructions();
    }
}
