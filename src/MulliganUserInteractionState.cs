/*
 * Runs the opening mulligan choice for the perspective player. SetUp shows the selection UI,
 * blocks camera gestures, and moves the hand cards from the hand display into the camera's
 * mulligan view. Confirm or Cancel builds a MulliganAction with true or false and commits it. If
 * one of our own actions is still being committed, the new action is parked in mulliganToCommit
 * instead, and Reset commits it later. While an action is parked, further button taps are ignored.
 */
using UnityEngine;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class MulliganUserInteractionState : PollingUserInteractionState {

	private MulliganAction mulliganToCommit {get; set;}
	/// <summary>
	/// True while an action whose actor is the perspective player is being committed. It decides
	/// whether a new mulligan is committed now or has to wait.
	/// </summary>
	private bool isCommittingOurOwnAction {get; set;}

	public MulliganUserInteractionState(UserInteractionBehaviour context, ServerPollerBehavior pollingBehavior) : base(context, pollingBehavior) {}

	public override void SetUp() {
		base.SetUp();
		CameraBehavior.Instance.SetGesturesAllowed(false);

		MulliganUIBehavior.Instance.ShowSelectionUI(Context.PlayerWithPerspective.Hand.ToList<ICard>());

		PlayerBehavior player_behavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.PlayerWithPerspective) as PlayerBehavior;
		// With an empty hand display, no cards are moved.
		if (player_behavior.HandBehavior.AllCards.Count != 0) {
			foreach (ICard cardModel in player_behavior.HandBehavior.AllCards) {
				CameraBehavior.Instance.AddMulliganCard(cardModel, 0.0f);
			}
			player_behavior.HandBehavior.RemoveCards(player_behavior.HandBehavior.AllCards.ToList<ICard>(), 0.0f);
		}
	}

	/// <summary>
	/// With nothing parked, clears the in-flight flag and reruns the base SetUp. Otherwise the
	/// parked mulligan is taken and the slot emptied before committing, and the action counts as
	/// ours when its actor is the perspective player.
	/// </summary>
	public void Reset() {
		if (mulliganToCommit == null) {
			isCommittingOurOwnAction = false;
			base.SetUp();
		} else {
			MulliganAction heldMulligan = mulliganToCommit;
			mulliganToCommit = null;
			isCommittingOurOwnAction = heldMulligan.Actor.Equals(Context.PlayerWithPerspective);
			MatchControllerBehavior.Instance.CommitAction(heldMulligan);
		}
	}

	public override void TryToCommitAction(IOrtusAction action) {
		// Only mulligan, forfeit and end-turn-without-draw actions are committed; anything else is
		// dropped silently.
		if (action is MulliganAction || action is ForfeitDeclarationAction || action is EndTurnNoDrawAction) {
			isCommittingOurOwnAction = action.Actor.Equals(Context.PlayerWithPerspective);
			MatchControllerBehavior.Instance.CommitAction(action);
		}
	}

	public override void TearDown() {
		base.TearDown();

		// The selection UI is hidden at teardown only once the perspective player has mulliganed.
		if (MatchControllerBehavior.Instance.HasPlayerWithPerspectiveMulliganed()) {
			MulliganUIBehavior.Instance.HideSelectionUI();
		}

		CameraBehavior.Instance.SetGesturesAllowed(true);
	}

	public override void DidTapCancelButton() {
		// A parked mulligan means a choice was already made, so repeated taps are ignored.
		if (mulliganToCommit != null) {
			return;
		}
		DarkTonic.MasterAudio.MasterAudio.PlaySound("confirmation");
		MulliganUIBehavior.Instance.HideSelectionUI();

		MulliganAction action = new MulliganAction(Context.Match, MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective(), false);
		if (!isCommittingOurOwnAction) {
			isCommittingOurOwnAction = true;
			MatchControllerBehavior.Instance.CommitAction(action);
		} else {
			// The earlier commit is still running, so this choice waits for Reset.
			mulliganToCommit = action;
		}

	}

	public override void DidTapConfirmButton() {
		if (mulliganToCommit != null) {
			return;
		}
		DarkTonic.MasterAudio.MasterAudio.PlaySound("confirmation");
		MulliganUIBehavior.Instance.HideSelectionUI();

		MulliganAction action = new MulliganAction(Context.Match, MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective(), true);
		if (!isCommittingOurOwnAction) {
			isCommittingOurOwnAction = true;
			MatchControllerBehavior.Instance.CommitAction(action);
		} else {
			mulliganToCommit = action;
		}
	}

	public override void DidTapVikingsBagBehavior(VikingBagBehavior behavior) {}
	public override void DidTapDeckBehavior(IDeckBehavior deckBehavior) {}
}
