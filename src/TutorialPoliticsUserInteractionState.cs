/*
 * Runs the tutorial's politics struggle step, where the player either plays the scripted card or
 * concedes. Set-up runs the base set-up and enables the Concede button only when the first
 * mandatory action is a resign. It then points the hint at that button or at the action's trigger
 * card. A matching card tap moves to tutorial target selection after a game-over check, and the
 * single button commits only a resign action.
 */
using System;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialPoliticsUserInteractionState : PoliticsUserInteractionState
{
    public TutorialPoliticsUserInteractionState(UserInteractionBehaviour context)
        : base(context)
    {
    }
    
    // Set up the state
    public override void SetUp()
    {
        base.SetUp();
        
        ShowTextButton("Concede", MandatoryActions()[0] is ResignPoliticsBattleAction);
        TutorialHighlightTarget();
        TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);
    }
    
    // Player taps a card
    public override void DidTapCardBehavior(ICardBehavior cardBehavior)
    {
        if (cardBehavior.CardModel != null)
        {
            ICard tappedCardModel = cardBehavior.CardModel;
            // A tapped fief anchor is swapped for its lord card when LordCardFromFiefAnchor
            // returns one, so the lord card is what gets compared with the trigger card.
            ICard lordCard = LordCardFromFiefAnchor(tappedCardModel);
            
            if (lordCard != null)
            {
                tappedCardModel = lordCard;
            }

            var actions = MandatoryActions();
            // The resign test comes first, so the ISimpleCardAction cast is reached only for
            // non-resign actions.
            if (!(actions[0] is ResignPoliticsBattleAction) &&
                (actions[0] as ISimpleCardAction).TriggerCard.Equals(tappedCardModel))
            {
                if (Context.Match.IsGameOver())
                {
                    Context.CurrentState = new GameOverUserInteractionState(Context);
                    return;
                }
                
                // The next state receives the possibly substituted card and the whole mandatory
                // list.
                Context.CurrentState = new TutorialTargetSelectionUserInteractionState(Context, tappedCardModel, actions);
            }
        }
    }
    
    public override void DidTapSingleGUIButton()
    {
        var action = MandatoryActions()[0];
        if (action is ResignPoliticsBattleAction)
        {
            CommitAction(action);
        }
    }
    
    private void TutorialHighlightTarget()
    {
        object tutorialFocusObject = null;
        string tutorialInstructionText = string.Empty;
        
        var action = MandatoryActions()[0];
        if (action is ResignPoliticsBattleAction)
        {
            var buttonWidget = GameObject.FindObjectOfType<InGameSingleButtonWidgetBehavior>();
            tutorialFocusObject = buttonWidget.button;
            tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] [h]Concede[/h] to surrender the [h]Struggle[/h]");
        }
        else
        {
            // Non-resign actions are expected to be ISimpleCardAction, and their trigger card
            // supplies both the focus and the card type in the text.
            var card = (action as ISimpleCardAction).TriggerCard;
            tutorialFocusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
            tutorialInstructionText = TutorialStringValues.ParseTutorialText("[click] the [h]{0} Card[/h]", card.Type);
        }
        
        TutorialUIBehavior.Instance.SetActionInstructions(tutorialInstructionText);
        TutorialUIBehavior.Instance.SetFocusObject(tutorialFocusObject, true);
        TutorialUIBehavior.Instance.ShowActionInstructions();
    }
}
