using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using UnityEngine;
using Xunit;
using Random = System.Random;

namespace Game.Tests
{
	/// <summary>
	/// The jobs behind the menus, on a fresh data folder, with the menu scene's root and alert root
	/// (placeholders found by their tags) and panels driven by their buttons' methods.
	/// </summary>
	public class ScreenJobTests : DatabaseTestBase
	{
		public ScreenJobTests()
		{
			// DeckIOHelpers reads the data folder once per process (the game has only one); point it
			// at this test's folder.
			typeof(DeckIOHelpers).GetField("FilePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Application.persistentDataPath + "/");
			DatabaseManagerBehavior.Instance.UpdateDatabaseIfNecessary();
			GameObject.FindGameObjectWithTag("AlertRootBehavior").GetComponent<AlertRootBehavior>();
			GameObject.FindGameObjectWithTag("MainMenuRootBehavior").GetComponent<MainMenuRootBehavior>();
			EngineLoop.RunFrames(1);
		}

		private static MainMenuRootBehavior Root
		{
			get { return MainMenuRootBehavior.Instance; }
		}

		/// <summary>
		/// Pushes the panel made from the prefab, as PanelControllerBehavior.PushPanel does, and lets
		/// the slide finish.
		/// </summary>
		private static T Push<T>(string prefab, Action<T> setUp = null) where T : PanelControllerBehavior
		{
			T panel = Root.AttachedObject.AddChild(prefab).GetComponent<T>();
			setUp?.Invoke(panel);
			Root.PushPanelController(panel, PanelControllerTransitionType.Left);
			EngineLoop.RunFrames(60);
			return panel;
		}

		/// <summary>
		/// Lets the alert finish appearing, taps its button (0 the first, 1 the second) and lets it
		/// close.
		/// </summary>
		private static void TapAlertButton(int index)
		{
			EngineLoop.RunFrames(60);
			Assert.True(AlertRootBehavior.Instance.IsShowingAlert);
			AlertMenuBehavior alert = UnityEngine.Object.FindObjectOfType<AlertMenuBehavior>();
			if (index == 0) {
				alert.DidTapElement1Button();
			} else {
				alert.DidTapElement2Button();
			}
			EngineLoop.RunFrames(60);
			Assert.False(AlertRootBehavior.Instance.IsShowingAlert);
		}

		private sealed class SignUp : IAuthenticationFlowDelgate
		{
			public int Cancelled;
			public void OnLoginCompletion(PanelControllerBehavior panel) { }
			public void OnCreateAccountCompletion(PanelControllerBehavior panel) { }
			public void OnAuthenticationCancellation(PanelControllerBehavior panel) { Cancelled++; }
		}

		private static IFiniteDeck BuiltDeck(string name)
		{
			IFiniteDeck deck = MatchPlayer.MixedDeck();
			deck.Name = name;
			return deck;
		}

		[Fact]
		public void BuiltDecksAreSavedAsCsvFilesListedLoadedRenamedOnRepeatAndDeleted()
		{
			IFiniteDeck deck = BuiltDeck("Castles");
			// the builder's save: remembered as the last deck, written to the data folder
			deck.SaveDeck();
			Assert.True(File.Exists(Path.Combine(dataDir, "Castles.csv")));
			Assert.StartsWith("Castles,False,Castle,Castle,Castle,Land,", File.ReadAllText(Path.Combine(dataDir, "Castles.csv")));
			IFiniteDeck loaded = CymeMexSettings.Instance.LastSelectedDeck;
			Assert.True(deck.AreDecksDeeplyEqual(loaded));
			Assert.Equal(deck.Cards.Select(c => c.Type), loaded.Cards.Select(c => c.Type));

			Assert.Equal("Castles 2", DeckIOHelpers.NextAvailableDeckName("Castles"));
			DeckIOHelpers.SaveDeck(BuiltDeck(DeckIOHelpers.NextAvailableDeckName("Castles")));
			Assert.Equal("Castles 3", DeckIOHelpers.NextAvailableDeckName("Castles"));
			Assert.Equal(new[] { "Castles", "Castles 2" }, DeckIOHelpers.GetAllSavedDecks().Select(d => d.Name).OrderBy(n => n));

			DeckIOHelpers.DeleteDeckWithName("Castles");
			Assert.False(DeckIOHelpers.DeckExists("Castles"));
			Assert.Equal("Castles", DeckIOHelpers.NextAvailableDeckName("Castles"));
			Assert.Null(CymeMexSettings.Instance.LastSelectedDeck);
			Assert.Equal(new[] { "Castles 2" }, DeckIOHelpers.SavedDeckNames());
		}

		[Fact]
		public void TheOfflineLobbyAddsAndRemovesComputerPlayersSetsColoursDifficultyAndOptionsAndStartsTheMatch()
		{
			CymeMexSettings.Instance.PreferredAIDifficulty = AIDifficultyMode.Low;
			Push<ChooseOpponentMenuBehavior>("MainMenuPrefabs/ChooseOpponentsMenuPanel").DidTapPlayOfflineButton();
			EngineLoop.RunFrames(60);
			GameLobbyMenuBehavior lobby = Assert.IsType<GameLobbyMenuBehavior>(Root.TopPanelController);
			OfflineGameLobbyController controller = Assert.IsType<OfflineGameLobbyController>(lobby.Delegate);
			AuthoritativeMatch authMatch = controller.AuthMatch;
			Func<int, GameLobbyRowWidgetBehavior> row = i => lobby.rowWidgetGrid.GetChild(i).GetComponent<GameLobbyRowWidgetBehavior>();
			PlayerMatchEntry host = Assert.Single(authMatch.PlayerMatchEntries);
			Assert.Equal(PlayerColor.Blue, host.PlayerColor);
			Assert.True(row(1).addAiButton.gameObject.activeSelf);

			// three computer players at the preferred difficulty fill the rows, each in its own colour
			for (int i = 0; i < 3; i++) {
				lobby.DidTapAddAIForRow(row(i + 1));
			}
			Assert.Equal(new[] { "Player 1", "CPU 1", "CPU 2", "CPU 3" }, authMatch.PlayerMatchEntries.Select(e => e.User.Username));
			Assert.All(authMatch.PlayerMatchEntries.Skip(1), e => Assert.Equal(AIDifficultyMode.Low, e.AIDifficulty));
			Assert.Equal(4, authMatch.PlayerMatchEntries.Select(e => e.PlayerColor).Distinct().Count());
			Assert.All(Enumerable.Range(0, 4), i => Assert.False(row(i).addAiButton.gameObject.activeSelf));

			// a computer player's colour steps through the three the host doesn't hold, swapping with
			// the player holding it
			var taken = new HashSet<PlayerColor>();
			for (int i = 0; i < 3; i++) {
				lobby.DidTapPlayerColorButton(row(1));
				taken.Add(authMatch.PlayerMatchEntries[1].PlayerColor);
				Assert.Equal(4, authMatch.PlayerMatchEntries.Select(e => e.PlayerColor).Distinct().Count());
			}
			Assert.Equal(PlayerColorExtensions.PlayerColors().Where(c => c != PlayerColor.Blue).OrderBy(c => c), taken.OrderBy(c => c));
			AIDifficultyMode shown = AIDifficultyMode.Unselected;
			lobby.DidTapDifficultyModeForRow(row(1), mode => shown = mode);
			Assert.Equal(AIDifficultyMode.Medium, authMatch.PlayerMatchEntries[1].AIDifficulty);
			Assert.Equal(AIDifficultyMode.Medium, shown);

			// the host's row can't be removed; removing a computer player frees a row
			lobby.DidTapRemovePlayerForRow(row(0));
			lobby.DidTapRemovePlayerForRow(row(2));
			Assert.Equal(new[] { "Player 1", "CPU 1", "CPU 3" }, authMatch.PlayerMatchEntries.Select(e => e.User.Username));
			Assert.True(row(3).addAiButton.gameObject.activeSelf);

			// the options panel: another location, tournament rules
			lobby.DidTapOptionsButton();
			EngineLoop.RunFrames(60);
			GameLobbyOptionsMenuBehavior options = Assert.IsType<GameLobbyOptionsMenuBehavior>(Root.TopPanelController);
			MatchSceneName scene = authMatch.SceneName;
			options.DidTapRightLocationButton();
			options.DidTapTournamentRulesButton();
			options.DidTapBackButton();
			EngineLoop.RunFrames(60);
			Assert.Same(lobby, Root.TopPanelController);
			Assert.NotEqual(scene, authMatch.SceneName);

			lobby.DidTapActionButton();
			Assert.Same(authMatch, GameplayMatchLoaderBehavior.MatchToLoad);
			Assert.Equal(AuthoritativeMatchType.OfflineAI, GameplayMatchLoaderBehavior.MatchTypeToLoad);
			Assert.Equal(MatchStatus.InProgress, authMatch.MatchStatus);
			Assert.Equal(PlayerColor.Blue, CymeMexSettings.Instance.LastUsedPlayerColor);
			Match match = authMatch.Match;
			Assert.True(match.IsTournamentRules);
			Assert.Equal(TurnState.PregameGameSetup, match.CurrentTurn().CurrentTurnState);
			Assert.Equal(authMatch.PlayerMatchEntries.Select(e => e.User.Username + " " + e.PlayerColor + " " + (e.PlayerAIType != AIType.NotAI)).OrderBy(s => s),
				match.Players.Select(p => p.Name + " " + p.DeckColor + " " + p.IsAIPlayer).OrderBy(s => s));
			Assert.All(match.Players, p => Assert.Equal(ModelConstants.NUM_TOURNAMENT_STARTING_TOWERS, p.Towers.Count));
		}

		[Fact]
		public void OptionsKeepVolumesAndTheComputersDifficultyAndResetClearsSettingsTheAccountAndDecks()
		{
			// the platform prefab's manager, made at start-up, which logging out reaches
			new GameObject("SteamManager").AddComponent<OrtusSteamManager>();
			CymeMexSettings.Instance.LogIn("token", new User { Username = "ann", ServiceIdentifier = Guid.NewGuid().ToString() });
			BuiltDeck("Castles").SaveDeck();
			Resolution inUse = CymeMexSettings.Instance.CurrentResolution;
			OptionsMenuBehavior options = Push<OptionsMenuBehavior>("MainMenuPrefabs/OptionsMenuPanel", panel => panel.SetUp(false));

			options.musicVolumeSlider.value = 0.2f;
			options.DidAdjustMusicVolumeSlider();
			options.effectsVolumeSlider.value = 0.3f;
			options.DidAdjustEffectsVolumeSlider();
			Assert.Equal(AIDifficultyMode.Medium, options.aiDifficultyButtonBehavior.difficultyMode);
			options.DidTapAIDifficultyButton();
			Assert.Equal((0.2f, 0.3f, AIDifficultyMode.High), (CymeMexSettings.Instance.MusicVolume, CymeMexSettings.Instance.EffectsVolume, CymeMexSettings.Instance.PreferredAIDifficulty));

			options.DidTapReset();
			TapAlertButton(0);
			Assert.True(CymeMexSettings.Instance.IsLoggedIn);
			Assert.Equal(0.2f, CymeMexSettings.Instance.MusicVolume);
			Assert.True(DeckIOHelpers.DeckExists("Castles"));

			options.DidTapReset();
			TapAlertButton(1);
			Assert.False(CymeMexSettings.Instance.IsLoggedIn);
			Assert.Null(CymeMexSettings.Instance.AuthToken);
			Assert.Equal((0.5f, 0.7f, AIDifficultyMode.Medium), (CymeMexSettings.Instance.MusicVolume, CymeMexSettings.Instance.EffectsVolume, CymeMexSettings.Instance.PreferredAIDifficulty));
			Assert.Empty(DeckIOHelpers.SavedDeckNames());
			// the screen resolution in use is kept
			Func<Resolution, string> size = r => r.width + "x" + r.height + "@" + r.refreshRate;
			Assert.Equal(size(inUse), size(CymeMexSettings.Instance.CurrentResolution));
			Assert.DoesNotContain(options, Root.PanelControllers);
		}

		[Fact]
		public void TheAgeCheckTurnsPlayersUnderThirteenAwayForThreeDaysAndSendsOthersOnToCreateAnAccount()
		{
			var flow = new SignUp();
			Func<AgeCheckMenuBehavior> ageCheck = () => {
				LogInMenuBehavior.GoToLogInMenu(Root, flow);
				EngineLoop.RunFrames(60);
				return Root.TopPanelController as AgeCheckMenuBehavior;
			};
			Action<AgeCheckMenuBehavior, DateTime> enter = (panel, date) => {
				panel.dateYearInput.value = date.Year.ToString();
				panel.dateMonthInput.value = date.Month.ToString();
				panel.dateDayInput.value = date.Day.ToString();
				panel.DidTapNextButton();
				EngineLoop.RunFrames(60);
			};
			// no birth date given yet counts as old enough
			AgeCheckMenuBehavior age = ageCheck();
			Assert.NotNull(age);
			enter(age, DateTime.Today.AddYears(-13).AddDays(1));
			TapAlertButton(0);
			Assert.Equal(1, flow.Cancelled);
			Assert.False(CymeMexSettings.Instance.IsBirthDateOldEnough());

			Assert.Null(ageCheck());
			Assert.IsType<LogInMenuBehavior>(Root.TopPanelController);
			// three days after the refusal
			PlayerPrefs.SetString("BirthDateCacheDate", DateTime.Today.AddDays(-3).ToShortDateString());
			age = ageCheck();
			Assert.NotNull(age);
			enter(age, DateTime.Today.AddYears(-13));
			Assert.IsType<CreateAccountMenuBehavior>(Root.TopPanelController);
			Assert.True(CymeMexSettings.Instance.IsBirthDateOldEnough());
		}

		[Fact]
		public void TheLogInPanelChecksAnEmailAddressOrAUserNameAndThePassword()
		{
			LogInMenuBehavior logIn = Push<LogInMenuBehavior>("MainMenuPrefabs/LogInMenuPanel");
			Func<string, string, string> why = (name, password) => {
				logIn.usernameInput.value = name;
				logIn.passwordInput.value = password;
				return logIn.GetWhyInputIsntValid();
			};
			Assert.Null(why("ann", "secret"));
			Assert.Null(why(" ann@example.org ", "secret"));
			Assert.Null(why(new string('a', 25), "secret"));
			Assert.Equal(AlertMessages.InvalidEmailAddress, why("ann@example", "secret"));
			Assert.Equal(AlertMessages.InvalidEmailAddress, why("ann@@example.org", "secret"));
			Assert.Equal(AlertMessages.InvalidUsername, why(new string('a', 26), "secret"));
			Assert.Equal(AlertMessages.InvalidUsername, why("   ", "secret"));
			Assert.Equal(AlertMessages.PasswordTooShort, why("ann", "12345"));
		}
	}

