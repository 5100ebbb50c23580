/*
 * Drives the tutorial step where the player picks a battle outcome card. It narrows the choice to
 * the mandatory actions, shows their targets and sets the state label. It then points the tutorial
 * overlay at the one place the player must click for the first mandatory action.
 */
using UnityEngine;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class TutorialAttackChurchDecidesUserInteractionState : AttackChurchDecidesUserInteractionState
{
	public TutorialAttackChurchDecidesUserInteractionState(UserInteractionBehaviour context) : base (context)
	{
		
	}

    public override void SetUp()
    {
	    // The offered actions are replaced by the mandatory ones before their targets are shown,
	    // so only the scripted choice is displayed.
	    this.possibleActions = MandatoryActions();
	    GameBehavior.Instance.ShowTargetsForActions(this.possibleActions, 1.0f);
	    
	    SetStateLabelText("Select Victor", InGameFlourishState.Attack);

		TutorialHighlightTargetForAction(MandatoryActions()[0] as ChurchDecidesAction);
		
		TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);
    }

    private void TutorialHighlightTargetForAction(ChurchDecidesAction action)
	{
		MonoBehaviour focusObject;
		string instructions = string.Empty;
	 
		// A normal battle card is chosen at the table centre. Any other type is chosen at a
		// player's target area: the attacker's for an attacker-wins card and the defender's
		// otherwise.
		if (action.BattleOutcomeCard.Type == CardType.BattleNormal)
		{
			focusObject = GameBehavior.Instance.CenterTargetBehavior;
			instructions = TutorialStringValues.ParseTutorialText("[click] the center to choose a [h]Normal Battle Card[/h]");
		} 
		else 
		{	
			IPlayer player;
			if (action.BattleOutcomeCard.Type == CardType.BattleAttackWins)
			{
				player = (action.ParentAction as AttackAction).Actor;
			}
			else
			{
				player = (action.ParentAction as AttackAction).TargetPlayer;
			}
			
			focusObject = (ModelBehaviorMapper.Instance.GetBehaviorForModel(player) as PlayerBehavior).TargetBehavior;

			if (action.BattleOutcomeCard.Type == CardType.BattleAttackWins)
			{
				instructions = TutorialStringValues.ParseTutorialText("[click] [h]{0}[/h] to choose an [h]Attacker Wins Card[/h]", player.Name);
			}
			else
			{
				instructions = TutorialStringValues.ParseTutorialText("[click] [h]{0}[/h] to choose a [h]Defender Wins Card[/h]", player.Name);
			}
		}
		
		TutorialUIBehavior.Instance.SetFocusObject(focusObject, true);
		TutorialUIBehavior.Instance.SetActionInstructions(instructions);
		TutorialUIBehavior.Instance.ShowActionInstructions();
	}
} 
