/*
 * Guides the tutorial's choice of what to hit with a politics action once a player has been
 * picked. Set-up runs the base set-up, disables Cancel, highlights the target of the first
 * mandatory action and places the instructions at the top. Card taps look up a matching action
 * among the player-filtered actions and commit it, with HandleCommitPoliticsFailure as the commit
 * callback. The single GUI button does nothing.
 */
using System;
using System.Collections.Generic;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialPoliticsTargetSelectionUserInteractionState : PoliticsTargetSelectionUserInteractionState
{
    public TutorialPoliticsTargetSelectionUserInteractionState(UserInteractionBehaviour context, 
                                    List<IOrtusAction> allPossiblePolitics, 
                                    List<IOrtusAction> playerFilteredPolitics)
        : base(context, allPossiblePolitics, playerFilteredPolitics)
    {
        
    }
    
    public override void SetUp()
    {
        base.SetUp();
        
        ShowTextButton("Cancel", false);
        
        HighlightTargetForAction(MandatoryActions()[0] as IPoliticsAction);
        TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);
    }
    
    public override void DidTapCardBehavior(ICardBehavior cardBehavior)
    {
        var action = GetActionToPerformWithTarget(playerFilteredPolitics, cardBehavior);
        if (action != null)
        {
            // selectedAction is set and the camera zoom is reset before committing, so both are in
            // place when the callback runs.
            selectedAction = action;
            ResetCameraZoom();

            CommitAction(action, null, () => { 
                    HandleCommitPoliticsFailure();
                }); 
        }
    }
    
    public override void DidTapSingleGUIButton()
    {
        // Do nothing...
    }
    
    #region Private Methods
    /// <summary>
    /// Chooses the focus and text by the kind of politics target: army leader, fief, or game
    /// location.
    /// </summary>
    private void HighlightTargetForAction(IPoliticsAction action)
    {
        var target = action.PoliticsTarget;
        
        object tutorialFocusObject = null;
        string tutorialText = string.Empty, tutorialAltText = string.Empty;

        if (target is IArmyLeader)
        {
            tutorialFocusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel(target as IArmyLeader) as ArmyLeaderBehavior;
            // For a target player named P2 whose army leader anchors a card, the text becomes P2's
            // followed by the card type's display string.
            tutorialText = action.TargetPlayer.Name + "'s " + StringValues.GetStringForCardType((target as IArmyLeader).Anchor.Type);
        }
        else if (target is IFief)
        {
            // A treachery action on a fief focuses the fief's anchor card, while other fief
            // actions focus the fief itself and use the properties alt text.
            if (action is TreacheryAction)
            {
                tutorialFocusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel((target as IFief).Anchor) as CardBehavior;
                tutorialText = action.TargetPlayer.Name + "'s Fief";

            }
            else
            {
                tutorialFocusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel(target as IFief) as FiefBehavior;
                tutorialAltText = TutorialStringValues.ParseTutorialText("[click] the attached [h]Properties[/h] to target them");
            }
        }
        else if (target is GameLocation)
        {
            var playerBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(action.TargetPlayer) as PlayerBehavior;
            
            // Hand targets use the hand behaviour; any other game location is shown as the army
            // pool.
            if (target.Equals(GameLocation.Hand))
            {
                tutorialFocusObject = playerBehavior.HandBehavior;
                tutorialText = action.TargetPlayer.Name + "'s Hand";
            }
            else
            {
                tutorialFocusObject = playerBehavior.ArmiesHandBehavior;
                tutorialText = action.TargetPlayer.Name + "'s Army Pool";
            }
            
        }
        
        // Alt text, when set, replaces the formatted sentence; otherwise a tutorialText such as
        // P2's Hand fills the {0} highlight of the click-to-target template.
        if (string.IsNullOrEmpty(tutorialAltText))
        {
            TutorialUIBehavior.Instance.SetActionInstructions(TutorialStringValues.ParseTutorialText("[click] [h]{0}[/h] to target it", tutorialText));
        }
        else
        {
            TutorialUIBehavior.Instance.SetActionInstructions(tutorialAltText);
        }
        
        TutorialUIBehavior.Instance.SetFocusObject(tutorialFocusObject, true);
        TutorialUIBehavior.Instance.ShowActionInstructions();
    }
    #endregion
}
