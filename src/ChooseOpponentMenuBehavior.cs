/*
 * Lets the player pick matchmaking, online or offline play, and sends logged-out players through
 * the login flow first. For a logged-in player, a tap builds the target panel and calls
 * ReplaceStackAboveTitleMenu. That method rebuilds the panel stack up to this menu, drops
 * deck-builder panels and puts the new panel on top. When login is needed, pressedPlayOnline
 * records which button was tapped. The login and account-creation callbacks then open that panel,
 * or the upgrade panel for accounts without upgraded privilege. Two banners animate in when a
 * logged-out player sees the menu.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using CymeMex.Client.Database.Managers;

/// <summary>
/// Choose opponent menu behavior.
/// </summary>
public class ChooseOpponentMenuBehavior : PanelControllerBehavior, IAuthenticationFlowDelgate, IUpgradeFlowDelegate
{
    public UIButton backButton;
    public ChooseOpponentBannerBehavior matchBanner;
    public ChooseOpponentBannerBehavior onlineBanner;
    /// <summary>
    /// Set just before the login flow starts, so ResetAfterLogin knows whether online play or
    /// matchmaking was asked for.
    /// </summary>
    public bool pressedPlayOnline;

    public void Awake()
    {
        UIButtonOrtusExtension.ApplyNewButtonStyle(
            backButton, NewButtonStyle.DefaultButtonStyle());
    }

    #region User Interface

    public override void DidPressAndroidBackButton()
    {
        DidTapBackButton();
    }

    #region Button Callbacks

    public void DidTapBackButton()
    {
        PlayButtonPressSound();
        RootBehavior.PopPanelController(PanelControllerTransitionType.Right);

        // After popping, if the deck builder is on top again, the camera goes back to
        // deck-building mode.
        if (RootBehavior.TopPanelController is DeckBuilderPanelControllerBehavior)
            MainMenuCameraBehavior.Instance.EnterDeckBuildingMode();
    }

    public void DidTapMatchmakingButton()
    {
        PlayButtonPressSound();

        if (CymeMexSettings.Instance.IsLoggedIn)
        {
            PanelControllerBehavior prefab = RootBehavior.AttachedObject.AddChild(
                "MainMenuPrefabs/MatchmakingMenuPanel").GetComponent<PanelControllerBehavior>();
            ReplaceStackAboveTitleMenu(prefab);
        }
        else
        {
            pressedPlayOnline = false;
            LogInMenuBehavior.GoToLogInMenu(RootBehavior, this);
        }
    }

    public void DidTapPlayOnlineButton()
    {
        PlayButtonPressSound();

        if (CymeMexSettings.Instance.IsLoggedIn)
        {
            PanelControllerBehavior prefab = RootBehavior.AttachedObject.AddChild(
                "MainMenuPrefabs/PlayOnlineMenuPanel").GetComponent<PanelControllerBehavior>();
            ReplaceStackAboveTitleMenu(prefab);
        }
        else
        {
            pressedPlayOnline = true;
            LogInMenuBehavior.GoToLogInMenu(RootBehavior, this);
        }
    }

    public void DidTapPlayOfflineButton()
    {
        PlayButtonPressSound();

            // With no unfinished offline matches, a new offline lobby opens directly. With one or
            // more, the game selection panel opens instead.
            if (DatabaseManagerBehavior.Instance.GetNumUncompletedOfflineMatches() == 0)
                {
            GameLobbyMenuBehavior prefab = GameLobbyMenuBehavior.CreateOfflineGameLobbyMenu(RootBehavior);
            ReplaceStackAboveTitleMenu(prefab);
        }
        else
        {
            PanelControllerBehavior prefab = RootBehavior.AttachedObject.AddChild(
                "MainMenuPrefabs/SelectGameMenuPanel").GetComponent<PanelControllerBehavior>();
            ReplaceStackAboveTitleMenu(prefab);
        }
    }

    void ReplaceStackAboveTitleMenu(PanelControllerBehavior newTopController)
    {
        // Setup Stack
        List<PanelControllerBehavior> newPanelControllerStack = new List<PanelControllerBehavior>();
        // Copies controllers in the order PanelControllers yields them, skips deck-builder panels
        // and stops after this menu. Example: Title, DeckBuilder, this, Other becomes Title, this,
        // new panel.
        foreach (var panelController in RootBehavior.PanelControllers)
        {
            if (panelController is DeckBuilderPanelControllerBehavior ||
                panelController is DeckBuilderMenuBehavior)
            {
                // Don't add deck builder or deck editing menus
            }
            else
            {
                newPanelControllerStack.Add(panelController);
                if (panelController == this)
                    break;
            }
        }

        // Add new controller to stack and replace
        newPanelControllerStack.Add(newTopController);
        RootBehavior.ReplacePanelControllers(newPanelControllerStack, PanelControllerTransitionType.Left);
    }

    #endregion

    #endregion

    #region Internal 

    public void ResetBanners()
    {
        matchBanner.Hide();
        onlineBanner.Hide();
    }

    #region PanelControllerBehavior life cycle.

    public override void panelDidAppear(bool animated)
    {
        // The banners animate in only for a logged-out player and only when neither has been shown
        // yet. The second starts 0.2 seconds after the first.
        if (!CymeMexSettings.Instance.IsLoggedIn && !matchBanner.WasShown && !onlineBanner.WasShown)
        {
            matchBanner.Show(0f);
            onlineBanner.Show(.2f);
        }
    }

    public override void panelWillAppear(bool animated)
    {
        // When both banners were shown before, they snap to their final pose before the panel
        // appears, so returning to this menu does not replay the animation.
        if (!CymeMexSettings.Instance.IsLoggedIn && matchBanner.WasShown && onlineBanner.WasShown)
        {
            matchBanner.SetShown();
            onlineBanner.SetShown();
        }
    }

    #endregion

    #region IAuthenticationFlowDelgate

    void ResetAfterLogin()
    {
        // Accounts without upgraded privilege go to the upgrade panel. EntryLocationString tells
        // it which option led there.
        if (!CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled)
        {
            PanelControllerBehavior prefab =
                RootBehavior.AttachedObject.AddChild("MainMenuPrefabs/UpgradeAccountMenuPanel").GetComponent<PanelControllerBehavior>();

            (prefab as UpgradeAccountMenuBehavior).EntryLocationString =
                pressedPlayOnline ? "ChallengeFriends" : "FindAMatch";

            ReplaceStackAboveTitleMenu(prefab);

            // The banners are hidden, which clears WasShown, so they animate again on a later
            // logged-out visit.
            ResetBanners();
        }
        else
        {
            PanelControllerBehavior prefab = RootBehavior.AttachedObject.AddChild(
                pressedPlayOnline ? "MainMenuPrefabs/PlayOnlineMenuPanel" : "MainMenuPrefabs/MatchmakingMenuPanel").GetComponent<PanelControllerBehavior>();

            ReplaceStackAboveTitleMenu(prefab);

            ResetBanners();
        }
    }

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
        // Cancelling login pops the top panel to the right, as does cancelling the upgrade below.
        RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    }

    #endregion

    #region IUpgradeFlowDelegate

    public void OnUpgradeCompletion(UpgradeAccountMenuBehavior menuBehavior)
    {
    }

    public void OnUpgradeCancellation(UpgradeAccountMenuBehavior menuBehavior)
    {
        RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    }

    #endregion

    #endregion
}
