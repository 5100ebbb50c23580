/*
 * Drives the joust step in which the current player sends a tilter card or opts out. A tapped card
 * goes through GetTappedCardModel, which may swap it for a fief's Lord, and the engine is then
 * asked for entry actions with that card. When exactly one action comes back,
 * SelectCardWithActions animates the card into the poker area and keeps the action in
 * activeActions. Undoing plays the reverse animation through UnrenderUncommittedJoustEntryAction.
 * Confirm or the single button commits the lone action and sets isCommittingAction, so TearDown
 * leaves the card where it was moved instead of animating it back.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class JoustingChooseTilterUserInteractionState : JoustingUserInteractionState {
	/// <summary>
	/// This list is in one of three states: empty; the engine's entry actions for a null card; or
	/// the single entry action for the chosen tilter. An entry whose tilter card is null stands for
	/// opting out.
	/// </summary>
	protected List<IOrtusAction> activeActions;
	protected ICard selectedCard;

	/// <summary>
	/// Set just before CommitAction. While it is true, TearDown skips the undo animation.
	/// </summary>
	private bool isCommittingAction;

	public JoustingChooseTilterUserInteractionState(UserInteractionBehaviour context) : base(context) {
		// Created here because SetUp's ResetToInitialState reads Count straight away.
		this.activeActions = new List<IOrtusAction>();
	}

	public override string TutorialText { get {
		return "Once an ante has been selected for the [990000][i]Joust[/i][-], you must choose if you want to send a participant, or \"tilter\". A tilter may be a [990000][i]Champion[/i][-], [990000][i]Prince[/i][-], or [990000][i]Vassal Lord[/i][-] " +
		"from your [990000][i]Fiefs,[/i][-]  or it may be any card from your hand. However, sending a [990000][i]Champion[/i][-], [990000][i]Prince[/i][-], or [990000][i]Vassal[/i][-] is more likely to be successful. " +
		"If you do not want to send any tilter card, you may press \"[990000][b]Opt Out[/b][-]\". Note that if at least one other player does send a tilter card, the property you have anted will be lost.\n\n" +
		"To select a tilter for the [990000][i]Joust[/i][-], tap on it and it will automatically move to the center. If you wish to reconsider your choice, you may tap on the card again or press the \"[990000][b]Cancel[/b][-]\" button. " +
		"Once you are satisfied with your decision, press the \"[990000][b]Confirm[/b][-]\" button to continue.";
	} }

	public override void SetUp() {
		this.SetStateLabelText("Select Tilter", InGameFlourishState.Joust);
		// Resetting with an empty list loads the opt-out entry actions and shows Opt Out.
		ResetToInitialState();
	}

	public override void TearDown() {
		// If the player leaves without committing, the tentatively moved tilter is animated back
		// to where it came from.
		if (!isCommittingAction) {
			UndoSelection();
		}
		// Emptying the list makes the next UpdateButtonText reload the opt-out actions from
		// the engine.
		this.activeActions = new List<IOrtusAction>();
		this.ClearStateLabelText();
		this.HideAllButtons();
	}

	private void UndoSelection() {
		// Only a one-entry list can stand for a rendered tilter. A one-entry opt-out list passes
		// here too, but unrendering returns early for its null card.
		if (activeActions.Count == 1) {
			UnrenderUncommittedJoustEntryAction((JoustEntryAction) activeActions[0]);
			activeActions.Clear();
			selectedCard = null;
		}
	}

	protected virtual void UpdateButtonText() {
		if (activeActions.Count == 0) {
			this.activeActions = Context.Engine.PossibleJoustingEntryActions(Context.Match, Context.Match.CurrentPlayer(), null, this.ParentAction);
			if (activeActions.Count > 0) {
				ShowTextButton("OptOut", true);
			} else {
				HideAllButtons();
			}
		} else {
			// Any other action type at this point throws.
			if (!(activeActions[0] is JoustEntryAction)) {
				throw new Exception("active action when choosing joust tilter was invalid");
			}
			IOrtusAction action = activeActions[0];
			ICard tilter = ((JoustEntryAction) action).joustEntryOriginPair.Card;
			// A null tilter card means this entry sends nobody, so it is offered as Opt Out. A
			// real card gets Confirm and Cancel instead.
			if (tilter == null) {
					ShowTextButton("OptOut", true);
			} else {
					ShowConfirmAndCancelButtons(true, true, "Confirm", "Cancel");
			}
		}
	}

	protected void ResetToInitialState() {
		UndoSelection();
		UpdateButtonText();
	}

	/// <summary>
	/// Tapping the anchor of one of the current player's fiefs that has a Lord selects that Lord.
	/// Any other card selects itself.
	/// </summary>
	protected ICard GetTappedCardModel(ICardBehavior cardBehavior) {
		ICard cardModel = cardBehavior.CardModel;
		foreach(IFief fief in Context.Match.CurrentPlayer().Fiefs) {
			if (fief.Anchor.Equals(cardModel) && fief.Lord != null) {
				cardModel = fief.Lord;
			}
		}
		return cardModel;
	}

	public override void DidTapCardBehavior(ICardBehavior cardBehavior) {
		ICard tappedCard = GetTappedCardModel(cardBehavior);
		if (tappedCard != null) {
			// Tapping the chosen tilter again undoes the choice.
			if (tappedCard.Equals(selectedCard)) {
				ResetToInitialState();
			} else {
				List<IOrtusAction> possible_actions = Context.Engine.PossibleJoustingEntryActions(Context.Match, Context.Match.CurrentPlayer(), tappedCard, this.ParentAction);
				// Cards with zero or several entry actions are ignored.
				if (possible_actions.Count == 1) {
					SelectCardWithActions(tappedCard, possible_actions);
				}
			}
		}
	}

	public override void DidTapSingleGUIButton() {
		if (activeActions.Count == 1) {
			HideAllButtons();
			// Marked before committing, so a later TearDown does not animate the card back.
			isCommittingAction = true;
			CommitAction(activeActions[0], null, ResetToInitialState);
		}
	}

	public override void DidTapConfirmButton() {
		if (activeActions.Count == 1) {
			if (!(activeActions[0] is JoustEntryAction)) {
				LogHelper.LogWarning("should only be trying to commit a joust entry action in this case! otherwise the matchcontroller commit action code is wrong");
			}
			HideAllButtons();
			isCommittingAction = true;
			CommitAction(activeActions[0], null, ResetToInitialState);
		}
	}

	public override void DidTapCancelButton() {
		this.ResetToInitialState();
	}

		/// <summary>
		/// Buttons stay hidden after this call. They come back only when the move animation ends,
		/// because RenderUncommittedJoustEntryAction passes UpdateButtonText as its completion
		/// callback.
		/// </summary>
		protected void SelectCardWithActions(ICard tappedCard, List<IOrtusAction> actions) {
		UndoSelection();
		HideAllButtons();

		selectedCard = tappedCard;
		// Only the first action is rendered; the caller passes a list of exactly one.
		RenderUncommittedJoustEntryAction((JoustEntryAction)actions[0]);
		activeActions = actions;
	}

		/// <summary>
		/// Reverses the render step. A card that came from the hand returns to the hand, and a card
		/// that came from a fief goes back as that fief's Lord; in both cases the card leaves the
		/// poker area and a woosh sound plays. A null tilter does nothing, and any other origin
		/// throws.
		/// </summary>
		public void UnrenderUncommittedJoustEntryAction(JoustEntryAction action) {
			if (!(action is JoustEntryAction)) {
				throw new Exception("tried to unrender action of inappropriate type (expected JoustEntryAction)");
			}
			IPlayerBehavior actorBehavior = (IPlayerBehavior) ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
			ICard tilterCard = action.joustEntryOriginPair.Card;
			OrtusLocation tilterOrigin = action.joustEntryOriginPair.Origin;

			if (tilterCard == null) {
				return;
			}

			List<AnimationAction> animation_actions = new List<AnimationAction>();
			// Every step starts at 0 with this same length, so all three run together.
			float max_animation_duration = 1.0f;

			if (tilterOrigin.Matches(GameLocation.Hand)) {
				animation_actions = new List<AnimationAction>() {
					new AnimationAction(0f, max_animation_duration, (float duration) => {
						actorBehavior.AddCardsToHand(new List<ICard>{tilterCard}, duration);
					}),
					new AnimationAction(0f, max_animation_duration, (float duration) => {
						actorBehavior.RemoveCardsFromPokerAreas(new List<ICard>{tilterCard}, duration);
					}),
					new AnimationAction(0f, max_animation_duration, (float duration) => {
						MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
					})
				};

			} else if (tilterOrigin.WrappedLocation is IFief) {
				IFief origin_fief = (IFief) tilterOrigin.WrappedLocation;
				animation_actions = new List<AnimationAction>() {
					new AnimationAction(0f, max_animation_duration, (float duration) => {
						actorBehavior.RemoveCardsFromPokerAreas(new List<ICard>{tilterCard}, duration);
					}),
					new AnimationAction(0f, max_animation_duration, (float duration) => {
						actorBehavior.AddLordCardToFief(origin_fief, tilterCard, duration);
					}),
					new AnimationAction(0f, max_animation_duration, (float duration) => {
						MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
					})
				};

			} else {
				throw new Exception("did not expect tilter card to come from here: " + tilterOrigin.WrappedLocation);
			}

			// Unlike the render path, this sequence has no completion callback.
			AnimationActionManagerBehavior.Instance.AddTimedActionSequence(max_animation_duration,
				animation_actions.ToArray()
			);
		}

		/// <summary>
		/// Moves the tilter into the poker area, taking it from the hand or from its fief's Lord
		/// slot. Any origin other than the hand is treated as a fief through a cast.
		/// </summary>
		public void RenderUncommittedJoustEntryAction(JoustEntryAction action) {
			if (!(action is JoustEntryAction)) {
				throw new Exception("tried to render action of inappropriate type (expected JoustEntryAction)");
			}
			IPlayerBehavior actorBehavior = (IPlayerBehavior) ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
			ICard tilterCard = action.joustEntryOriginPair.Card;
			if (tilterCard == null) {
				return;
			}
			float max_animation_duration = 1.0f;
			List<AnimationAction> animation_actions = new List<AnimationAction>();
			if (action.joustEntryOriginPair.Origin.Matches(GameLocation.Hand)) {
					animation_actions = new List<AnimationAction>() {
						new AnimationAction(0f, max_animation_duration, (float duration) => {
							actorBehavior.RemoveCardsFromHand(new List<ICard>{tilterCard}, duration);
						}),
						new AnimationAction(0f, max_animation_duration, (float duration) => {
							actorBehavior.AddCardToPokerArea(tilterCard, duration);
						}),
						new AnimationAction(0f, max_animation_duration, (float duration) => {
							MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
						})
					};
			} else {
				IFief fief = (IFief) action.joustEntryOriginPair.Origin.WrappedLocation;
					animation_actions = new List<AnimationAction>() {
						new AnimationAction(0f, max_animation_duration, (float duration) => {
							actorBehavior.RemoveLordCardFromFief(fief, tilterCard, duration);
						}),
						new AnimationAction(0f, max_animation_duration, (float duration) => {
							actorBehavior.AddCardToPokerArea(tilterCard, duration);
						}),
						new AnimationAction(0f, max_animation_duration, (float duration) => {
							MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
						})
					};
			};
			// UpdateButtonText runs when the sequence finishes, which brings back Confirm and
			// Cancel after a selection.
			AnimationActionManagerBehavior.Instance.AddTimedActionSequence(max_animation_duration, UpdateButtonText, animation_actions.ToArray());
		}
}