	/// <summary>
	/// The rules the deck builder, the match log and the online turn timer apply below their
	/// screens.
	/// </summary>
	public class ScreenRulesTests
	{
		private static List<ICard> Cards(params (CardType Type, int Count)[] groups)
		{
			return groups.SelectMany(g => Enumerable.Range(0, g.Count).Select(i => (ICard)new Card(g.Type))).ToList();
		}

		private static string Types(IEnumerable<ICard> cards)
		{
			return string.Join(" ", cards.Select(c => c.Type));
		}

		[Fact]
		public void TheDeckBuilderComparesDecksPicksFillDecksAndSortsCardsIntoRowsOfSix()
		{
			var groups = new[] { (CardType.Castle, 6), (CardType.Land, 4), (CardType.Vassal, 4), (CardType.Counter, 3), (CardType.Mercenary, 3), (CardType.Prince, 2), (CardType.Monk, 1), (CardType.Banner, 1) };
			// the first card of each kind in the order a player picked them, then the rest
			List<ICard> picked = Cards((CardType.Monk, 1), (CardType.Land, 1), (CardType.Castle, 1), (CardType.Vassal, 1), (CardType.Banner, 1), (CardType.Counter, 1), (CardType.Prince, 1), (CardType.Mercenary, 1))
				.Concat(Cards(groups.Select(g => (g.Item1, g.Item2 - 1)).ToArray())).ToList();
			IFiniteDeck deck = new Deck("Mine", picked);

			Assert.True(deck.AreDecksDeeplyEqual(new Deck("Mine", Cards(groups))));
			Assert.False(deck.AreDecksDeeplyEqual(new Deck("Other", Cards(groups))));
			groups[7] = (CardType.Church, 1);
			Assert.False(deck.AreDecksDeeplyEqual(new Deck("Mine", Cards(groups))));
			// a fill deck must hold every chosen card, as many times as chosen
			Assert.True(deck.DoesDeckContainCards(new List<CardType> { CardType.Castle, CardType.Monk, CardType.Castle }));
			Assert.False(deck.DoesDeckContainCards(new List<CardType> { CardType.Monk, CardType.Monk }));

			// a full deck: rows of six of whole kinds, the largest kinds first
			IList<ICard> sorted = deck.Cards.ToList().DeckBuilderSort();
			Assert.Equal(new[] {
				"Castle Castle Castle Castle Castle Castle",
				"Land Land Land Land Prince Prince",
				"Vassal Vassal Vassal Vassal Monk Banner",
				"Counter Counter Counter Mercenary Mercenary Mercenary" },
				Enumerable.Range(0, 4).Select(r => Types(sorted.Skip(6 * r).Take(6))));
			// a deck being built: kinds in the order first picked, the last picked card's kind last
			Assert.Equal("Land Land Monk Castle Castle", Types(Cards((CardType.Land, 1), (CardType.Castle, 1), (CardType.Land, 1), (CardType.Monk, 1), (CardType.Castle, 1)).DeckBuilderLazySort()));
		}

