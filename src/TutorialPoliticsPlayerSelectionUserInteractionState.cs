/*
 * Guides the tutorial's choice of which player to target with a politics action. Set-up prepares
 * the table without calling the base set-up and disables Cancel. It then points the camera and
 * hint at the target player of the first mandatory action. Tapping a player's area filters the
 * possible politics actions to that player and moves to tutorial target selection with both the
 * full and the filtered lists.
 */
using System;
using System.Collections.Generic;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialPoliticsPlayerSelectionUserInteractionState : PoliticsPlayerSelectionUserInteractionState
{
    public TutorialPoliticsPlayerSelectionUserInteractionState(UserInteractionBehaviour context, List<IOrtusAction> possibleActions) 
    	: base(context, possibleActions)
    {
    	
    }
    
    // Setup the state
    public override void SetUp()
    {
        SetUpTableState();
        
        ShowTextButton("Cancel", false);

        // The first mandatory action is expected to be an IPoliticsAction; its TargetPlayer drives
        // the camera focus, the focus object and the text, which names the player's deck colour
        // and name.
        var player = (MandatoryActions()[0] as IPoliticsAction).TargetPlayer;
        CameraBehavior.Instance.AdjustCameraFocus(player, 1f, false);
        
        TutorialUIBehavior.Instance.SetFocusObject(ModelBehaviorMapper.Instance.GetBehaviorForModel(player) as PlayerBehavior, false);
        TutorialUIBehavior.Instance.SetActionInstructions(TutorialStringValues.ParseTutorialText("[click] the [h]{0} Earldom[/h] to target [h]{1}[/h]", player.DeckColor.ToString(), player.Name));
        TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);
        TutorialUIBehavior.Instance.ShowActionInstructions();
    }
    
    // Player selected a valid target area
    public override void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior)
    {
        if (behavior != null && behavior.Context != null)
        {
            if (behavior.Context is IPlayer)
            {
                var targetPlayer = (IPlayer)behavior.Context;
                // Every possible action is cast to IPoliticsAction and kept only if it targets the
                // tapped player.
                var playerFilteredPolitics = allPossiblePolitics.Where(action => ((IPoliticsAction)action).TargetPlayer.Equals(targetPlayer)).ToList();
                Context.CurrentState = new TutorialPoliticsTargetSelectionUserInteractionState(Context, allPossiblePolitics, playerFilteredPolitics);
            }
            else
            {
                // An area whose context is not a player throws, as does a null behaviour or
                // context; neither case is ignored.
                throw new Exception("Unable to select player action with behavior: " + behavior.Context);
            }
        }
        else
        {
            throw new Exception("Unable to perform action with behavior: " + behavior);
        }
    }
}
