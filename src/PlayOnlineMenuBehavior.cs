using System;
using System.Collections.Generic;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using UnityEngine;

/// <summary>
/// The player's online games with friends, as the server lists them: invitations, lobbies and games
/// in progress, reloaded each time the panel appears. The online analogue of SelectGameMenuBehavior:
/// a row accepts an invitation, opens a lobby or resumes a game; its second button declines,
/// cancels or abandons; chat opens the game's message board.
/// </summary>
public class PlayOnlineMenuBehavior : PanelControllerBehavior, IOrtusTableBehaviorDataSource
{
    private List<UIWidget> tableWidgetList;

    private OnlineGameNetworkController networkController;

    public OrtusTableBehavior gamesTable;

    public UILabel headerLabel;

    public UIButton backButton;

    public UIButton createGameButton;

    /// <summary>
    /// Built from the login state read on first use, as the lobby builds its own.
    /// </summary>
    private OnlineGameNetworkController NetworkController
    {
        get
        {
            if (networkController == null)
            {
                networkController = new OnlineGameNetworkController(CymeMexSettings.Instance.AuthToken, CymeMexSettings.Instance.LoggedInUser);
            }
            return networkController;
        }
    }

    public override void panelWillAppear(bool animated)
    {
        tableWidgetList = tableWidgetList ?? new List<UIWidget>();
    }

    public override void panelDidAppear(bool animated)
    {
        ReloadData();
    }

    private void Start()
    {
        StyleContent();
    }

    public void StyleContent()
    {
        createGameButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    }

    public override void DidPressAndroidBackButton()
    {
        DidTapBackButton();
    }

    public void DidTapBackButton()
    {
        PlayButtonPressSound();
        RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    }

    /// <summary>
    /// A private game for up to four, hosted by the player with the last used colour and deck; its
    /// lobby opens once the server has made it.
    /// </summary>
    public void DidTapCreateButton()
    {
        PlayButtonPressSound();
        PlayerMatchEntry host = new PlayerMatchEntry();
        host.User = CymeMexSettings.Instance.LoggedInUser;
        host.PlayerAIType = AIType.NotAI;
        host.PlayerColor = LastUsedColor();
        host.Deck = CymeMexSettings.Instance.LastSelectedDeck ?? PrebuiltDeckFactory.DefaultPlayerDeck();

        MatchSettings settings = new MatchSettings();
        settings.MatchSecurity = MatchSecurity.Private;
        settings.NumberOfPlayers = 4;
        settings.HostMatchEntry = host;

        OrtusProgressHUD.Instance.ShowProgressHUD("Creating game");
        var request = HTTPRequestBuilder.CreateMatchRequest(settings, CymeMexSettings.Instance.AuthToken, req =>
        {
            OrtusProgressHUD.Instance.HideProgressHUD();
            ShowLobby(req.MappingResult.Payload);
        }, req =>
        {
            OrtusProgressHUD.Instance.HideProgressHUD();
            req.TryHandleFailureWithAlerts();
        });
        InternetCheckerBehavior.Instance.QueueRequest(request);
    }

    /// <summary>
    /// ACCEPT joins with the last used colour and deck, then opens the lobby; LOBBY opens it;
    /// RESUME loads the game.
    /// </summary>
    public void DidTapPlayButton(GameListRowWidget rowWidget)
    {
        PlayButtonPressSound();
        AuthoritativeMatch match = rowWidget.Match;
        switch (rowWidget.GameType)
        {
            case GameListRowType.OnlineInvited:
                OrtusProgressHUD.Instance.ShowProgressHUD("Joining game");
                IFiniteDeck deck = CymeMexSettings.Instance.LastSelectedDeck ?? PrebuiltDeckFactory.DefaultPlayerDeck();
                NetworkController.JoinMatch(match, deck, LastUsedColor(), true, (outcome, joinedMatch) =>
                {
                    OrtusProgressHUD.Instance.HideProgressHUD();
                    if (outcome == RequestOutcomeType.Success)
                    {
                        ShowLobby(joinedMatch);
                    }
                });
                break;
            case GameListRowType.OnlineLobbyCreated:
            case GameListRowType.OnlineLobbyWaiting:
                ShowLobby(match);
                break;
            default:
                GameplayMatchLoaderBehavior.MatchToLoad = match;
                GameplayMatchLoaderBehavior.MatchTypeToLoad = AuthoritativeMatchType.ChallengeFriends;
                LoadingScreenManager.Instance.LoadGameScene(match.SceneName, string.Empty);
                break;
        }
    }

