using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;
using CymeMex.Models;
using CymeMex.Models.v1;
using CymeMex.Models.DTO.v1;

public class TutorialMatchControllerBehavior : OfflineMatchControllerBehavior
{
	
	public TutorialMatchControllerBehavior()
	{
	}
	
	/// <summary>
	/// Queue of scripted steps for the tutorial. The head factory builds the next mandatory action
	/// from the current match each time it is asked, and FinishSuccessfulTutorialAction removes one
	/// entry per completed commit.
	/// </summary>
	private List<Func<IMatch, IOrtusAction>> realTimeActions;
	/// <summary>
	/// Counts committed actions whose actor is the player with camera perspective. SetUp resets it,
	/// and DidTapReturnToMainMenuButton reports it when the player quits.
	/// </summary>
	private int userActionNumber;
	/// <summary>
	/// Set only in SaveTutorialProgress, when advancing the saved level makes DidPlayerBeatTutorial
	/// true.
	/// </summary>
	private bool firstTutorialFinish;
	
	/// <summary>
	/// Copies the list so that removing steps never changes the caller's list. Call this before
	/// GetNextMandatoryAction or CommitAction, because both read realTimeActions.
	/// </summary>
	public void SetUp(List<Func<IMatch, IOrtusAction>> actions) {
		this.realTimeActions = new List<Func<IMatch, IOrtusAction>>(actions);
		InGameHelpButtonBehavior.Instance.HideButton();
		userActionNumber = 0;
	}
	
	public override bool GetFollowCameraEnabled() {
		return true;
	}
	
	public override void SetFollowCameraEnabled(bool enabled) {
		
	}
	
	/// <summary>
	/// Runs the head factory again on every call, so each call builds a fresh action from the
	/// current match. An empty queue returns null, which marks the end of the script.
	/// </summary>
	public override IOrtusAction GetNextMandatoryAction() {
		if (this.realTimeActions.Count == 0) {
			return null;
		}
		return this.realTimeActions[0](AuthMatch.Match);
	}
	
	protected override void SetupCamera() {
		CameraBehavior.Instance.MatchModel = AuthMatch.Match;
		CameraBehavior.Instance.AdjustCamera(MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective(), CameraZoomMode.PlayerFiefs, 0f);
		CameraBehavior.Instance.SetGesturesAllowed(false);
	}
	
	/// <summary>
	/// With the script exhausted, progress is saved first and the game-over state is entered only
	/// in the save callback. Otherwise the checks run in a fixed priority order: database IO, then
	/// the three tutorial-only action types, then control by another player, then the current turn
	/// state.
	/// </summary>
	public override void UpdateUserInteractionState() {
		if (GetNextMandatoryAction() == null) {
			StartCoroutine(SaveTutorialProgress(() => {
				shouldPopMenuWithBackgroundTap = false;
				UserInteractionBehaviour.Instance.CurrentState = new GameOverUserInteractionState(UserInteractionBehaviour.Instance);
				UpdateCameraMode();
				OrtusAnalytics.TutorialFinish(GetTutorialLevel());
			}));
		} else {
			UserInteractionBehaviour uis = UserInteractionBehaviour.Instance;
			TurnState state = AuthMatch.Match.CurrentTurn().CurrentTurnState;
			IUserInteractionState replacementState = null;
			// Checked first so that no other interaction state is installed while database IO is
			// still pending.
			if (CymeMex.Client.Database.Managers.DatabaseManagerBehavior.Instance.WaitingOnDatabaseIO()) {
				replacementState = new WaitingForDatabaseUserInteractionState(uis);
			} else if (GetNextMandatoryAction() is TutorialInterstitialAction) {
				replacementState = new TutorialInterstitialUserInteractionState(uis);
			} else if (GetNextMandatoryAction() is TutorialSequentialAction) {
				replacementState = new TutorialSequentialUserInteractionState(uis);
			} else if (GetNextMandatoryAction() is TutorialInformationalAction) {
				replacementState = new TutorialInformationalUserInteractionState(uis);
			} else if (GetCanAnotherPlayerControlUserInteraction()) {
				replacementState = GetAnotherPlayerCanActUserInteractionState();
			} else if (state == TurnState.Idle) {
				replacementState = new TutorialIdleUserInteractionState(uis);
			} else if (state == TurnState.BattleWaitingForAttackForceSelection) {
				// In this state the turn's main action is cast to an attack action. For a viking
				// attack, the force selection is handed to the other-player state instead of the
				// player.
				if (((CymeMex.Models.v1.IAttackAction)AuthMatch.Match.CurrentTurn().MainAction).IsVikingAttack) {
					replacementState = GetAnotherPlayerCanActUserInteractionState();
				} else {
					replacementState = new TutorialAttackForceSelectionUserInteractionState(uis);
				}
			} else if (state == TurnState.BattleWaitingForDefenseForceSelection) {
				// Defense force selection reuses the attack force selection state.
				replacementState = new TutorialAttackForceSelectionUserInteractionState(uis);
			} else if (state == TurnState.BattleWaitingForChurchDecides) {
				replacementState = new TutorialAttackChurchDecidesUserInteractionState(uis);
			} else if (state == TurnState.BattleWaitingForAttackerRansom
	                || state == TurnState.BattleWaitingForDefenderRansom)
			{
				replacementState = new TutorialAttackRansomUserInteractionState(uis);
			} else if (state == TurnState.BattleAttackDamageResolution
	                || state == TurnState.BattleDefenseDamageResolution)
			{
				replacementState = new TutorialAttackDamageAssignmentUserInteractionState(uis, null);
			} else if (state == TurnState.BattleWaitingForSpoilsPlacement) {
				replacementState = new TutorialAttackSpoilsPlacementUserInteractionState(uis);
			} else if (state == TurnState.JoustSelectAnte) {
				replacementState = new TutorialJoustingChooseAnteUserInteractionState(uis);
			} else if (state == TurnState.JoustSelectTilter) {
				replacementState = new TutorialJoustingChooseTilterUserInteractionState(uis);
			} else if (state == TurnState.JoustPlaceSpoils) {
				replacementState = new TutorialJoustingResolutionUserInteractionState(uis);
			} else if (state == TurnState.PoliticsWaitingForCounter || state == TurnState.PoliticsWaitingForVassal) {
				replacementState = new TutorialPoliticsUserInteractionState(uis);
			} else if (state == TurnState.PoliticsWaitingForSpoilsSelection) {
				replacementState = new TutorialPoliticsIntrigueFiefSpoilsSelectionUserInteractionState(uis);
			} else if (state == TurnState.PoliticsWaitingForSpoilsPlacement) {
                replacementState = new TutorialPoliticsIntrigueFiefSpoilsPlacementUserInteractionState(uis);
            } else if (state == TurnState.VikingPlayerControl) {
                // The player-selection state receives the next mandatory action as its only
                // allowed choice.
                replacementState = new TutorialAttackPlayerSelectionUserInteractionState(uis, new List<IOrtusAction>{GetNextMandatoryAction()});
            } else {
				// Unlisted states fall back to the base logic. replacementState stays null, so
				// this method neither sets a state nor updates the camera for them.
				base.UpdateUserInteractionState();
			}
			if (replacementState != null) {
				uis.CurrentState = replacementState;
				UpdateCameraMode();
			}
		}
	}
	
