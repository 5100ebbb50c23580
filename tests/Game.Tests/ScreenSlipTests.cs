using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Slips in the screen code, each through the screen or controller that has it. With no server
	/// running, every request fails with no mapping result.
	/// </summary>
	[Collection("Engine")]
	public class ScreenSlipTests
	{
		// The controllers given a match as MatchControllerBehavior.SetUpWithMatch gives it (and, offline,
		// configured); the rest of that set-up needs the match scene, which is not written.
		private sealed class OnlineController : OnlineMatchControllerBehavior
		{
			public void Hold(AuthoritativeMatch match) { AuthMatch = match; }
		}

		private sealed class OfflineController : OfflineMatchControllerBehavior
		{
			public void Configure(AuthoritativeMatch match) { AuthMatch = match; ConfigureMatch(); }
		}

		private static bool AlertShown()
		{
			return EngineLoop.RunUntil(() => { Thread.Sleep(5); return AlertRootBehavior.Instance.IsShowingAlert; }, 400);
		}

		private static T Panel<T>(string prefab) where T : PanelControllerBehavior
		{
			return (T)NGUIToolsExtras.AddChild(new GameObject("MainMenuRoot"), prefab).GetComponent<PanelControllerBehavior>();
		}

		/// <summary>
		/// Each new interaction state refreshes the game state first; that must leave the online
		/// controller's one-time initial sync state to the first state that asks for it. (Mid-battle,
		/// the centre braid of the unwritten match scene is left alone.)
		/// </summary>
		[Fact]
		public void RefreshingTheGameStateLeavesTheOnlineInitialSyncUnused()
		{
			using (new WebSession(serverRunning: false)) {
				var battle = (Match)MatchPlayer.PlayUntil<AttackAction>(a => a.Match.CurrentTurn().CurrentTurnState != TurnState.Idle).Match;
				var controller = new GameObject("OnlineMatchController").AddComponent<OnlineController>();
				controller.Hold(new AuthoritativeMatch { Match = battle });

				controller.UpdateGameState();

				Assert.IsType<WaitingForInitialSyncUserInteractionState>(controller.GetAnotherPlayerCanActUserInteractionState());
				Assert.IsType<WaitingForServerUserInteractionState>(controller.GetAnotherPlayerCanActUserInteractionState());
			}
		}

		[Fact]
		public void AnOfflineMatchPlaysAnUnselectedComputerDifficultyAtMedium()
		{
			using (new WebSession(serverRunning: false)) {
				var match = new AuthoritativeMatch();
				match.InitializeOfflineMatch();
				match.AddCPUPlayerMatchEntry(AIDifficultyMode.Unselected);
				match.Start();

				new GameObject("OfflineMatchController").AddComponent<OfflineController>().Configure(match);

				Assert.Equal(AIDifficultyMode.Medium, match.PlayerMatchEntries[1].AIDifficulty);
			}
		}

		[Fact]
		public void ATutorialRefusesANullActionBeforeReadingIt()
		{
			using (new WebSession(serverRunning: false)) {
				var tutorial = new GameObject("TutorialMatchController").AddComponent<TutorialMatchControllerBehavior>();
				Exception refused = Assert.Throws<Exception>(() => tutorial.CommitAction(null, null, null, false));
				Assert.Equal("should not commit null action", refused.Message);
			}
		}

		/// <summary>
		/// The platform's client is not running: its manager reports no initialisation, and nothing
		/// of the platform is switched on.
		/// </summary>
		[Fact]
		public void ThePlatformStaysOffWhenItsManagerDidNotInitialise()
		{
			using (new WebSession(serverRunning: false)) {
				EngineLoop.RunFrames(1);
				Assert.False(OrtusSteamManager.Instance.IsSteamInitialized);
				Assert.False(OrtusSteamManager.Instance.ShouldShowSteamLinkOnLogin);
			}
		}

		/// <summary>
		/// Labels of the terms and privacy texts are shown only while scrolled into the panel's window.
		/// </summary>
		[Fact]
		public void TheAgeCheckShowsThePrivacyHeaderOnlyWhileScrolledIntoView()
		{
			using (new WebSession(serverRunning: false)) {
				var ageCheck = Panel<AgeCheckMenuBehavior>("MainMenuPrefabs/AgeCheckMenuPanel");
				EngineLoop.RunFrames(1);
				UILabel header = ageCheck.termsTable.gameObject.GetComponentsInChildren<UILabel>(true).Single(x => x.text == TermsStringValues.JalvelorPolicysHeader);
				Transform scroll = ageCheck.termsPanel.transform;

				scroll.localPosition = new Vector3(0f, -header.transform.localPosition.y, 0f);
				EngineLoop.RunFrames(1);
				Assert.True(header.gameObject.activeSelf);

				scroll.localPosition = new Vector3(0f, 1000f - header.transform.localPosition.y, 0f);
				EngineLoop.RunFrames(1);
				Assert.False(header.gameObject.activeSelf);
			}
		}

		[Fact]
		public void ALogInThatReachesNoServerIsAlerted()
		{
			using (new WebSession(serverRunning: false)) {
				var logIn = Panel<LogInMenuBehavior>("MainMenuPrefabs/LogInMenuPanel");
				EngineLoop.RunFrames(1);
				logIn.usernameInput.value = "ann";
				logIn.passwordInput.value = "secret";
				logIn.DidTapLogInButton();
				Assert.True(AlertShown());
			}
		}

		[Fact]
		public void AMatchMessageThatReachesNoServerIsAlertedAndKept()
		{
			using (new WebSession(serverRunning: false)) {
				CymeMexSettings.Instance.LogIn("token", new User { Username = "ann", ServiceIdentifier = Guid.NewGuid().ToString() });
				var board = Panel<GameChatMenuBehavior>("MainMenuPrefabs/GameChatMenuPanel");
				board.MatchServiceIdentifier = Guid.NewGuid().ToString();
				board.PlayerMatchEntries = new List<PlayerMatchEntry>();
				EngineLoop.RunFrames(1);
				board.chatTable.chatInput.value = "well played";
				board.chatTable.DidPressSendButton();
				Assert.True(AlertShown());
				Assert.Equal("well played", board.chatTable.chatInput.value);
			}
		}
	}
}
