/*
 * Drives the joust step in which the current player either opts out or picks one card to ante.
 * SetUp loads the opt-out actions and, if card glow is enabled, makes every hand card that has an
 * ante action glow. Tapping a card that has exactly one ante action selects it through
 * SelectCardWithActions, which stores those actions in activeActions and switches the buttons to
 * Confirm and Cancel. Confirm, the single button or a tap on the playable area commits the lone
 * action, with ResetToInitialState as the callback. An empty activeActions means nothing is
 * selected, and UpdateButtonText then refills it with opt-out actions.
 */
using System.Collections.Generic;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class JoustingChooseAnteUserInteractionState : JoustingUserInteractionState {
	/// <summary>
	/// Holds either the engine's opt-out actions, when no card is chosen, or the ante actions of
	/// the chosen card. The commit handlers act only when it has exactly one entry.
	/// </summary>
	protected List<IOrtusAction> activeActions;
	/// <summary>
	/// The card currently picked as the ante, or null. It is compared with Equals, so tapping the
	/// same card again undoes the choice.
	/// </summary>
	protected ICardBehavior selectedCardBehavior;

	public JoustingChooseAnteUserInteractionState(UserInteractionBehaviour context) : base(context) {}

	public override string TutorialText { get {
		return "A [990000][i]Joust[/i][-] has been declared! If you have only a single [990000][i]Fief[/i][-], with no properties attached, you may opt out of the [990000][i]Joust[/i][-] by pressing the \"[990000][b]Opt Out[/b][-]\" button in the lower right. Otherwise, you may opt out by tapping a [990000][i]Banner[/i][-] from your hand, then pressing the \"[990000][b]Opt Out[/b][-]\" button.\n\n" +
		"If you are unable or unwilling to opt out of the [990000][i]Joust[/i][-], you must select one of your properties (or a [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-]) to ante. Depending on the result of the [990000][i]Joust[/i][-], this property may be lost. To select a card to ante, tap on it, and once it is highlighted, press the \"[990000][b]Confirm[/b][-]\" button.";
	} }

	/// <summary>
	/// A card glows when the engine returns at least one ante action for it. This shows the player
	/// which cards are valid antes.
	/// </summary>
	private void ShowCardGlowsInHand() {
		foreach (ICard card in Context.Match.CurrentPlayer().Hand) {
			if (Context.Engine.PossibleJoustAnteActions(Context.Match, Context.Match.CurrentPlayer(), card, ParentAction).Count > 0) {
				(ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior).ShouldGlowInHand(true);
			}
		}
	}

	private void HideCardGlowsInHand() {
		foreach (ICard card in MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective().Hand) {
			CardBehavior card_behavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
			// Only cards whose behavior reports IsHighlighted are switched off.
			if (card_behavior.IsHighlighted) {
				card_behavior.ShouldGlowInHand(false);
			}
		}
	}

	public override void SetUp() {
		// Starting from an empty list makes UpdateButtonText load the opt-out actions.
		activeActions = new List<IOrtusAction>();
		this.SetStateLabelText("Select Ante", InGameFlourishState.Joust);
		UpdateButtonText();

		if (CymeMexSettings.Instance.CardGlowEnabled) {
			ShowCardGlowsInHand();
		}
	}

	public override void TearDown() {
		this.ClearStateLabelText();
		HideTargetsForActiveActions(1.0f);
		HideAllButtons();
		HideCardGlowsInHand();
		selectedCardBehavior = null;
	}

	protected virtual void UpdateButtonText() {
		// With no selection, the engine is asked for opt-out actions with a null card. Opt Out is
		// shown only when at least one such action exists.
		if (activeActions.Count == 0) {
			activeActions = Context.Engine.PossibleJoustingOptOutActions(Context.Match, Context.Match.CurrentPlayer(), null, this.ParentAction);
			if (activeActions.Count > 0) {
				ShowTextButton("OptOut", true);
			} else {
				HideAllButtons();
			}
		} else {
			// Only the first entry's type decides the buttons: an ante action gets Confirm and
			// Cancel, and anything else hides them all.
			IOrtusAction action = activeActions[0];
			if (action is JoustSelectAnteAction) {
				ShowConfirmAndCancelButtons(true, true, "Confirm", "Cancel");
			} else {
				HideAllButtons();
			}
		}
	}

	/// <summary>
	/// Clears the selection. A card still in the hand is lowered with DeselectHandCard, unless
	/// committingAction is true, in which case only its glow is dropped. A card elsewhere loses its
	/// gold outline.
	/// </summary>
	private void UndoSelection(bool committingAction = false) {
		HideTargetsForActiveActions(1.0f);
		// Targets are hidden before the list is cleared, because hiding reads activeActions.
		activeActions.Clear();
		if (selectedCardBehavior != null) {
			PlayerBehavior player_behavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.PlayerWithPerspective);
			if (player_behavior.HandBehavior.AllCards.Contains(selectedCardBehavior.CardModel)) {
				if (!committingAction) {
					player_behavior.DeselectHandCard(selectedCardBehavior, 0.5f);
				} else {
					if (selectedCardBehavior.IsHighlighted) {
						(selectedCardBehavior as CardBehavior).ShouldGlowInHand(false);
					}
				}
			} else {
				selectedCardBehavior.SetOutlinedGold(false, 0.5f);
			}
			selectedCardBehavior = null;
		}
	}

	private void HideTargetsForActiveActions(float duration) {
		GameBehavior.Instance.HideTargetsForActions(activeActions, 1.0f);
	}

	private void ShowTargetsForActiveActions(float duration) {
		GameBehavior.Instance.ShowTargetsForActions(activeActions, 1.0f);
	}

	protected void ResetToInitialState() {
		// Undoing first empties the list, so the UpdateButtonText call that follows reloads the
		// opt-out actions.
		UndoSelection();
		UpdateButtonText();
	}

	public override void DidTapCardBehavior(ICardBehavior cardBehavior) {
		if (cardBehavior.CardModel != null) {
			// A second tap on the selected card acts as a cancel.
			if (selectedCardBehavior != null && selectedCardBehavior.Equals(cardBehavior)) {
				ResetToInitialState();
			} else {
				List<IOrtusAction> possible_actions = Context.Engine.PossibleJoustAnteActions(Context.Match, Context.Match.CurrentPlayer(), cardBehavior.CardModel, ParentAction);
				// A card with zero ante actions, or with several, is ignored. Only an unambiguous
				// choice is selected.
				if (possible_actions.Count == 1) {
					SelectCardWithActions(cardBehavior, possible_actions);
				}
			}
		} else {
			LogHelper.LogError("Cannot perform action with cardBehavior: " + cardBehavior);
		}
	}

	public override void DidTapPlayableAreaBehavior(PlayableAreaBehavior behavior) {
		if (activeActions.Count == 1) {
			// Taken before UndoSelection(true) clears the list it comes from.
			IOrtusAction committed_action = activeActions[0];
			UndoSelection(true);
			HideAllButtons();
			CommitAction(committed_action, null, ResetToInitialState);
		}
	}

	public override void DidTapSingleGUIButton() {
		// This is the path of the Opt Out button, which commits the list's only entry.
		if (activeActions.Count == 1) {
			HideAllButtons();
			CommitAction(activeActions[0], null, ResetToInitialState);
		}
	}

	public override void DidTapConfirmButton() {
		if (activeActions.Count == 1) {
			HideAllButtons();
			CommitAction(activeActions[0], null, ResetToInitialState);
		}
	}

	public override void DidTapCancelButton() {
		ResetToInitialState();
	}

	protected void SelectCardWithActions(ICardBehavior cardBehavior, List<IOrtusAction> actions) {
		// Any earlier selection is cleared first, so at most one card is marked at a time.
		UndoSelection();
		HideAllButtons();

		activeActions = actions;
		ShowTargetsForActiveActions(1.0f);

		PlayerBehavior player_behavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.Match.CurrentPlayer());
		// A hand card is raised with SelectHandCard. A card lying elsewhere on the table gets a
		// gold outline instead.
		if (player_behavior.HandBehavior.AllCards.Contains(cardBehavior.CardModel)) {
			player_behavior.SelectHandCard(cardBehavior, 0.5f);
		} else {
			cardBehavior.SetOutlinedGold(true, 0.5f);
		}

		selectedCardBehavior = cardBehavior;

		// The list is now non-empty, so this shows Confirm and Cancel when the first action is an
		// ante.
		UpdateButtonText();
	}
}