    /// <summary>
    /// DECLINE an invitation at once; CANCEL a hosted lobby or ABANDON a joined one once confirmed.
    /// </summary>
    public void DidTapDeleteButton(GameListRowWidget rowWidget)
    {
        PlayButtonPressSound();
        AuthoritativeMatch match = rowWidget.Match;
        if (rowWidget.GameType == GameListRowType.OnlineInvited)
        {
            DeclineInvite(match);
            return;
        }

        bool isHost = rowWidget.GameType == GameListRowType.OnlineLobbyCreated;
        AlertMenuEvents dismissEvent = new AlertMenuEvents();
        dismissEvent.DidDismissWithIndex += delegate (AlertMenuBehavior behavior, int index)
        {
            // Index 1 is OK, the second button.
            if (index == 1)
            {
                Action<RequestOutcomeType, AuthoritativeMatch> reload = (outcome, updatedMatch) =>
                {
                    OrtusProgressHUD.Instance.HideProgressHUD();
                    ReloadData();
                };
                if (isHost)
                {
                    OrtusProgressHUD.Instance.ShowProgressHUD("Canceling game");
                    NetworkController.CancelMatch(match, true, reload);
                }
                else
                {
                    OrtusProgressHUD.Instance.ShowProgressHUD("Leaving game");
                    NetworkController.UnjoinMatch(match, true, reload);
                }
            }
        };
        string question = isHost ? "Are you sure you want to cancel this game?" : "Are you sure you want to abandon this game?";
        AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", question, "CANCEL", "OK", dismissEvent);
    }

    /// <summary>
    /// Opens the game's message board, shared with its lobby and game log.
    /// </summary>
    public void DidTapChatButton(GameListRowWidget rowWidget)
    {
        PlayButtonPressSound();
        GameObject chatPanel = NGUIToolsExtras.AddChild(RootBehavior.AttachedObject, "MainMenuPrefabs/GameChatMenuPanel");
        GameChatMenuBehavior chatMenu = chatPanel.GetComponent<GameChatMenuBehavior>();
        chatMenu.MatchServiceIdentifier = rowWidget.Match.ServiceIdentifier;
        chatMenu.PlayerMatchEntries = rowWidget.Match.PlayerMatchEntries;
        RootBehavior.PushPanelController(chatMenu, PanelControllerTransitionType.Left);
    }

    public void ReloadData()
    {
        GetMatchesParameters parameters = new GetMatchesParameters();
        parameters.Invited = true;
        parameters.InLobby = true;
        parameters.InProgress = true;

        OrtusProgressHUD.Instance.ShowProgressHUD("Loading matches");
        var request = HTTPRequestBuilder.GetMatchesRequest(parameters, CymeMexSettings.Instance.AuthToken, req =>
        {
            OrtusProgressHUD.Instance.HideProgressHUD();
            UpdateTable(req.MappingResult.Payload);
        }, req =>
        {
            OrtusProgressHUD.Instance.HideProgressHUD();
            req.TryHandleFailureWithAlerts();
        });
        InternetCheckerBehavior.Instance.QueueRequest(request);
    }

