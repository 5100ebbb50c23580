/*
 * Handles the end of a match. SetUp pauses the match and works out whether a local human player
 * won. It then picks the end-of-game menu prefab and sound for the tutorial, win, forfeit,
 * spectating and loss cases and records offline stats and analytics. Last, it builds and pushes
 * that menu and tidies up the in-game UI. TearDown only unpauses the match.
 */
using CymeMex.Models.Shared;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class GameOverUserInteractionState : BaseUserInteractionState
{
	public GameOverUserInteractionState(UserInteractionBehaviour context) : base(context)
	{
	}
	
	public override void SetUp()
	{
        MatchControllerBehavior controllerBehavior = MatchControllerBehavior.Instance;
        IMatch match = Context.Match;

        IPlayer winningPlayer = match.WinningPlayer();

		// Pausing comes first, before any menu is built; TearDown undoes it.
		controllerBehavior.IsGamePaused = true;

        // A win is judged by UserServiceIdentifier, so it counts when the winner shares an
        // identifier with any local human. The projection is deferred and is evaluated again each
        // time it is searched below. With no winning player, won stays false.
        var humanServiceIds = controllerBehavior.GetLocalHumanPlayers().Select(item => item.UserServiceIdentifier);

        bool won = false;

        if (winningPlayer != null) { won = humanServiceIds.Contains(winningPlayer.UserServiceIdentifier); }

        bool tutorialMode = controllerBehavior is TutorialMatchControllerBehavior;

        bool shouldShowAlert = false;
        bool shouldShowForfeitGameOverMenu = false;
        bool shouldShowSeriesWinResult = false;

        // Series results and timer polling exist only for online matches, so
        // shouldShowSeriesWinResult can only become true on this branch.
        if (controllerBehavior is OnlineMatchControllerBehavior)
        {
            if ((controllerBehavior as OnlineMatchControllerBehavior).ShouldShowSeriesGameOverMenu())
            {
                shouldShowSeriesWinResult = true;
            }

            if (controllerBehavior.IsGameTimed())
            {
                (controllerBehavior as OnlineMatchControllerBehavior).StopPollingForTimeLeft();
            }
        }

        string gameOverPrefabName;

        // The tutorial always ends with the tutorial panel and the win sound and skips stats and
        // analytics.
        if (tutorialMode)
        {
            gameOverPrefabName = "MainMenuPrefabs/TutorialEndMenuPanel";
            DarkTonic.MasterAudio.MasterAudio.PlaySound("youWin");
        }
        else
        {
            // Set to 1 for a win, 0 for a forfeit and -1 for a plain loss before it is sent to
            // analytics.
            int winlossIntForAnalytics;

            // if game won
            if (won)
            {
                winlossIntForAnalytics = 1;

                // if the series isn't over just yet
                if (shouldShowSeriesWinResult && winningPlayer != null)
                {
                    gameOverPrefabName = "MainMenuPrefabs/GameSeriesMenuPanel";
                }
                else
                {
                    gameOverPrefabName = "MainMenuPrefabs/VictoryMenuPanel";
                }
                DarkTonic.MasterAudio.MasterAudio.PlaySound("youWin");
            }
            // game lost
            else
            {
                // Determine if you are the one who caused the game to earlier get forfeited. Warnings have already been made though.
                shouldShowAlert = match.ForfeitedPlayers.Any(item => humanServiceIds.Contains(item.UserServiceIdentifier));

                if (controllerBehavior is OnlineMatchControllerBehavior)
                {
                    shouldShowForfeitGameOverMenu = (controllerBehavior as OnlineMatchControllerBehavior).ShouldShowForfeitGameOverMenu();
                }

                // Forfeit case: a player still watching gets the series or continue-watching panel
                // with the win sound, and anyone else gets the resign panel and forfeit sound.
                if (shouldShowAlert || shouldShowForfeitGameOverMenu)
                {
                    winlossIntForAnalytics = 0;

                    if (controllerBehavior.IsContinueWatchingGame)
                    {
                        if (shouldShowSeriesWinResult && winningPlayer != null)
                        {
                            gameOverPrefabName = "MainMenuPrefabs/GameSeriesMenuPanel";
                        }
                        else
                        {
                            gameOverPrefabName = "MainMenuPrefabs/ContinueWatchingMenuPanel";
                        }

                        DarkTonic.MasterAudio.MasterAudio.PlaySound("youWin");
                    }
                    else
                    {
                        gameOverPrefabName = "MainMenuPrefabs/ResignMenuPanel";
                        DarkTonic.MasterAudio.MasterAudio.PlaySound("youForfeit");
                    }
                }
                else
                {
                    // Plain loss: a player still watching is handled as in the forfeit case, and
                    // otherwise the defeat panel is used unless a series result is due.
                    winlossIntForAnalytics = -1;
                    
                    if (controllerBehavior.IsContinueWatchingGame)
                    {
                        if (shouldShowSeriesWinResult && winningPlayer != null)
                        {
                            gameOverPrefabName = "MainMenuPrefabs/GameSeriesMenuPanel";
                        }
                        else
                        {
                            gameOverPrefabName = "MainMenuPrefabs/ContinueWatchingMenuPanel";
                        }
                    
                        DarkTonic.MasterAudio.MasterAudio.PlaySound("youWin");
                    }
                    else
                    {
                        if (shouldShowSeriesWinResult && winningPlayer != null)
                        {
                            gameOverPrefabName = "MainMenuPrefabs/GameSeriesMenuPanel";
                        }
                        else
                        {
                            gameOverPrefabName = "MainMenuPrefabs/DefeatMenuPanel";
                        }
                        
                        DarkTonic.MasterAudio.MasterAudio.PlaySound("youLose");
                    }
                }
            }

            // track game time
            if (controllerBehavior is OfflineMatchControllerBehavior && !shouldShowAlert)
            {
                (controllerBehavior as OfflineMatchControllerBehavior).SyncOfflinePlayerStats(won);
            }

            // StartDate is subtracted from UtcNow, so it has to be in UTC for the length to be
            // right; a match that started 90 seconds ago reports 1.5.
            double gameLengthInMinutes = (System.DateTime.UtcNow - match.StartDate).TotalMinutes;
            OrtusAnalytics.GameEnd(controllerBehavior.AuthMatchType, match.Players.Count,
                winlossIntForAnalytics, gameLengthInMinutes);
        }

        MainMenuRootBehavior menuRoot = MainMenuRootBehavior.Instance;

        // The menu is created inactive and configured below before DelayedPushPanelController
        // shows it.
        GameObject go = menuRoot.AttachedObject.AddChild(gameOverPrefabName);

        go.SetActive(false);

        GameOverMenuBehavior gameOverMenu = go.GetComponent<GameOverMenuBehavior>();
        gameOverMenu.Delegate = controllerBehavior;                         

		// Series mode: the headline counts this game on top of the winner's stored points, so 0
		// stored points gives "1 Victory" and 2 gives "3 Victories". Reaching
		// WebServiceSharedValues.MaxSeriesPoints replaces the headline with "Series Victor" and
		// switches the menu to its alternative mode.
		if (shouldShowSeriesWinResult && winningPlayer != null)
		{
			gameOverMenu.SetPlayerColor(winningPlayer.DeckColor);
		 
	        gameOverMenu.SetHeader(winningPlayer.Name.ToLower() + " wins!");

            // The cast is sound here because shouldShowSeriesWinResult is only set when the
            // controller is an OnlineMatchControllerBehavior.
            int winningPlayerPoint = (controllerBehavior as OnlineMatchControllerBehavior).GetSeriesPointsForPlayer(winningPlayer) + 1;

            string headline = (winningPlayerPoint == 1) ? "1 Victory" : 
                string.Format("{0} Victories", winningPlayerPoint);

            if (winningPlayerPoint == WebServiceSharedValues.MaxSeriesPoints)
            {
                headline = "Series Victor";
                gameOverMenu.SetAlternativeMode();
            }     
	        gameOverMenu.SetPlayerName(headline);

		    // Losers are all players whose identifier differs from the winner's, each mapped to
		    // their stored series points without the +1.
		    var losingPlayers = match.Players.Where(x => !x.UserServiceIdentifier.Equals(winningPlayer.UserServiceIdentifier));

			var losingPlayerScoreDictionary = new System.Collections.Generic.Dictionary<IPlayer, int>();

            foreach (var player in losingPlayers)
			{
                losingPlayerScoreDictionary.Add(player, (controllerBehavior as OnlineMatchControllerBehavior).GetSeriesPointsForPlayer(player));
			}

            gameOverMenu.SetSeriesCapsule(losingPlayerScoreDictionary);
		}
        else if(tutorialMode)
        {
            // The FinishTutorial achievement is only set when the manager allows achievements and
            // the finished level is 4.
            int level = (MatchControllerBehavior.Instance as TutorialMatchControllerBehavior).GetTutorialLevel();
            gameOverMenu.SetTutorialLevel(level);

            if (OrtusSteamManager.Instance.ShouldSendSteamAchievement)
            {
                if (level == 4) //nothing comes after level 4, meaning tutorial is done
                {
                    OrtusSteamManager.Instance.SetAchievement(AchievementType.FinishTutorial);
                }
            }
        }
        else if (controllerBehavior.IsContinueWatchingGame)
        {
            // A player still watching sees the winner's colour and name; this branch dereferences
            // winningPlayer.
            gameOverMenu.SetPlayerColor(winningPlayer.DeckColor);
            gameOverMenu.SetPlayerName(winningPlayer.Name);
        }
        else
		{
			// Otherwise the menu takes the colour of the player whose perspective the view uses.
			gameOverMenu.SetPlayerColor(Context.PlayerWithPerspective.DeckColor);
		}

        if (shouldShowForfeitGameOverMenu)
        {
            // Set before the push so a forfeit menu never offers continue watching.
            gameOverMenu.continueWatchingDisabled = true;
        }

		menuRoot.DelayedPushPanelController(gameOverMenu, PanelControllerTransitionType.Right, true);

        InGameHelpButtonBehavior.Instance.HideButton();

        InGameMenuButtonBehavior.Instance.HideButton();

        //just in case we're in the mulligan UI for whatever reason when the game ends
        if (MulliganUIBehavior.Instance.IsShowing)
        {
            MulliganUIBehavior.Instance.HideSelectionUI();
        }

        // Turns the camera upright onto the player who should have perspective, passing 1.0 to the
        // camera call.
        CameraBehavior.Instance.AdjustCameraFocus(controllerBehavior.GetPlayerWhoShouldHavePerspective(), 
			CameraZoomMode.PlayerUpright, 1.0f);
	}
	
	/// <summary>
	/// Undoes the pause set in SetUp.
	/// </summary>
	public override void TearDown()
	{
		MatchControllerBehavior.Instance.IsGamePaused = false;
	}
}
