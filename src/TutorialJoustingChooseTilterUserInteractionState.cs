/*
 * Restricts the jousting tilter choice to the card or opt-out that the tutorial script requires. A
 * tapped card is accepted only when it equals the card in the first mandatory JoustEntryAction and
 * nothing is selected yet. The hint then moves on to the Confirm button. Button text comes from
 * the engine's possible entry actions, and cancel is disabled by an empty override.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialJoustingChooseTilterUserInteractionState : JoustingChooseTilterUserInteractionState
{
    public TutorialJoustingChooseTilterUserInteractionState(UserInteractionBehaviour context)
        : base(context)
    { }
    
    public override void SetUp()
    {
        base.SetUp();
        
        TutorialHighlightNextTarget();
        TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Center);
    }
    
    public override void DidTapCardBehavior(ICardBehavior cardBehavior)
    {
        // GetTappedCardModel resolves the tapped behaviour to a card; a null result means the tap
        // is ignored.
        ICard card = GetTappedCardModel(cardBehavior);
        
        if (card != null)
        {
            var action = MandatoryActions()[0];
            
            if (action is JoustEntryAction && (action as JoustEntryAction).joustEntryOriginPair.Card.Equals(card) 
                && selectedCard == null)
            {
                SelectCardWithActions(card, new List<IOrtusAction> { action });
                TutorialHighlightNextTarget();
            }
        }
    }
    
    public override void DidTapSingleGUIButton()
    {
        var action = MandatoryActions()[0];
        if (action is JoustOptOutAction)
        {
            HideAllButtons();
            
            // The first active action from the engine is committed, and the callback calls
            // ResetToInitialState.
            CommitAction(activeActions[0], null, () => { 
                    ResetToInitialState();
                });   
        }
    }
    
    public override void DidTapCancelButton()
    {
        // Does nothing in interstitial next state...
    }
    
    protected override void UpdateButtonText()
    {
        var action = MandatoryActions()[0];
        // An empty active list is filled from the engine's possible entry actions; the OptOut flag
        // is true only when the scripted action is an opt-out.
        if (activeActions.Count == 0)
        {
            activeActions = Context.Engine.PossibleJoustingEntryActions(Context.Match, Context.Match.CurrentPlayer(), null, ParentAction);

            if (activeActions.Count > 0)
            {
                ShowTextButton("OptOut", action is JoustOptOutAction);
            }
            else
            {
                HideAllButtons();
            }
        }
        else
        {
            var jea = activeActions[0];
            if (jea is JoustEntryAction)
            {
                var card = ((JoustEntryAction)jea).joustEntryOriginPair.Card;

                // in case a card is selected
                // but the player want to OptOut
                if (card == null)
                {
                    ShowTextButton("OptOut", action is JoustOptOutAction);
                }
                else
                {
                    // With a card on the entry action, Confirm and Cancel are shown, and their
                    // flag tracks whether a card has been selected.
                    ShowConfirmAndCancelButtons(selectedCard != null);
                }
            }
            else
            {
                // Any active action other than a JoustEntryAction is rejected with an exception.
                throw new Exception("active action when choosing joust tilter was invalid");
            }
        }
    }
    
    private void TutorialHighlightNextTarget()
    {
    	var action = MandatoryActions()[0];
        
        object tutorialFocusObject;
        string tutorialInstructionText = string.Empty;
        
    	// An opt-out step focuses the Confirm button of the double button widget; otherwise the
    	// hint is the entry card until it is selected, then Confirm.
    	if (action is JoustOptOutAction)
    	{
            var doubleButtonWidget = GameObject.FindObjectOfType<InGameDoubleButtonWidgetBehavior>();
            tutorialFocusObject = doubleButtonWidget.confirmButton;
            tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] [h]Opt Out[/h] to withdraw from the [h]Joust[/h]");
    	}
    	else
    	{
            if (selectedCard == null)
            {
                // A non-opt-out action is cast to JoustEntryAction, and its origin pair's card
                // supplies both the focus and the text.
                var card = (action as JoustEntryAction).joustEntryOriginPair.Card;
                tutorialFocusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
                tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]{0}[/h] to [h]Tilt with it[/h]", card.Type);
            }
            else
            {
                var doubleButtonWidget = GameObject.FindObjectOfType<InGameDoubleButtonWidgetBehavior>();
                tutorialFocusObject = doubleButtonWidget.confirmButton;
                tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] [h]Confirm[/h] to [h]{0}[/h]", "Enter the Joust");
            }
    	}
        
    	TutorialUIBehavior.Instance.SetFocusObject(tutorialFocusObject, true);
    	TutorialUIBehavior.Instance.SetActionInstructions(tutorialInstructionText);
        TutorialUIBehavior.Instance.ShowActionInstructions();
    }
}