	protected override bool ShouldDisableForfeitButton() {
		return true;
	}
	
	/// <summary>
	/// Below tutorial level 3 no panel is shown. From level 3 on, the panel appears only for cards
	/// the tutorial UI currently has in focus.
	/// </summary>
	public override void ShowInformationalUIS(ICard card, bool isTower) {
		TutorialMatch tutMatch = AuthMatch.Match as TutorialMatch;
		if (tutMatch.TutorialLevel >= 3) {
            if (SafeLinq.Any(TutorialUIBehavior.Instance.GetFocusCards(), x => x.Equals(card)))
			{
				// Blue is the fallback colour when the card's deck is not a finite deck. A tower
				// uses CardType.Tower instead of the card's own type.
				PlayerColor color = PlayerColor.Blue;
				if (card.Deck is IFiniteDeck) {
					IFiniteDeck deck = (IFiniteDeck)card.Deck;
					color = deck.DeckColor;
				}
				InformationalPanelBehavior.Instance.SetUp(isTower ? CardType.Tower : card.Type, color);
				InformationalPanelBehavior.Instance.FadeIn();
			}
		}
	}
	
	public override void HideInformationalUIS() {
		// While an informational tutorial step is active, its own panel is hidden instead of the
		// shared informational panel.
		if (UserInteractionBehaviour.Instance.CurrentState is TutorialInformationalUserInteractionState) {
			(UserInteractionBehaviour.Instance.CurrentState as TutorialInformationalUserInteractionState).HideTutorialPanel();
		} else {
			InformationalPanelBehavior.Instance.FadeOut();
		}
	}
	
	public override void DidLongPressDeckBehavior(IDeckBehavior deckBehavior) {
		
	}
	
	public override void DidTapReturnToMainMenuButton(bool fromGameOver) {
        // The look-around gesture is cleaned up before the scene load begins.
        GestureBehavior.Instance.CleanUpLookAroundMobileGesture();
		LoadingScreenManager.Instance.LoadMainMenuScene(MainMenuState.CampaignMap, LoadingTipStringValues.TutorialQuitTip);
		OrtusAnalytics.TutorialQuit(GetTutorialLevel(), userActionNumber);
	}
	