    /// <summary>
    /// Rebuilds the rows: invitations, then lobbies (the player's own as created, others' as
    /// waiting), then games in progress (the player's turn or waiting); the rows shown before are
    /// destroyed.
    /// </summary>
    public void UpdateTable(GetMatchesResult result)
    {
        gamesTable.DataSource = this;
        foreach (UIWidget widget in tableWidgetList)
        {
            Destroy(widget.gameObject);
        }
        tableWidgetList.Clear();

        string localUser = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
        AddRows(result.Invited, result.LatestMessages, match => GameListRowType.OnlineInvited);
        AddRows(result.InLobby, result.LatestMessages, match =>
            match.IsLocalPlayerHost() ? GameListRowType.OnlineLobbyCreated : GameListRowType.OnlineLobbyWaiting);
        AddRows(result.InProgress, result.LatestMessages, match =>
            localUser.Equals(match.CurrentPlayerServiceIdentifier) ? GameListRowType.OnlineInProgressYourTurn : GameListRowType.OnlineInProgressWaiting);

        gamesTable.ReloadData(true);
    }

    private void AddRows(List<AuthoritativeMatch> matches, List<MatchMessage> latestMessages, Func<AuthoritativeMatch, GameListRowType> rowType)
    {
        if (matches == null)
        {
            return;
        }
        foreach (AuthoritativeMatch match in matches)
        {
            GameListRowWidget gameListRowWidget = this.AddChildBehaviorWithResourceName<GameListRowWidget>("MainMenuPrefabs/GameListRowWidget");
            gameListRowWidget.transform.localScale = Vector3.one;
            gameListRowWidget.actionButtonDelegate = DidTapPlayButton;
            gameListRowWidget.deleteButtonDelegate = DidTapDeleteButton;
            gameListRowWidget.chatButtonDelegate = DidTapChatButton;
            gameListRowWidget.SetupWithMatch(match, rowType(match));
            gameListRowWidget.SetUpChatNotification(HasUnreadMessage(match, latestMessages));
            tableWidgetList.Add(gameListRowWidget.GetComponent<UIWidget>());
        }
    }

    /// <summary>
    /// The game's latest message is unread when another player sent it and it is not the one last
    /// seen on this device.
    /// </summary>
    private bool HasUnreadMessage(AuthoritativeMatch match, List<MatchMessage> latestMessages)
    {
        MatchMessage latest = latestMessages == null ? null : latestMessages.FirstOrDefault(x => match.ServiceIdentifier.Equals(x.MatchServiceIdentifier));
        return latest != null
            && !CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier.Equals(latest.FromUserServiceIdentifier)
            && DatabaseManagerBehavior.Instance.IsMatchMessageNew(latest);
    }

    public int NumberOfRowsInTable(OrtusTableBehavior tableView)
    {
        return tableWidgetList.Count;
    }

    public UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index)
    {
        return tableWidgetList[index];
    }

    private void ShowLobby(AuthoritativeMatch match)
    {
        GameLobbyMenuBehavior lobby = GameLobbyMenuBehavior.CreateOnlineGameLobbyMenu(RootBehavior, match);
        RootBehavior.PushPanelController(lobby, PanelControllerTransitionType.Left);
    }

    private void DeclineInvite(AuthoritativeMatch match)
    {
        MatchInvite invite = new MatchInvite();
        invite.MatchServiceIdentifier = match.ServiceIdentifier;
        invite.UserServiceIdentifier = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;

        OrtusProgressHUD.Instance.ShowProgressHUD("Declining invite");
        var request = HTTPRequestBuilder.DeclineMatchInviteRequest(invite, CymeMexSettings.Instance.AuthToken, req =>
        {
            OrtusProgressHUD.Instance.HideProgressHUD();
            ReloadData();
        }, req =>
        {
            OrtusProgressHUD.Instance.HideProgressHUD();
            AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", AlertMessages.DeclineMatchInviteFail, "OK");
        });
        InternetCheckerBehavior.Instance.QueueRequest(request);
    }

    /// <summary>
    /// As the offline lobby picks it: the last used colour, blue if none.
    /// </summary>
    private static PlayerColor LastUsedColor()
    {
        PlayerColor color = CymeMexSettings.Instance.LastUsedPlayerColor;
        return color == PlayerColor.Unselected ? PlayerColor.Blue : color;
    }
}
