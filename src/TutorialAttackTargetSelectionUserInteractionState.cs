/*
 * Runs the tutorial step of choosing what to attack. Setup reuses the base table setup, labels the
 * single button and highlights the target of the first mandatory attack. A card tap resolves an
 * action from the player-filtered attacks and commits it with a failure handler, while the single
 * button does nothing.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialAttackTargetSelectionUserInteractionState : AttackTargetSelectionUserInteractionState
{
	public TutorialAttackTargetSelectionUserInteractionState(UserInteractionBehaviour context, List<IOrtusAction> allPossibleAttacks, List<IOrtusAction> playerFilteredAttacks) : 
		base(context, allPossibleAttacks, playerFilteredAttacks)
	{

	}
	
	public override void SetUp ()
	{
		base.SetUp();
		
		// Cancel when multiple players can be targeted, pass for a viking attack, otherwise cancel.
		string buttonText = string.Empty;
		// Viking attacks get Pass unless several players can be targeted; every other case shows
		// Cancel.
		if (CanTargetMultiplePlayers)
		{
			buttonText = "Cancel";
		}
		else if (IsVikingAttack)
		{
			buttonText = "Pass";
		}
		else
		{
			buttonText = "Cancel";
		}
		
		ShowTextButton(buttonText,false);
		
		// Force click on the target.
		HighlightTargetForAction(MandatoryActions()[0] as AttackAction);
		TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);
	}
	
	public override void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
		IOrtusAction attackAction = GetActionToPerformWithTarget(this.playerFilteredAttacks, cardBehavior);
		
		// A tap that yields no action is ignored; otherwise the action is stored as the selection
		// and committed.
		if (attackAction != null)
		{
			selectedAction = attackAction;
			CommitAction(attackAction, null, HandleCommitAttackFailure);
		}
	}
	
	public override void DidTapSingleGUIButton()
	{
		// We can't go back
	}

	private void HighlightTargetForAction(AttackAction action)
	{
		MonoBehaviour focusObject;
		string instructions;
		// Towers attacks focus the target player's towers and sieges focus the fief's anchor card.
		// Any other attack type focuses the whole fief.
		if (action.Type == ActionType.AttackTowers)
		{
			PlayerBehavior playerBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel (action.TargetPlayer) as PlayerBehavior;
			focusObject = playerBehavior.TowersBehavior;
			instructions = TutorialStringValues.ParseTutorialText("[click] the [h]Towers[/h] to attack them");
		}
		else if (action.Type == ActionType.AttackSiege)
		{
			focusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel (action.TargetFief.Anchor) as CardBehavior;
			instructions = TutorialStringValues.ParseTutorialText("[click] the [h]{0}[/h] to [h]Siege It[/h]", action.TargetFief.Anchor.Type);			
		}
		else
		{
			focusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel (action.TargetFief) as FiefBehavior;
			instructions = TutorialStringValues.ParseTutorialText("[click] the attached [h]Properties[/h] to [h]Raid the Fief[/h]");
		}
		
		TutorialUIBehavior.Instance.SetFocusObject(focusObject, true);
		TutorialUIBehavior.Instance.SetActionInstructions(instructions);
		TutorialUIBehavior.Instance.ShowActionInstructions();
	}	
}
