using UnityEngine;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

/// <summary>
/// Tutorial force selection: cards must be fielded in the exact order of the active force's
/// card-origin pairs.
/// </summary>
public class TutorialAttackForceSelectionUserInteractionState : AttackForceSelectionUserInteractionState
{
	/// <summary>
	/// Cards tapped so far; its count is the index of the next pair to field.
	/// </summary>
	private List<ICard> temporarySelectedCards;
	
	public TutorialAttackForceSelectionUserInteractionState(UserInteractionBehaviour context) : 
			base(context)
	{
		this.temporarySelectedCards = new List<ICard>();
	}
	
	public override void SetUp()
	{
		if (this.Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackForceSelection)
		{
			SetStateLabelText("Select Forces", InGameFlourishState.Attack);
		}
		else
		{			
			SetStateLabelText("Select Forces", InGameFlourishState.Attack);
		}

		// If the mandatory actions contains a military force selecf action, use it rather than creating a temporary one.
		if (MandatoryActions()[0] is MilitaryForceSelectionAction)
		{
			activeAction = MandatoryActions()[0] as MilitaryForceSelectionAction;
		}
			
		if (this.Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackForceSelection)
		{
			if (activeAction == null)
			{
				// Create a temporary military force selction action.  This doesn't affect the real match at all, and is committed at the end.
				activeAction = new MilitaryForceSelectionAction(this.Context.Match, this.attackAction.Actor, this.attackAction, true);
			}
			// Attacker and defender use different centre areas, so the turn state decides which
			// one shows the force.
			GameBehavior.Instance.SetAttackCenterAreaTemporaryAttackForce(activeAction.SelectedMilitaryForce);
		}
		else
		{
			if (activeAction == null)
			{
				// Create a temporary military force selection action for the defender.
				activeAction = new MilitaryForceSelectionAction(this.Context.Match, this.attackAction.TargetPlayer, this.attackAction, false);
			
			}
			
			GameBehavior.Instance.SetAttackCenterAreaTemporaryDefenseForce(activeAction.SelectedMilitaryForce);
	
			//Update the damage meter display.
			InGameDamageWidgetBehavior.Instance.SetUp(this.attackAction.AttackDamage());
			InGameDamageWidgetBehavior.Instance.Show();
		}
		
		UpdateButtons();
		TutorialHighlightNextTarget();
		TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Center);
	}
	
	public override void UpdateButtons()
	{
		if (isCommittingAction)
		{
			HideAllButtons();	
		}
		else if (ActiveForce.CardOriginPairs.Count > 0)
		{
			// Confirm is enabled only once every scripted card has been fielded; cancel is shown
			// disabled.
			ShowConfirmAndCancelButtons(ActiveForce.CardOriginPairs.Count == this.temporarySelectedCards.Count, false, "Confirm", "Cancel");
		}
		else if (activeAction.IsAttackForce)
		{
			HideAllButtons();
		}
		else
		{
			ShowTextButton("Concede", ActiveForce.CardOriginPairs.Count == 0);
		}
	}
	
	public override void DidTapCardBehavior(ICardBehavior cardBehavior)
	{
		if (cardBehavior.CardModel != null && ActiveForce.CardOriginPairs.Count > this.temporarySelectedCards.Count)
        {
			ICard card = cardBehavior.CardModel;
			// A tap on a fief is taken as a tap on its anchored lord, so the lord is the card that
			// gets checked.
			ICard anchoredLord = LordCardFromFiefAnchor(card);
			if (anchoredLord != null)
			{
				card = anchoredLord;
			}
			
			OrtusLocation cardOrigin = OriginOfCard(card);
			
			//Check if card has an origin, if not it does not belong to our player (picked up click on other player cards)
			if (cardOrigin == null)
			{
				return;
			}
			   
			//Check if the card is already added, to avoid potential double taps.
			if (!this.temporarySelectedCards.Contains(card)
			    //Check if the card is of the correct type for the step we are on
			    && card.Equals(ActiveForce.CardOriginPairs[this.temporarySelectedCards.Count].Card))
			{
				this.temporarySelectedCards.Add(card);
				AnimateCardAddition(card,cardOrigin);

				TutorialHighlightNextTarget();
			}

			UpdateButtons();
		}
	}

	public override void DidTapConfirmButton()
	{
		// Make sure we have all cards.
		if (ActiveForce.CardOriginPairs.Count == this.temporarySelectedCards.Count)
		{
			SubmitForceSelection();
		}
	}
	
	public override void DidTapCancelButton()
	{
		// Tutorial cannot cancel
	}
	
	public override void DidTapSingleGUIButton()
	{
		// Resign
		if (ActiveForce.CardOriginPairs.Count == 0)
		{
			SubmitResignation();
		}
	}

	private void TutorialHighlightNextTarget()
	{
		MonoBehaviour focusObject;
		string instructions = string.Empty;
		// An empty scripted force means the only scripted choice is to concede.
		if (ActiveForce.CardOriginPairs.Count == 0)
		{
			focusObject = GameObject.FindObjectOfType<InGameSingleButtonWidgetBehavior>().button;
			instructions = TutorialStringValues.ParseTutorialText("[click] [h]Concede[/h] to [h]Concede the Battle[/h]");
		}
		else if (this.temporarySelectedCards.Count == ActiveForce.CardOriginPairs.Count)
		{
			focusObject = GameObject.FindObjectOfType<InGameDoubleButtonWidgetBehavior>().confirmButton;
			instructions = TutorialStringValues.ParseTutorialText("[click] [h]Confirm[/h] to [h]{0}[/h]", "Send Forces");

		}
		else
		{
			ICard card = ActiveForce.CardOriginPairs [this.temporarySelectedCards.Count].Card;
			focusObject = ModelBehaviorMapper.Instance.GetBehaviorForModel( card ) as CardBehavior;
			OrtusLocation origin = ActiveForce.CardOriginPairs[this.temporarySelectedCards.Count].Origin;
			object initialLocation = origin.WrappedLocation;
			// The prompt wording follows where the card comes from: a fief lord, an army leader,
			// or another card.
			if (initialLocation is IFief)
			{
				instructions = TutorialStringValues.ParseTutorialText("[click] the [h]{0} Lord[/h] to [h]Field[/h] it in battle", card.Type);
			}
			else if (initialLocation is IArmyLeader)
			{
				instructions = TutorialStringValues.ParseTutorialText("[click] the [h]{0}[/h] to [h]Field[/h] it in battle", card.Type);
			}
			else
			{
				instructions = TutorialStringValues.ParseTutorialText("[click] the [h]{0} Card[/h] to [h]Field[/h] it in battle", card.Type);
			}
		}
		
		TutorialUIBehavior.Instance.SetFocusObject(focusObject, true);
		TutorialUIBehavior.Instance.SetActionInstructions(instructions);
		TutorialUIBehavior.Instance.ShowActionInstructions();
	}
}
