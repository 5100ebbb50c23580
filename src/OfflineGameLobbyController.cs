/*
 * Runs the offline lobby against an AuthoritativeMatch. Menu taps change the match's player
 * entries, and then a new OfflineGameLobbyMenuViewModel over the same match is handed to the lobby
 * menu through ReloadData so the screen redraws. Deck editing spans two calls: the edit tap
 * remembers which entry to change and pushes the deck picker, and DidSelectDeck later writes the
 * picked deck to that entry. Login and upgrade panels call back through the authentication and
 * upgrade delegate methods, and shouldReloadAfterUpgrade holds a pending reload until the upgrade
 * panel is cancelled. The action button collects analytics counts and starts the match.
 */
using System;
using CymeMex.Models.DTO.v1;
using UnityEngine;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class OfflineGameLobbyController : MonoBehaviour, IDeckSelectionDelegate, IGameLobbyMenuBehaviorDelegate, IAuthenticationFlowDelgate, IUpgradeFlowDelegate
{
	public AuthoritativeMatch AuthMatch
	{
		get;
		set;
	}

	public GameLobbyMenuBehavior ControlledGameLobbyMenuBehavior
	{
		get;
		set;
	}

	/// <summary>
	/// Matches the entry's user to the logged-in user by ServiceIdentifier. LoggedInUser is read
	/// only when IsLoggedIn is true; otherwise the result is false.
	/// </summary>
	bool IsPlayerLoggedIn(PlayerMatchEntry playerMatchEntry)
	{
		if(CymeMexSettings.Instance.IsLoggedIn)
		{
			return playerMatchEntry.User.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier);
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Saves the host's color as the last used color, starts the match, and for a two-entry match
	/// records whether the host's deck is a rush deck. The match and its type go into static fields
	/// of GameplayMatchLoaderBehavior before the scene load is requested.
	/// </summary>
	private void StartMatch()
	{
		CymeMexSettings.Instance.LastUsedPlayerColor = AuthMatch.HostMatchEntry.PlayerColor;

		AuthMatch.Start();

		if(AuthMatch.PlayerMatchEntries.Count == 2)
		{
			CymeMexSettings.Instance.DuelStartedWithRushDeck(AuthMatch.HostMatchEntry.Deck.IsRushDeck());
		}

		GameplayMatchLoaderBehavior.MatchToLoad = AuthMatch;
		GameplayMatchLoaderBehavior.MatchTypeToLoad = AuthoritativeMatchType.OfflineAI;
		LoadingScreenManager.Instance.LoadGameScene(AuthMatch.SceneName);	
	}

	public void PanelWillAppear()
	{
	}

	public IGameLobbyMenuBehaviorViewModel CurrentViewModel()
	{
		return new OfflineGameLobbyMenuViewModel(AuthMatch);
	}

	public void DidTapEditDeckForPlayerRow(int row)
	{
		// Remembered for the deck picker. DidSelectDeck writes the chosen deck to this entry.
		matchEntryForDeckEdit = AuthMatch.PlayerMatchEntries[row];
		
		GameObject chooseDeckObject = (NGUIToolsExtras.AddChild(ControlledGameLobbyMenuBehavior.RootBehavior.AttachedObject, "MainMenuPrefabs/CustomDeckSelectionPanel"));
		CustomDeckSelectionMenuBehavior chooseDeckBehavior = (CustomDeckSelectionMenuBehavior)chooseDeckObject.GetComponent<PanelControllerBehavior>();

		// Storing the entry's current deck as the last selected deck preselects it in the picker.
		CymeMexSettings.Instance.LastSelectedDeck = matchEntryForDeckEdit.Deck;
		chooseDeckBehavior.Delegate = this;
		ControlledGameLobbyMenuBehavior.RootBehavior.PushPanelController(chooseDeckBehavior, PanelControllerTransitionType.Left);
	}

	public void DidTapPreviewDeckForPlayerRow(int row)
	{
		PlayerMatchEntry pme = AuthMatch.PlayerMatchEntries[row];
		DeckPreviewPanelBehavior.ShowDeckPreviewPanel(pme.Deck);
	}

	/// <summary>
	/// Each tap moves the row to the color after its current one. For a CPU row, the host's color
	/// is skipped once: if the next color would be the host's, the one after it is taken instead.
	/// Then any other CPU row already holding the new color takes this row's old color, so the two
	/// swap. A human row holding that color is left unchanged.
	/// </summary>
	public void DidTapPlayerColorForPlayerRow(int row)
	{
		PlayerMatchEntry pme = AuthMatch.PlayerMatchEntries[row];
		PlayerColor nextColor = PlayerColor.Unselected;
		PlayerColor matchEntryColorBefore = pme.PlayerColor;

		if(pme.PlayerAIType == AIType.NotAI)
		{
			nextColor = matchEntryColorBefore.ColorAfterColor();
			pme.PlayerColor = nextColor;
		}
		else
		{
			nextColor = matchEntryColorBefore.ColorAfterColor();
			if(nextColor == AuthMatch.HostMatchEntry.PlayerColor)
			{
				nextColor = nextColor.ColorAfterColor();
			}
			pme.PlayerColor = nextColor;
		}

		foreach (PlayerMatchEntry p in AuthMatch.PlayerMatchEntries.Where(x => x != pme && x.PlayerAIType != AIType.NotAI))
		{
			if(p.PlayerColor == nextColor)
			{
				p.PlayerColor = matchEntryColorBefore;
			}
		}

		ControlledGameLobbyMenuBehavior.ReloadData(CurrentViewModel());
	}

	public void DidTapPlayerNameForPlayerRow(int row)
	{
	}

	/// <summary>
	/// Throws when the entry's difficulty is Unselected. Otherwise the mode advances one step and
	/// is stored in the entry, and the callback receives the new mode before this method returns.
	/// </summary>
	public void DidTapDifficultyModeForRow(int row, Action<AIDifficultyMode> callback)
	{
		AIDifficultyMode currentMode = AuthMatch.PlayerMatchEntries[row].AIDifficulty;
		if(currentMode == AIDifficultyMode.Unselected)
		{
			throw new System.Exception("difficulty unset in offline game lobby controller");
		}
		AIDifficultyMode newMode = currentMode.NextDifficultyMode();
		AuthMatch.PlayerMatchEntries[row].AIDifficulty = newMode;
		if(callback != null)
		{
			callback(newMode);
		}
	}

	public void DidTapRemovePlayerForRow(int row)
	{
		// Every change to the entries is followed by ReloadData with a new view model, so the menu
		// queries the match again and redraws.
		AuthMatch.RemoveCPUPlayerMatchEntry(AuthMatch.PlayerMatchEntries[row]);
		ControlledGameLobbyMenuBehavior.ReloadData(CurrentViewModel());
	}

	public void DidTapCancelButton()
	{
	}

	public void DidTapInviteButton()
	{
	}

	public void DidTapAddAIButton()
	{
		AuthMatch.AddCPUPlayerMatchEntry();
		ControlledGameLobbyMenuBehavior.ReloadData(CurrentViewModel());
	}

	public void DidTapActionButton()
	{
		// The counts are taken before StartMatch. The CPU setup is packed as one decimal digit per
		// difficulty: hundreds for High, tens for Medium, units for Low. One High, two Medium and
		// no Low CPUs give 120. Each digit holds its count only while that count stays below 10.
		int humanPlayerCount = AuthMatch.PlayerMatchEntries.Count(x => x.PlayerAIType == AIType.NotAI);
		int cpuPlayerCount = AuthMatch.PlayerMatchEntries.Count - humanPlayerCount;
		int numberOfLowDifficultyCPUs = AuthMatch.PlayerMatchEntries.Count(x => x.PlayerAIType != AIType.NotAI && x.AIDifficulty == AIDifficultyMode.Low);
		int numberOfMediumDifficultyCPUs = AuthMatch.PlayerMatchEntries.Count(x => x.PlayerAIType != AIType.NotAI && x.AIDifficulty == AIDifficultyMode.Medium);
		int numberOfHighDifficultyCPUs = AuthMatch.PlayerMatchEntries.Count(x => x.PlayerAIType != AIType.NotAI && x.AIDifficulty == AIDifficultyMode.High);
		int cpuConfigForAnalytics = ((numberOfHighDifficultyCPUs * 100) + (numberOfMediumDifficultyCPUs * 10) + numberOfLowDifficultyCPUs);
		StartMatch();
		OrtusAnalytics.GameStart(AuthoritativeMatchType.OfflineAI, humanPlayerCount + cpuPlayerCount, cpuPlayerCount, cpuConfigForAnalytics, AuthMatch.SceneName, 0);
	}

	public void DidTapOptionsButton()
	{
		GameObject gameLobbyOptionsMenuObject = NGUIToolsExtras.AddChild(MainMenuRootBehavior.Instance.AttachedObject, "MainMenuPrefabs/GameLobbyOptionsMenuPanel");
		GameLobbyOptionsMenuBehavior gameLobbyOptionsMenuBehavior = gameLobbyOptionsMenuObject.GetComponent<PanelControllerBehavior>() as GameLobbyOptionsMenuBehavior;
		gameLobbyOptionsMenuBehavior.Delegate = this;

		MainMenuRootBehavior.Instance.PushPanelController(gameLobbyOptionsMenuBehavior, PanelControllerTransitionType.Left);
	}

	public void DidChangeScene(MatchSceneName newScene)
	{
		AuthMatch.SceneName = newScene;
		ControlledGameLobbyMenuBehavior.ReloadSceneSprite(newScene, true);
	}

	public void DidTapUpgradeButton()
	{
		// A logged-in player goes straight to the upgrade menu. Anyone else logs in first, and the
		// login callbacks continue in ResetAfterLogin.
		if(CymeMexSettings.Instance.IsLoggedIn)
		{
			MainMenuRootBehavior main = MainMenuRootBehavior.Instance;
			UpgradeAccountMenuBehavior.GoToUpgradeAccountMenu(main, (IUpgradeFlowDelegate)this, "GameLobbyFourthRow", null);
		}
		else
		{
			LogInMenuBehavior.GoToLogInMenu(MainMenuRootBehavior.Instance, this);
		}
	}

	public void DidTapReadyButton()
	{
		// The offline view model always reports the ready button as inactive.
		throw new System.Exception("should not be able to tap ready button in an offline game");
	}

	public void DidSaveGameOptions(bool tournamentRules, bool gameTimer, bool gameSeries)
	{
		// Only tournamentRules is stored on the match.
		AuthMatch.TournamentRules = tournamentRules;
	}

	public void DidSelectDeck(CustomDeckSelectionMenuBehavior menuBehavior, IFiniteDeck selectedDeck)
	{
		// Writes to the entry saved by DidTapEditDeckForPlayerRow, so that call must come first.
		matchEntryForDeckEdit.Deck = selectedDeck;
		CymeMexSettings.Instance.LastSelectedDeck = selectedDeck;

		ControlledGameLobbyMenuBehavior.RootBehavior.PopToPanel(ControlledGameLobbyMenuBehavior, PanelControllerTransitionType.Right);
	}

	public void DidCancelDeckSelection(CustomDeckSelectionMenuBehavior menuBehavior)
	{
		ControlledGameLobbyMenuBehavior.RootBehavior.PopToPanel(ControlledGameLobbyMenuBehavior, PanelControllerTransitionType.Right);
	}

	public void ReloadUserFromUpgrade()
	{
		// Puts the upgraded user on the host entry. The lobby is redrawn later, when
		// OnUpgradeCancellation sees the flag.
		AuthMatch.HostMatchEntry.User = CymeMexSettings.Instance.LoggedInUser;
		shouldReloadAfterUpgrade = true;
	}

	private PlayerMatchEntry matchEntryForDeckEdit;
	/// <summary>
	/// Set whenever the host's user is replaced before or during an upgrade panel.
	/// OnUpgradeCancellation clears it after reloading.
	/// </summary>
	private bool shouldReloadAfterUpgrade = false;

	/// <summary>
	/// Both login and account creation end here. Without the upgrade privilege, the panels above
	/// the lobby are replaced by the upgrade panel and the reload is deferred. With the privilege,
	/// the stack pops back to the lobby and reloads at once. In both cases, any
	/// ChooseOpponentMenuBehavior still in the stack has its banners reset.
	/// </summary>
	private void ResetAfterLogin()
	{
		AuthMatch.HostMatchEntry.User = CymeMexSettings.Instance.LoggedInUser;

		if(CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled == false)
		{
			shouldReloadAfterUpgrade = true;

			GameObject upgradePanelObj = NGUIToolsExtras.AddChild(ControlledGameLobbyMenuBehavior.RootBehavior.AttachedObject, "MainMenuPrefabs/UpgradeAccountMenuPanel");
			PanelControllerBehavior upgradeBehavior = upgradePanelObj.GetComponent<PanelControllerBehavior>();
			(upgradeBehavior as UpgradeAccountMenuBehavior).Delegate = this;
			(upgradeBehavior as UpgradeAccountMenuBehavior).EntryLocationString = "GameLobbyFourthRow";
			ControlledGameLobbyMenuBehavior.RootBehavior.ReplacePanelsAbovePanelController(ControlledGameLobbyMenuBehavior, upgradeBehavior, PanelControllerTransitionType.Left);
		}
		else
		{
			ControlledGameLobbyMenuBehavior.RootBehavior.PopToPanel(ControlledGameLobbyMenuBehavior, PanelControllerTransitionType.Right);
			ControlledGameLobbyMenuBehavior.ReloadData(CurrentViewModel());
		}

		PanelControllerBehavior chooseOpponentPanel = ControlledGameLobbyMenuBehavior.RootBehavior.PanelControllers.FirstOrDefault(x => x is ChooseOpponentMenuBehavior);
		if(chooseOpponentPanel != null)
		{
			(chooseOpponentPanel as ChooseOpponentMenuBehavior).ResetBanners();
		}
	}

    #region <IAuthenticationFlowDelgate>
    public void OnLoginCompletion(PanelControllerBehavior authenticationPanelBehavior)
    {
        ResetAfterLogin();
    }

    public void OnCreateAccountCompletion(PanelControllerBehavior authenticationPanelBehavior)
    {
        ResetAfterLogin();
    }

    public void OnAuthenticationCancellation(PanelControllerBehavior authenticationPanelBehavior)
    {
        ControlledGameLobbyMenuBehavior.RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    }

    public void OnUpgradeCompletion(UpgradeAccountMenuBehavior menuBehavior)
    {

    }

    public void OnUpgradeCancellation(UpgradeAccountMenuBehavior menuBehavior)
    {
		ControlledGameLobbyMenuBehavior.RootBehavior.PopPanelController(PanelControllerTransitionType.Right);

		// Reloads only when a user change is pending, then clears the flag so a later cancel does
		// not reload again.
		if(shouldReloadAfterUpgrade)
		{
			ControlledGameLobbyMenuBehavior.ReloadData(CurrentViewModel());
			shouldReloadAfterUpgrade = false;
		}
    }
    #endregion	
}