		[Fact]
		public void TheMatchLogListsAPlayedMatchNewestFirstWithARowForEachEliminatedPlayer()
		{
			Match match = MatchPlayer.NewMatch(4);
			MatchPlayer.StartGame(match);
			// the first player builds a tower, then two more
			IPlayer builder = match.CurrentPlayer();
			foreach (int towers in new[] { 1, 2 }) {
				var build = new CreateTowersAction(match, builder);
				builder.Hand.Take(towers).ToList().ForEach(build.AddTower);
				match.CommitAction(build);
			}
			MatchPlayer.PlayToEnd(match, new Random());
			List<IOrtusAction> actions = match.GetAllCommittedActions();
			// as when one battle eliminates several players: the last elimination carries them all
			List<KillPlayersAction> kills = actions.OfType<KillPlayersAction>().ToList();
			foreach (KillPlayersAction kill in kills.Take(kills.Count - 1)) {
				kills.Last().KilledPlayers.InsertRange(0, kill.KilledPlayers);
				actions.Remove(kill);
			}
			List<string> tokenTakers = actions.OfType<VikingDrawPlayerTokenAction>().Select(x => x.vikingsController.Name).ToList();

			var log = new InGameLogDataSource(actions);
			var rows = Enumerable.Range(0, log.NumberOfActions()).Select(i => new { Name = log.PlayerNameForRow(i), Color = log.PlayerColorForRow(i), Kind = log.ActionLogActionTypeForRow(i), Text = log.TextForRow(i) }).ToList();

			Assert.All(rows, r => Assert.False(string.IsNullOrEmpty(r.Text)));
			var deaths = rows.Where(r => r.Kind == ActionLogActionType.Death).ToList();
			Assert.Equal(match.Players.Where(p => !match.LivingPlayers.Contains(p)).Select(p => p.Name + " " + p.DeckColor).OrderBy(s => s), deaths.Select(r => r.Name + " " + r.Color).OrderBy(s => s));
			Assert.All(deaths, r => Assert.Matches("eliminated|died|resigned", r.Text));
			// the Vikings' own moves in their colour; a player taking the Vikings' turn in theirs
			Assert.All(rows.Where(r => r.Name == match.VikingsPlayer.Name), r => Assert.Equal(PlayerColor.Vikings, r.Color));
			var takers = rows.Where(r => r.Text.Contains("assumed control of the Vikings")).ToList();
			Assert.All(takers, r => Assert.Equal(match.Players.Single(p => p.Name == r.Name).DeckColor, r.Color));
			tokenTakers.Reverse();
			Assert.Equal(tokenTakers, takers.Select(r => r.Name));
			// consecutive tower builds share a row
			var towerRow = Assert.Single(rows, r => r.Kind == ActionLogActionType.Tower);
			Assert.Equal((builder.Name, "built [b]3 Towers[/b]"), (towerRow.Name, towerRow.Text));
		}

