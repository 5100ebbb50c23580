/*
 * Lets the victim of an Intrigue choose which properties of the targeted fief are stolen. SetUp
 * highlights that fief's properties through the acting player's behavior. Each tap on a card that
 * the steal action allows toggles it in stolenCards and redraws the buttons: Confirm is enabled
 * only when the action reports it can be performed, and Cancel only when something is chosen.
 * Confirm resets the outlines and commits the action, and Cancel clears the choice.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class PoliticsIntrigueFiefSpoilsSelectionUserInteractionState : PoliticsBaseUserInteractionState {
	/// <summary>
	/// Built once in the constructor from the politics action, and it collects the chosen cards
	/// across taps.
	/// </summary>
	public IntrigueFiefChooseStolenCardsAction CardStealAction {get;set;}

	public PoliticsIntrigueFiefSpoilsSelectionUserInteractionState(UserInteractionBehaviour context) : base(context) {
		CardStealAction = new IntrigueFiefChooseStolenCardsAction(context.Match, politicsAction);
	}

	public override string TutorialText { get {
		return "It is unfortunate to be the victim of an [990000][i]Intrigue[/i][-] political attack. Thankfully, you get to control which two properties of the targeted [990000][i]Fief[/i][-] are stolen.\n\n" +
		"To select the two stolen properties, simply tap on them. If you change your mind, you can tap on them again to deselect them. Once you are satisfied with the chosen properties, press the \"[990000][b]Confirm[/b][-]\" button " +
		"to send them to their new owner.";
	} }

	public override void SetUp() {
		IPlayerBehavior playerBehavior = (IPlayerBehavior) ModelBehaviorMapper.Instance.GetBehaviorForModel(politicsAction.Actor);
		playerBehavior.HighlightFiefProperties((IFief) politicsAction.PoliticsTarget, 1.0f);
		this.SetStateLabelText("Forfeit Properties", InGameFlourishState.Politics);
	}

	public override void TearDown() {
		this.HideAllButtons();
		IPlayerBehavior playerBehavior = (IPlayerBehavior) ModelBehaviorMapper.Instance.GetBehaviorForModel(politicsAction.Actor);
		playerBehavior.UnhighlightFiefProperties((IFief) politicsAction.PoliticsTarget, 1.0f);
		// Every chosen card loses its gold outline.
		foreach (ICard card in this.CardStealAction.stolenCards) {
			ICardBehavior cardBehavior = (ICardBehavior) ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
			cardBehavior.SetOutlinedGold(false, 1.0f);
		}
		this.ClearStateLabelText();
	}

	public override void DidTapCardBehavior (ICardBehavior cardBehavior) {
		ICard cardModel = cardBehavior.CardModel;

		if (cardModel != null) {
			if (CardStealAction.AllowsSelectionOfCard(cardModel)) {
				// The outline follows the state before the toggle: an already chosen card turns
				// from gold to red, and a new one turns gold.
				if (CardStealAction.stolenCards.Contains(cardModel)) {
					cardBehavior.SetOutlinedGold(false);
					cardBehavior.SetOutlinedRed(true);
				} else {
					cardBehavior.SetOutlinedRed(false);
					cardBehavior.SetOutlinedGold(true);
				}
				CardStealAction.AddOrRemoveStolenCard(cardModel);
			}
			// For example, with one card chosen, Cancel is enabled while Confirm depends on
			// CanPerformAction.
			bool enableConfirm = CardStealAction.CanPerformAction() ? true : false;
			bool enableCancel = (CardStealAction.stolenCards.Count > 0) ? true : false;
			ShowConfirmAndCancelButtons(enableConfirm, enableCancel, "Confirm", "Cancel");
		} else {
			LogHelper.LogError("Cannot choose spoils of card: " + cardBehavior);
		}
	}

	public override void DidTapConfirmButton() {
		CommitStealAction();
	}

	public override void DidTapCancelButton() {
		DeselectChosenCards();
		// The list is emptied only after the outlines are reset, since DeselectChosenCards walks
		// it.
		CardStealAction.stolenCards.Clear();
		ShowConfirmAndCancelButtons(false, false, "Confirm", "Cancel");
	}

	private void CommitStealAction() {
		// Outlines are reset before the commit, while stolenCards still lists the chosen cards.
		DeselectChosenCards();
		CommitAction(CardStealAction);
	}

	private void DeselectChosenCards() {
		foreach (ICard card in CardStealAction.stolenCards) {
			ICardBehavior cardBehavior = (ICardBehavior) ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
			cardBehavior.SetOutlinedGold(false);
			cardBehavior.SetOutlinedRed(true);
		}
	}
}
