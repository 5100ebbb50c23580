using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

/// This class represents the pimplementation of the choose player step only.
///
/// Whilst in the Tutorial if you choose to make an attack on a Player or their Fiefs this class is
/// where you see the UI dialog and select which player/fief to target.
///
/// @see AttackPlayerSelectionUserInteractionState
///

public class TutorialAttackPlayerSelectionUserInteractionState : AttackPlayerSelectionUserInteractionState
{
    /// <summary>
    /// Tutorial player-selection step: the camera and focus are set on the target of the first
    /// mandatory attack.
    /// </summary>
    public TutorialAttackPlayerSelectionUserInteractionState(UserInteractionBehaviour context, List<IOrtusAction> possibleActions) : 
	    base(context, possibleActions)
    {
	    
    }

    public override void SetUp()
    {
	    SetUpTableState();
	    
	    // Show the single gui button to cancel and return to the previous state
	    // Viking Tutorial has a Pass Button here, after the mandatory story steps
	    string buttonText = IsVikingAttack ? "Pass" : "Cancel";
	    // The button is shown disabled, and taps on it are ignored anyway.
	    ShowTextButton(buttonText,false);

					    
	    IPlayer player = (MandatoryActions()[0] as AttackAction).TargetPlayer;
	    CameraBehavior.Instance.AdjustCameraFocus(player, 1.0f, false);
	    
	    // Set up action instructions
	    TutorialUIBehavior.Instance.SetFocusObject(ModelBehaviorMapper.Instance.GetBehaviorForModel(player) as PlayerBehavior, false);
	    string[] subs = new[] {player.DeckColor.ToString(),player.Name};
	    TutorialUIBehavior.Instance.SetActionInstructions(TutorialStringValues.ParseTutorialText("[click] the [h]{0} Earldom[/h] to target [h]{1}[/h]",subs));
	    TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);
	    TutorialUIBehavior.Instance.ShowActionInstructions();
	}
	
	public override void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
		// Do Nothing
	}

	public override void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior)
	{
		if (behavior != null && behavior.Context != null)
		{
			if (behavior.Context is IPlayer)
			{
				// If we still only have one option, set the active list to the players attack actions to target his fiefs
				this.Context.CurrentState = new TutorialAttackTargetSelectionUserInteractionState(this.Context, allPossibleAttacks, allPossibleAttacks);
			}
			else
			{
				// Any context that is not a player is treated as an error rather than ignored.
				throw new System.Exception("Unable to select player action with behavior: " + behavior.Context);
			}
		}
		else
		{
			throw new System.Exception("Unable to perform action with behavior: " + behavior);
		}
	}
	
	public override void DidTapSingleGUIButton()
	{
		// Can't cancel in the tutorial
	}
}
