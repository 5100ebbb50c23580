/*
 * Scripts the ransom step of a battle as a fixed sequence of taps. Tapped cards are collected in a
 * private list that alternates between the action's ransomed lords and ransomed properties. Each
 * tap is accepted only if it matches the entry that the list's size points to. Buttons and the
 * overlay follow that list: with nothing to ransom, only Decline is offered and it commits the
 * action as it stands. Once every card is collected, Confirm commits it.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialAttackRansomUserInteractionState : AttackRansomUserInteractionState
{
	/// <summary>
	/// Cards tapped so far, in order; its size is the cursor into the lords and properties lists.
	/// </summary>
	private List<ICard> temporaryRansomedCards;
	
	public TutorialAttackRansomUserInteractionState(UserInteractionBehaviour context) : 
		base(context)
	{
		this.temporaryRansomedCards = new List<ICard>();
	}
	
	public override void SetUp()
	{
		base.SetUp();
		
		// Add tutorial highlighting.
		TutorialHighlightNextTarget();
		TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);
	}
	
	protected override void UpdateButtons()
	{
		// Decline is enabled only when there is nothing to ransom, and Confirm only when every
		// lord and property has been tapped.
		bool allowNoThanks = this.activeAction.RansomedLords.Count + this.activeAction.RansomedProperties.Count == 0;
		bool allowConfirm = !allowNoThanks && this.temporaryRansomedCards.Count == 
			this.activeAction.RansomedLords.Count + this.activeAction.RansomedProperties.Count;
		
		ShowConfirmAndCancelButtons(allowConfirm, allowNoThanks, "Confirm", "Decline");

		// Update header
		if (this.isAttackerRansom)
		{
			SetStateLabelText(this.isLordPicked ? "Ransom a Property" : "Select Lord to Save", InGameFlourishState.Attack);
		}
		else
		{
			SetStateLabelText(this.isLordPicked ? "Ransom a Property" : "Select Lord to Save", InGameFlourishState.Attack);
		}
	}
	
	public override void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
		if (cardBehavior.CardModel != null && 
		    this.activeAction.RansomedLords.Count + this.activeAction.RansomedProperties.Count > this.temporaryRansomedCards.Count)
		{
			ICard card = cardBehavior.CardModel;

			// If we are on an even counte then we will be showing the next lords
			if (temporaryRansomedCards.Count % 2 == 0)
			{
				// Even counts select a lord and odd counts a property, both at index count/2, so
				// the order runs lord, property, lord, property. A count of 3 expects the property
				// at index 1, and a count of 4 expects the lord at index 2.
				if (activeAction.RansomedLords[this.temporaryRansomedCards.Count/2].Equals(card) &&
					!this.temporaryRansomedCards.Contains(card))
				{
					this.temporaryRansomedCards.Add(card);
				}
			}
			// Otherwise the next Card is a Property
			else
			{
				if (card == activeAction.RansomedProperties[this.temporaryRansomedCards.Count/2] && 
					!this.temporaryRansomedCards.Contains(card))
				{
					this.temporaryRansomedCards.Add(card);
				}	
			}			                

			// Runs after every tap on a card, whether accepted or not, so the prompt keeps
			// pointing at the expected card.
			TutorialHighlightNextTarget();
			
			UpdateButtons();
		}
	}
	
	public override void DidTapConfirmButton()
	{
		if (this.temporaryRansomedCards.Count == this.activeAction.RansomedLords.Count + this.activeAction.RansomedProperties.Count)
		{
			CommitAction(this.activeAction);
		}
	}
	
	public override void DidTapCancelButton()
	{
		if (this.activeAction.RansomedLords.Count + this.activeAction.RansomedProperties.Count == 0)
		{
			// With nothing to ransom, declining commits the action unchanged.
			CommitAction(this.activeAction);
		}
	}

	private void TutorialHighlightNextTarget()
	{
		MonoBehaviour focusObject;
		string instructions = string.Empty;
		// The empty case is tested first, because when both totals are zero the equal-count check
		// below would also match and show Confirm instead of Decline.
		if (this.activeAction.RansomedLords.Count + this.activeAction.RansomedProperties.Count == 0)
		{
			focusObject = GameObject.FindObjectOfType<InGameDoubleButtonWidgetBehavior>().cancelButton;
			instructions = TutorialStringValues.ParseTutorialText("[click] [h]Decline[/h] to [h]{0}[/h]", "Decline Ransom");
		}
		else if (this.temporaryRansomedCards.Count == this.activeAction.RansomedLords.Count + this.activeAction.RansomedProperties.Count)
		{
			focusObject = GameObject.FindObjectOfType<InGameDoubleButtonWidgetBehavior>().confirmButton;
			instructions = TutorialStringValues.ParseTutorialText("[click] [h]Confirm[/h] to [h]{0}[/h]", "Commit Ransom");

		}
		else if (temporaryRansomedCards.Count % 2 == 0)
		{
			ICard card = activeAction.RansomedLords[this.temporaryRansomedCards.Count/2];
			focusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel( card ) as CardBehavior;
			instructions = TutorialStringValues.ParseTutorialText("[click] the [h]{0}[/h] to [h]Save Him[/h]", card.Type);
		}
		else
		{
			ICard card = activeAction.RansomedProperties[this.temporaryRansomedCards.Count/2];
			focusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel( card ) as CardBehavior;
			instructions = TutorialStringValues.ParseTutorialText("[click] the [h]{0}[/h] to [h]Ransom It[/h]", card.Type);
		}

		TutorialUIBehavior.Instance.SetActionInstructions(instructions);
        TutorialUIBehavior.Instance.SetFocusObject(focusObject, true);
		TutorialUIBehavior.Instance.ShowActionInstructions();
	}
}