		[Fact]
		public void TheTurnTimerRestartsAfterAMoveAndRunsOnThroughTheDealAndAutomaticSteps()
		{
			Match match = MatchPlayer.NewMatch(3);
			var setUp = new SetUpGameAction(match, match.Players[0]);
			match.CommitAction(setUp);
			TurnTimer dealt = match.TurnTimerAfterAction(setUp, match.Players[0]);
			Assert.Equal((TimerAction.ContinueTiming, 5.0), (dealt.timerAction, dealt.animationTime));
			Assert.Equal(TimerAction.NoTimer, match.TurnTimerAfterAction(null, match.Players[0]).timerAction);

			// every move a match commits has its timer rule; none once the match is over
			var random = new Random();
			var timers = new List<(IOrtusAction Action, TurnTimer Timer, TurnTimer Automatic)>();
			while (!match.IsGameOver()) {
				IOrtusAction action = match.CurrentTurn().CurrentTurnState == TurnState.PregameWaitingForMulligans
					? new MulliganAction(match, match.CurrentTurn().ActivePlayer, false) : MatchPlayer.NextMove(match, random);
				match.CommitAction(action);
				TurnTimer timer = match.TurnTimerAfterAction(action, match.Players[0]);
				// the same move had it been made for the player
				action.WasAutomatic = true;
				timers.Add((action, timer, match.TurnTimerAfterAction(action, match.Players[0])));
				action.WasAutomatic = false;
			}
			Assert.Equal(TimerAction.NoTimer, timers.Last().Timer.timerAction);
			timers.RemoveAt(timers.Count - 1);
			// the mulligans run on the deal's clock; the last one starts the match and a full turn
			var mulligans = timers.Where(t => t.Action is MulliganAction).Select(t => (t.Timer.timerAction, t.Timer.additionalTime)).ToList();
			Assert.Equal(new[] { (TimerAction.ContinueTiming, 0.0), (TimerAction.ContinueTiming, 0.0), (TimerAction.StartNewTimer, (double)ModelConstants.TURN_TIME) }, mulligans);
			Assert.All(timers.Where(t => t.Action is EndTurnAction), t => Assert.Equal((TimerAction.StartNewTimer, (double)ModelConstants.MINI_TURN_TIME), (t.Timer.timerAction, t.Timer.additionalTime)));
			Assert.All(timers.Where(t => t.Action is VikingRemoveBeadAction), t => Assert.Equal(TimerAction.ContinueTiming, t.Timer.timerAction));
			// a move made for the player keeps the clock running, with the same pause to show it
			Assert.All(timers, t => Assert.Equal((TimerAction.ContinueTiming, t.Timer.animationTime), (t.Automatic.timerAction, t.Automatic.animationTime)));
		}
	}
}
