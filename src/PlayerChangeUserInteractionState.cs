/*
 * Hands the turn over between players. SetUp disables input, lowers all hands and turns the camera
 * to the next player's fiefs. When that timed sequence ends, ShowInterstitial either advances
 * straight away for a Viking player or shows a turn alert whose dismissal advances. AdvancePlayer
 * raises the next player's hand, then FinishPlayerChange sets the perspective player and calls the
 * callback.
 */
using System;
using UnityEngine;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class PlayerChangeUserInteractionState : BaseUserInteractionState {

	private IPlayer nextPlayer;
	private Action onFinishCallback;

	public PlayerChangeUserInteractionState(UserInteractionBehaviour context, Action onFinishCallback) : base(context) {
		this.onFinishCallback = onFinishCallback;
		// Read at construction, so the next player is whoever is current when the state is built.
		nextPlayer = Context.Match.CurrentPlayer();
	}

	public override void SetUp() {
		Enabled = false;
		MatchControllerBehavior.Instance.IsLocalTurn = false;

		// The hands start lowering at 0 and the camera move starts at 0.25. ShowInterstitial runs
		// when the sequence completes.
		AnimationActionManagerBehavior.Instance.AddTimedActionSequence(2.0f, () => { ShowInterstitial(); },
			new AnimationAction(0f, 0.25f, (float duration) => { GameBehavior.Instance.PutDownAllPlayerHands(duration); }),
			new AnimationAction(0.25f, 0.75f, (float duration) =>
				{ CameraBehavior.Instance.AdjustCamera(nextPlayer, CameraZoomMode.PlayerFiefs, duration); })
		);
	}

	public override void TearDown() {
		CameraBehavior.Instance.SetGesturesAllowed(true);
	}

	private void ShowInterstitial() {
		// Input is enabled again before the alert appears, so it can be dismissed.
		Enabled = true;
		if (nextPlayer.IsVikingPlayer) {
			this.AdvancePlayer();
		} else {
			AlertMenuEvents alert_events = new AlertMenuEvents();
			alert_events.WillDismissWithIndex += (AlertMenuBehavior behavior, int index) => {
				AdvancePlayer();
			};
			AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", string.Format("{0}'s Turn", nextPlayer.Name), "CONTINUE", alert_events);
		}
	}

	private void FinishPlayerChange() {
		Context.PlayerWithPerspective = this.nextPlayer;
		if (onFinishCallback != null) {
			onFinishCallback();
		}
	}

	private void AdvancePlayer() {
		if (nextPlayer.IsVikingPlayer) {
			FinishPlayerChange();
		} else {
			IPlayerBehavior nextBehavior = (IPlayerBehavior) ModelBehaviorMapper.Instance.GetBehaviorForModel(nextPlayer);
			AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0.5f, () => { this.FinishPlayerChange(); },
				new AnimationAction(0f, 1f, (float duration) => {
					nextBehavior.SetPlayerHandMode(PlayerHandMode.HandUp, duration);
				})
			);
		}
	}
}
