/*
 * Forfeits a match either through the web service or locally. An online match sends a forfeit
 * request while a progress HUD is shown, then reports the outcome to an optional callback. An
 * offline match commits a forfeit action when it is the perspective player's idle turn. Otherwise
 * it deletes the match and shows the resign menu directly.
 */
using System;
using LitJson;
using UnityEngine;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Webservice;

public class ForfeitHelper {
	public static void ForfeitMatch(AuthoritativeMatch authMatch, bool showAlerts, Action<RequestOutcomeType> resultCallback = null) {
		if (authMatch.IsGameOnline ()) {
			IdentifiableMatch idMatch = new IdentifiableMatch();
			idMatch.ServiceIdentifier = authMatch.ServiceIdentifier;
			
			// The same delegate is passed for both success and failure, so the HUD is hidden and
			// the outcome reported however the request ends; alerts are shown only when showAlerts
			// is true.
			Action<ORHTTPRequest<JsonData>> successHTTPAction = delegate(ORHTTPRequest<JsonData> requestInCallback) {
				OrtusProgressHUD.Instance.HideProgressHUD();

				RequestOutcomeType outcome;
				if (showAlerts) {
					requestInCallback.TryHandleFailureWithAlerts(out outcome);
				} else {
					requestInCallback.TryHandleFailureSilently(out outcome);
				}
				
				if (resultCallback != null) {
					resultCallback(outcome);
				}
			};
			
			OrtusProgressHUD.Instance.ShowProgressHUD("Forfeiting game");
			ORHTTPRequest<JsonData> request = HTTPRequestBuilder.ForfeitMatch (idMatch, CymeMexSettings.Instance.AuthToken,
			                                                                   successHTTPAction, successHTTPAction);
			InternetCheckerBehavior.Instance.QueueRequest(request);
		} else
		{
			IPlayer playerToForfeit = MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective();
			// The local forfeit goes through the normal action pipeline only on the perspective
			// player's own turn with nothing in progress.
			if (authMatch.Match.CurrentTurn().CurrentTurnState == TurnState.Idle &&
				authMatch.Match.CurrentPlayer().Equals(playerToForfeit))
			{
				playerToForfeit.HasForfeitedThisTurn = true;
				PlayerForfeitAction action = new PlayerForfeitAction(authMatch.Match, playerToForfeit);
				MatchControllerBehavior.Instance.CommitAction(action);
				
				MainMenuRootBehavior.Instance.HideBackgroundPanel();
				MainMenuRootBehavior.Instance.PopPanelController();
			}
			else
			{
				ShowNotInTurnForfeitScreen();
			}
		}
	}

	public static void ShowNotInTurnForfeitScreen() {
		// The match is deleted first, then the in-game buttons and any mulligan selection are
		// hidden.
		MatchControllerBehavior.Instance.DeleteMatch();
		InGameHelpButtonBehavior.Instance.HideButton();
		InGameMenuButtonBehavior.Instance.HideButton();
		if (MulliganUIBehavior.Instance.IsShowing) {
			MulliganUIBehavior.Instance.HideSelectionUI();
		}

		IPlayer playerToForfeit = MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective();
		// The mulligan cards are copied into a separate list before RemoveMulliganCards, so the
		// cards handed to the discard pile do not depend on the holder's collection.
		System.Collections.Generic.List<ICard> targetPileCards = new System.Collections.Generic.List<ICard>();
		targetPileCards.AddRange(CameraBehavior.Instance.mulliganCardHolder.AllCards);
		
		if (targetPileCards.Count > 0) {
			CameraBehavior.Instance.RemoveMulliganCards(0);
			(ModelBehaviorMapper.Instance.GetBehaviorForModel(playerToForfeit) as PlayerBehavior).DiscardPileBehavior.
				AddCards(targetPileCards, 0.5f, true);
		}

		if (MatchControllerBehavior.Instance.HasPlayerWithPerspectiveMulliganed()) {
			CameraBehavior.Instance.AdjustCameraFocus(playerToForfeit, CameraZoomMode.PlayerUpright, 1f);
		}
		
		MainMenuRootBehavior mainMenu = MainMenuRootBehavior.Instance;
		mainMenu.HideBackgroundPanel();
		
		GameObject resignPanelObject = mainMenu.AttachedObject.AddChild("MainMenuPrefabs/ResignMenuPanel");
		// The resign panel is created inactive and configured before ReplacePanelControllers puts
		// it in place, with continue-watching turned off.
		resignPanelObject.SetActive(false);
		
		GameOverMenuBehavior menu = resignPanelObject.GetComponent<GameOverMenuBehavior>();
		menu.Delegate = MatchControllerBehavior.Instance;
		menu.SetPlayerColor(playerToForfeit.DeckColor);
		menu.continueWatchingDisabled = true;
		
		mainMenu.ReplacePanelControllers(new System.Collections.Generic.List<PanelControllerBehavior>(){menu});
		
		MatchControllerBehavior.Instance.StopUpdatingUISAfterForfeit();
		DarkTonic.MasterAudio.MasterAudio.PlaySound ("youForfeit");
	}
}
