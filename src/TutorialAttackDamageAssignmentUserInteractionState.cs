/*
 * Turns damage assignment into a scripted sequence of taps. Unless damage is predetermined, the
 * constructor copies the action's assignment into a private map and then clears it. Each tap must
 * then land on the next card of that map, which restores its saved amount. After each accepted tap
 * the overlay moves to the next card. Once everything is assigned, or if damage was predetermined,
 * it points at the confirm button instead.
 */
using UnityEngine;
using CymeMex.Models.v1;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

public class TutorialAttackDamageAssignmentUserInteractionState : AttackDamageAssignmentUserInteractionState
{
	/// <summary>
	/// Expected damage per card, copied from the action before it is cleared. It stays null when
	/// damage is predetermined, which the tap handler checks before using it.
	/// </summary>
	private Dictionary<ICard, int> mandatoryAssignment;
	
	public TutorialAttackDamageAssignmentUserInteractionState(UserInteractionBehaviour context, 
		MilitaryDamageAssignmentAction action = null) : base(context, action)
	{
		// Pull the action from the list of mandatory actions that are available to us.
		activeAction = MandatoryActions()[0] as MilitaryDamageAssignmentAction;
			
		// If we don't have a predetermined amount of damage, create the mandatory assignment
		if (!activeAction.DamageAssignment.IsDamagePredetermined())
		{
			mandatoryAssignment = new Dictionary<ICard, int>();
			foreach (KeyValuePair<ICard,int> assignmentPair in activeAction.DamageAssignment.AssignmentPairs) 
			{
				mandatoryAssignment.Add (assignmentPair.Key, assignmentPair.Value);
			}
			// Clearing makes the player reassign each saved amount by tapping, instead of starting
			// with the damage already placed.
			activeAction.DamageAssignment.ClearAssignedDamage();
		}
	}
	
	public override void SetUp()
	{
		SetUpUI();
		TutorialHighlightNextTarget();
		TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);
	}

	public override void DidTapCardBehavior (ICardBehavior cardBehavior)
	{
		// Selecting the model assigns a null to a cardBehavior that does not have a model 
		if (cardBehavior.CardModel != null  && mandatoryAssignment != null && mandatoryAssignment.Keys.Count > activeAction.DamageAssignment.AssignmentPairs.Count)
		{
			// Accepts the tap only for the next card in the saved order, and only if that card has
			// no damage yet. With three saved cards and one already assigned, the count is 1, so
			// only the key at index 1 passes and receives its saved amount.
			ICard cardModel = cardBehavior.CardModel;

			// Check to make sure we haven't already assigned some amount of damage to the card
			if (!activeAction.DamageAssignment.IsDamagePredetermined() && (activeAction.DamageAssignment.DamageForCard( cardModel ) == 0) && SafeLinq.ToList(mandatoryAssignment.Keys)[activeAction.DamageAssignment.AssignmentPairs.Count].Equals(cardModel))
			{
				int damageAmount = mandatoryAssignment[cardModel];
				if (activeAction.DamageAssignment.CanAssignDamage(cardModel,damageAmount))
				{
					activeAction.DamageAssignment.AssignDamage(cardModel, damageAmount);
					cardBehavior.ShowDamageIndicators(damageAmount, GetIsCardFaceUp(cardModel));
					UpdateButtonsAndHUDIndicators();
					TutorialHighlightNextTarget();
				}
			}
		}
	}

	private void TutorialHighlightNextTarget()
	{
		MonoBehaviour focusObject;
		string instructions = string.Empty;
		if (activeAction.DamageAssignment.IsAllPossibleDamageAssigned() || activeAction.DamageAssignment.IsDamagePredetermined())
		{
			focusObject = GameObject.FindObjectOfType<InGameSingleButtonWidgetBehavior>().button;
			// A zero incoming total swaps the confirm prompt for the no-damage message.
			if (this.activeAction.DamageAssignment.IncomingDamage() != 0)
			{
				instructions = TutorialStringValues.ParseTutorialText("[click] [h]Confirm[/h] to [h]{0}[/h]", "Deal Damage");
			}
			else
			{
				instructions = TutorialStringValues.ParseTutorialText("[click] [h]Confirm[/h], we received [h]No Damage[/h]!");
			}
		}
		else
		{
			// Same index rule as the tap handler: the next card is the saved key at the position
			// equal to the number of pairs assigned so far.
			ICard card = SafeLinq.ToList(mandatoryAssignment.Keys)[activeAction.DamageAssignment.AssignmentPairs.Count];
			focusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
			instructions = TutorialStringValues.ParseTutorialText("[click] the [h]{0}[/h] to [h]Assign Damage[/h]", card.Type);
		}

		TutorialUIBehavior.Instance.SetActionInstructions(instructions);
		TutorialUIBehavior.Instance.SetFocusObject(focusObject, true);
		TutorialUIBehavior.Instance.ShowActionInstructions();
	}
}
