/*
 * Runs tower creation as a guided tutorial step. The player must tap the cards of the active
 * action's TowersCreated one by one, in list order. Each accepted tap animates the card and moves
 * the highlight to the next card. After the last card, the confirm button is highlighted and
 * enabled, and confirming commits the action. Cancel and hand mode updates are ignored.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialTowerSelectionUserInteractionState : TowerSelectionUserInteractionState
{
	/// <summary>
	/// Holds the cards accepted so far, in TowersCreated order. Its count is also the index of the
	/// next card expected.
	/// </summary>
	List<ICard> temporarySelectedCards;

	public TutorialTowerSelectionUserInteractionState(UserInteractionBehaviour context, CreateTowersAction action) : base(context, action)
	{
		temporarySelectedCards = new List<ICard>();
	}
	
	public override void SetUp()
	{
		base.SetUp();

		UpdateButtons();
		
		TutorialHighlightNextTarget();

		TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Towers);
	}
	
	public override void DidUpdateHandModeWithSelectedCardForCurrentPlayer ()
	{
	}
	
	public override void TearDown()
	{
		HideAllButtons();
		ClearStateLabelText();
		
		PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveAction.Actor);
		playerBehavior.HideTowers(0.5f);
	}
	
	public override void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
		// Once every tower card is chosen, further taps are ignored.
		if (cardBehavior.CardModel != null && ActiveAction.TowersCreated.Count > temporarySelectedCards.Count)
		{
			ICard card = cardBehavior.CardModel;
		
			// Accepts only the card at the next index. Example: with TowersCreated [A, B], the
			// first tap must be A, which makes the count 1. After that only B is accepted, and a
			// repeated A is rejected.
			if (!temporarySelectedCards.Contains(card) && temporarySelectedCards.Count < ActiveAction.TowersCreated.Count && ActiveAction.TowersCreated[temporarySelectedCards.Count].Equals(card))
			{
				temporarySelectedCards.Add(card);
				
				AnimateCardAddition(cardBehavior.CardModel);
				
				TutorialHighlightNextTarget();
				
				UpdateButtons();
			}
		}
	}
	
	public override void DidTapConfirmButton()
	{
		// Confirm does nothing until every listed card has been tapped.
		if (temporarySelectedCards.Count == ActiveAction.TowersCreated.Count)
		{
			AnimateCardConsolidation();

			CommitAction((IOrtusAction)ActiveAction);
		}
	}
	
	public override void DidTapCancelButton()
	{
	}
	
	void TutorialHighlightNextTarget ()
	{
		object behaviorToHighlight;
		string tipString = string.Empty;
		// When the count equals the list size, nothing is left to tap, so the confirm button is
		// highlighted instead of a card.
		if (temporarySelectedCards.Count == ActiveAction.TowersCreated.Count)
		{
			behaviorToHighlight = UnityEngine.Object.FindObjectOfType<InGameDoubleButtonWidgetBehavior>().confirmButton;
			// Picks singular or plural wording. Example: two towers give "Place Towers" and one
			// gives "Place the Tower".
			if (ActiveAction.TowersCreated.Count > 1)
			{
				tipString = TutorialStringValues.ParseTutorialText("[click] [h]Confirm[/h] to [h]{0}[/h]", "Place Towers");
			} else
			{
				tipString = TutorialStringValues.ParseTutorialText("[click] [h]Confirm[/h] to [h]{0}[/h]", "Place the Tower");
			}
		} else
		{
			behaviorToHighlight = ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveAction.TowersCreated[temporarySelectedCards.Count]) as CardBehavior;
			tipString = TutorialStringValues.ParseTutorialText("[click] the [h]{0} Card[/h] in your hand", ActiveAction.TowersCreated[temporarySelectedCards.Count].Type);
		}
			
		TutorialUIBehavior.Instance.SetFocusObject(behaviorToHighlight, true);
		TutorialUIBehavior.Instance.SetActionInstructions(tipString);
		TutorialUIBehavior.Instance.ShowActionInstructions();	
	}
	
	protected override void UpdateButtons()
	{
		// Confirm is enabled only when every tower card has been chosen. Cancel is shown but never
		// enabled here.
		bool confirmButtonEnabled = temporarySelectedCards.Count == ActiveAction.TowersCreated.Count;
		ShowConfirmAndCancelButtons(confirmButtonEnabled, false, "Confirm", "Cancel");
	}
}