	public void ReturnToMainMenuAfterGameOver() {
        GestureBehavior.Instance.CleanUpLookAroundMobileGesture();
        int tutorialLevel = (AuthMatch.Match as TutorialMatch).TutorialLevel;
        // The loading tip is chosen by the level just played.
        string tip = LoadingTipStringValues.StringForTutorial(tutorialLevel, false);
		// Only the last level leads away from the campaign map, to the title menu (the menu has no
		// state of its own for the account screen).
		if (tutorialLevel != CymeMex.Models.v1.ModelConstants.NUM_TUTORIAL_LEVELS - 1) {
			LoadingScreenManager.Instance.LoadMainMenuScene(MainMenuState.CampaignMap, tip);
		} else {
			LoadingScreenManager.Instance.LoadMainMenuScene(MainMenuState.Default, tip);
		}
	}
	
	/// <summary>
	/// Tutorial-only actions, meaning interstitial, sequential and informational, never reach the
	/// match model and only advance the script. Every other action is committed to the match and
	/// checked for player elimination. The script advances once rendering has finished, or at once
	/// if the action was already rendered. A null action throws.
	/// </summary>
	public override void CommitAction(IOrtusAction action, Action successCallback, Action failureCallback, bool actionAlreadyRendered) {
		LogHelper.Log("commit tutorial action " + action);
		if (action == null) {
			throw new Exception("should not commit null action");
		}
		// Only actions by the player with perspective count, so AI moves do not inflate the number
		// reported on quit.
		if (action.Actor == CameraBehavior.Instance.PlayerWithPerspective) {
			userActionNumber++;
		}
		TutorialUIBehavior.Instance.FadeOut();
		if (action is TutorialInterstitialAction || action is TutorialSequentialAction || action is TutorialInformationalAction) {
			FinishSuccessfulTutorialAction(action, successCallback);
		} else {
            AuthMatch.Match.CommitAction(action);
			UpdateMatchStatusForPotentialPlayerEliminationWithCommittedAction(action);
			if (actionAlreadyRendered) {
				FinishSuccessfulTutorialAction(action, successCallback);
			} else {
				ActionRenderer.Instance.RenderAction(action, () => FinishSuccessfulTutorialAction(action, successCallback));
			}
		}
	}
	
	public override bool GetCanAnotherPlayerControlUserInteraction() {
		// Reads the next mandatory action through the shared controller instance.
		IOrtusAction action = MatchControllerBehavior.Instance.GetNextMandatoryAction();
		if (action != null) {
			// While a mandatory action exists, a spoils discard is always handed over; any other
			// action depends on whether the AI can currently act.
			if (action is SpoilsDiscardCardsAction) {
				return true;
			}
			return GetCanAICurrentlyAct();
		}
		return base.GetCanAnotherPlayerControlUserInteraction();
	}
	
	private void FinishSuccessfulTutorialAction(IOrtusAction action, Action successCallback) {
		// The guard keeps commits made after the script runs out from throwing.
		if (this.realTimeActions.Count > 0) {
			this.realTimeActions.RemoveAt(0);
		}
		// The shared commit bookkeeping runs before the caller's success callback.
		FinishCommittingAction();
		if (successCallback != null) {
			successCallback();
		}
	}
	
	public int GetTutorialLevel() {
		return (AuthMatch.Match as TutorialMatch).TutorialLevel;
	}
	
	/// <summary>
	/// Coroutine. The saved level advances only when the level just finished equals the stored
	/// current level. For example, a stored level of 2 with level 2 finished becomes 3, while
	/// replaying level 1 changes nothing. When logged in, the new level is sent to the server, and
	/// the coroutine yields one frame at a time until the request finishes. The callback runs in
	/// every case, saved or not.
	/// </summary>
	private IEnumerator SaveTutorialProgress(Action callback) {
		int currentLevel = (AuthMatch.Match as TutorialMatch).TutorialLevel;
		if (CymeMexSettings.Instance.TutorialCurrentLevel == currentLevel) {
			CymeMexSettings.Instance.TutorialCurrentLevel = currentLevel + 1;
			CymeMexSettings.Instance.TutorialShouldShowProgress = true;
			if (CymeMexSettings.Instance.DidPlayerBeatTutorial()) {
				firstTutorialFinish = true;
			}
			if (CymeMexSettings.Instance.IsLoggedIn) {
				// The background panel and progress HUD stay up for the whole upload. The HUD is
				// hidden once the request has finished.
				MainMenuRootBehavior.Instance.ShowBackgroundPanel();
				OrtusProgressHUD.Instance.ShowProgressHUD("Saving Progress");
				var request = CymeMex.Webservice.HTTPRequestBuilder.SetTutorialLevel(new TutorialProgress {
					Progress = CymeMexSettings.Instance.TutorialCurrentLevel
				}, CymeMexSettings.Instance.AuthToken, null, null);
				CymeMex.Webservice.InternetCheckerBehavior.Instance.QueueRequest(request);
				while (!request.HasFinished) {
					yield return null;
				}
				OrtusProgressHUD.Instance.HideProgressHUD();
			}
		}
		callback();
	}
}
