/*
 * Fills one row of a game list from a match and a row type, deciding which labels, icons, player
 * slots, series banners and scene background are visible. Button taps go to delegates that the
 * owner assigns. SetupWithMatch first finds the logged-in player's entry and the other players. A
 * switch on the row type then sets captions and alphas. Series matches go through SetUpGameSeries,
 * which calls SetUpSeriesBanner for each filled slot. Widgets are shown by raising alpha to 1 or
 * by activating game objects, and hidden by alpha 0 or by deactivating them.
 */
using System;
using System.Collections.Generic;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class GameListRowWidget : MonoBehaviour
{
    public delegate void OnPlayButton(GameListRowWidget rowWidget);

    public delegate void OnDeleteButton(GameListRowWidget rowWidget);

    public delegate void OnChatButton(GameListRowWidget rowWidget);

    /// <summary>
    /// Set by SetupWithMatch and exposed through Match, so tap handlers can tell which match the
    /// row represents.
    /// </summary>
    private AuthoritativeMatch authMatch;

    public OnPlayButton actionButtonDelegate;

    public OnDeleteButton deleteButtonDelegate;

    public OnDeleteButton chatButtonDelegate;

    public UIWidget doubleLabelWidget;

    public UIWidget singleLabelWidget;

    public UIWidget optionIconsWidget;

    public UIWidget doubleIconsWidget;

    public UIWidget singleIconWidget;

    public UIWidget deleteWidget;

    public UIWidget chatWidget;

    public UIWidget overallLabelWidget;

    public UIWidget seriesWidget;

    public UI2DSprite inviteBG;

    public UI2DSprite lobbyBG;

    public UI2DSprite cathedralBG;

    public UI2DSprite greatHallBG;

    public UI2DSprite pubBG;

    public UI2DSprite warRoomBG;

    public UI2DSprite warTentBG;

    public UI2DSprite highlightBackground;

    public UI2DSprite thickBorder;

    public UI2DSprite thinBorder;

    public UISprite doubleRulesIcon;

    public UISprite doubleTimerIcon;

    public UISprite singleRulesIcon;

    public UISprite chatNotificationIcon;

    public UIButton actionButton;

    public UIButton deleteButton;

    public UIButton chatButton;

    public UILabel actionButtonLabel;

    public UILabel deleteButtonLabel;

    public UILabel chatButtonLabel;

    public UILabel emptyListLabel;

    public UILabel doubleTopLabel;

    public UILabel doubleBottomLabel;

    public UILabel singleCenterLabel;

    public UILabel seriesTopLabel;

    public UIGrid seriesBannerGrid;

    public Sprite blueSeriesBanner;

    public Sprite redSeriesBanner;

    public Sprite greenSeriesBanner;

    public Sprite yellowSeriesBanner;

    public Sprite greySeriesBanner;

    /// <summary>
    /// Parallel arrays indexed by series slot. SetUpGameSeries takes seriesBannerSprites.Length as
    /// the slot count and uses the same index for the winner sprites and the labels, so the other
    /// two arrays need at least that many entries.
    /// </summary>
    public UI2DSprite[] seriesBannerSprites;

    public UI2DSprite[] seriesWinnerSprites;

    public UILabel[] seriesBannerLabels;

    /// <summary>
    /// Player slots are filled in order from the other players, and any slot beyond that count is
    /// deactivated.
    /// </summary>
    public List<GameListPlayerWidget> gamePlayers;

    public AuthoritativeMatch Match => authMatch;

    public GameListRowType GameType { get; set; }

    public void Awake()
    {
        ApplyStyleToPanel();
    }

    private void ApplyStyleToPanel()
    {
        doubleTopLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
        doubleBottomLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
        singleCenterLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
        seriesTopLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
        emptyListLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
        actionButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
        deleteButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
        chatButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
    }

    public void SetupWithMatch(AuthoritativeMatch aMatch, GameListRowType rowType, List<PlayerMatchEntry> pmeInfo = null)
    {
        authMatch = aMatch;
        GameType = rowType;
        // Stays null for offline rows. It is also null online when no entry matches the logged-in
        // user's service identifier, and SetUpGameSeries then leaves out the local banner.
        PlayerMatchEntry localPlayerMatchEntry = null;
        if (rowType != GameListRowType.Offline)
        {
            localPlayerMatchEntry = authMatch.PlayerMatchEntries
                .FirstOrDefault((PlayerMatchEntry x) => x.User.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier));
        }

        // Offline rows list only AI entries, meaning PlayerAIType is not NotAI. Online rows list
        // everyone except the logged-in user, taken from pmeInfo when it is given and from the
        // match otherwise.
        List<PlayerMatchEntry> otherPlayers = null;
        if (rowType == GameListRowType.Offline)
        {
            otherPlayers = authMatch.PlayerMatchEntries.Where((PlayerMatchEntry x) => x.PlayerAIType != AIType.NotAI).ToList();
        }
        else
        {
            otherPlayers = (pmeInfo ?? authMatch.PlayerMatchEntries)
                .Where((PlayerMatchEntry x) => !x.User.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier))
                .ToList();
        }

        switch (rowType)
        {
            // An invitation shows the host's name, the ACCEPT and DECLINE captions and the option
            // icons. It passes null as the local player, so the series banners list only the other
            // players.
            case GameListRowType.OnlineInvited:
                if (aMatch.GameSeries)
                {
                    SetUpGameSeries(null, otherPlayers);
                    seriesTopLabel.text = $"Invited By\n{aMatch.HostMatchEntry.User.Username}";
                }
                else
                {
                    singleLabelWidget.alpha = 1f;
                    singleCenterLabel.text = $"Invited By\n{aMatch.HostMatchEntry.User.Username}";
                }

                actionButtonLabel.text = "ACCEPT";
                deleteButtonLabel.text = "DECLINE";
                optionIconsWidget.alpha = 1f;
                doubleIconsWidget.alpha = 1f;
                // An option that is off stays visible but is dimmed to 0.4 alpha.
                doubleRulesIcon.alpha = (authMatch.TournamentRules ? 1f : 0.4f);
                doubleTimerIcon.alpha = (authMatch.TurnTimersEnabled ? 1f : 0.4f);
                // For example, with three slots and two other players, slots 0 and 1 are set up
                // with each player's Dead flag and slot 2 is deactivated.
                for (int k = 0; k < gamePlayers.Count; k++)
                {
                    if (k < otherPlayers.Count)
                    {
                        gamePlayers[k].SetUp(otherPlayers[k], otherPlayers[k].Dead);
                    }
                    else
                    {
                        gamePlayers[k].gameObject.SetActive(false);
                    }
                }

                inviteBG.gameObject.SetActive(true);
                break;
            case GameListRowType.OnlineLobbyCreated:
            case GameListRowType.OnlineLobbyWaiting:
                // Waiting lobbies show the creator and the inactive look, which is a thin border
                // and an inactive background. An in-progress series also swaps the delete button
                // for chat. Created lobbies only get a CANCEL caption and, for a series, banners.
                if (rowType == GameListRowType.OnlineLobbyWaiting)
                {
                    if (aMatch.GameSeries)
                    {
                        SetUpGameSeries(localPlayerMatchEntry, otherPlayers);
                        seriesTopLabel.text = $"Created By\n{aMatch.HostMatchEntry.User.Username}";
                        if (aMatch.IsInProgressSeries())
                        {
                            chatButtonLabel.text = "CHAT";
                            deleteWidget.alpha = 0f;
                            chatWidget.alpha = 1f;
                        }
                    }
                    else
                    {
                        singleLabelWidget.alpha = 1f;
                        singleCenterLabel.text = $"Created By\n{aMatch.HostMatchEntry.User.Username}";
                    }

                    deleteButtonLabel.text = "ABANDON";
                    thickBorder.alpha = 0f;
                    thinBorder.alpha = 1f;
                    highlightBackground.color = OrtusColors.GameRowBackgroundInactive;
                }
                else
                {
                    if (aMatch.GameSeries)
                    {
                        SetUpGameSeries(localPlayerMatchEntry, otherPlayers);
                    }

                    deleteButtonLabel.text = "CANCEL";
                }

                actionButtonLabel.text = "LOBBY";
                for (int m = 0; m < gamePlayers.Count; m++)
                {
                    if (m < otherPlayers.Count)
                    {
                        gamePlayers[m].SetUp(otherPlayers[m], otherPlayers[m].Dead);
                    }
                    else
                    {
                        gamePlayers[m].gameObject.SetActive(false);
                    }
                }

                // With no other players the empty-list hint is set, and the option icons are left
                // untouched.
                if (otherPlayers.Count == 0)
                {
                    emptyListLabel.text = "Visit the lobby to\nInvite Friends\nand Add A.I.";
                }
                else
                {
                    optionIconsWidget.alpha = 1f;
                    doubleIconsWidget.alpha = 1f;
                    doubleRulesIcon.alpha = (authMatch.TournamentRules ? 1f : 0.4f);
                    doubleTimerIcon.alpha = (authMatch.TurnTimersEnabled ? 1f : 0.4f);
                }

                lobbyBG.gameObject.SetActive(true);
                break;
            case GameListRowType.OnlineInProgressWaiting:
            case GameListRowType.OnlineInProgressYourTurn:
                // Only the waiting state takes the inactive look. Your-turn rows keep their
                // existing border and background.
                if (rowType == GameListRowType.OnlineInProgressWaiting)
                {
                    thickBorder.alpha = 0f;
                    thinBorder.alpha = 1f;
                    highlightBackground.color = OrtusColors.GameRowBackgroundInactive;
                }

                if (aMatch.GameSeries)
                {
                    SetUpGameSeries(localPlayerMatchEntry, otherPlayers);
                    // Shows the time since the last action, or the fallback text when
                    // DateTimeTimeSince returns null.
                    seriesTopLabel.text = CymeMex.Utilities.Shared.DateTimeExtension.DateTimeTimeSince(authMatch.LastActionDate) ?? "No actions yet!";
                }
                else
                {
                    doubleLabelWidget.alpha = 1f;
                    doubleTopLabel.text = CymeMex.Utilities.Shared.DateTimeExtension.DateTimeTimeSince(authMatch.LastActionDate) ?? "No actions yet!";
                    doubleBottomLabel.text = $"Round {authMatch.Round}";
                }

                actionButtonLabel.text = "RESUME";
                chatButtonLabel.text = "CHAT";
                // In-progress rows hide the delete button and show the chat button instead.
                deleteWidget.alpha = 0f;
                chatWidget.alpha = 1f;
                optionIconsWidget.alpha = 1f;
                doubleIconsWidget.alpha = 1f;
                doubleRulesIcon.alpha = (authMatch.TournamentRules ? 1f : 0.4f);
                doubleTimerIcon.alpha = (authMatch.TurnTimersEnabled ? 1f : 0.4f);
                for (int l = 0; l < gamePlayers.Count; l++)
                {
                    if (l < otherPlayers.Count)
                    {
                        gamePlayers[l].SetUp(otherPlayers[l], otherPlayers[l].Dead);
                    }
                    else
                    {
                        gamePlayers[l].gameObject.SetActive(false);
                    }
                }

                ShowBackgroundForScene(authMatch.SceneName);
                break;
            default:
                {
                    // Only offline rows are handled here. Any other row type not listed above
                    // leaves the row as it was.
                    if (rowType == GameListRowType.Offline)
                    {
                        CymeMex.Models.v1.Match match = authMatch.Match;
                        doubleLabelWidget.alpha = 1f;
                        // Falls back to the time since the start date when the last-action result
                        // is null.
                        doubleTopLabel.text = CymeMex.Utilities.Shared.DateTimeExtension.DateTimeTimeSince(match.LastActionDate()) ??
                                              CymeMex.Utilities.Shared.DateTimeExtension.DateTimeTimeSince(match.StartDate);
                        doubleBottomLabel.text = $"Round {match.CurrentRound()}";
                        actionButtonLabel.text = "RESUME";
                        deleteButtonLabel.text = "DELETE";
                        optionIconsWidget.alpha = 1f;
                        singleIconWidget.alpha = 1f;
                        singleRulesIcon.alpha = (match.IsTournamentRules ? 1f : 0.4f);
                        for (int i = 0; i < gamePlayers.Count; i++)
                        {
                            if (i < otherPlayers.Count)
                            {
                                // Offline death status comes from the match's DeadPlayers list,
                                // matched by service identifier, rather than from the entry's Dead
                                // flag.
                                gamePlayers[i].SetUp(otherPlayers[i], match.DeadPlayers.Any((CymeMex.Models.v1.IPlayer x) => x.UserServiceIdentifier.Equals(otherPlayers[i].User.ServiceIdentifier)));
                            }
                            else
                            {
                                gamePlayers[i].gameObject.SetActive(false);
                            }
                        }

                        ShowBackgroundForScene(authMatch.SceneName);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Activates the one background for the scene. Any other scene value leaves every scene
    /// background as it is.
    /// </summary>
    private void ShowBackgroundForScene(MatchSceneName sceneName)
    {
        switch (sceneName)
        {
            case MatchSceneName.Cathedral:
                cathedralBG.gameObject.SetActive(true);
                break;
            case MatchSceneName.GreatHall:
                greatHallBG.gameObject.SetActive(true);
                break;
            case MatchSceneName.Pub:
                pubBG.gameObject.SetActive(true);
                break;
            case MatchSceneName.WarRoom:
                warRoomBG.gameObject.SetActive(true);
                break;
            case MatchSceneName.WarTent:
                warTentBG.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Only in-progress rows use the chat notification. For other row types the call does nothing.
    /// </summary>
    public void SetUpChatNotification(bool showNotification)
    {
        if (GameType == GameListRowType.OnlineInProgressWaiting || GameType == GameListRowType.OnlineInProgressYourTurn)
        {
            if (showNotification)
            {
                chatNotificationIcon.alpha = 1f;
            }
            else
            {
                chatNotificationIcon.alpha = 0f;
            }
        }
    }

    /// <summary>
    /// Banners list the local player first when one is given, then the others, up to
    /// seriesBannerSprites.Length, and extra slots are deactivated. The winner marker goes on every
    /// slot tied at the highest SeriesPoints. Because num starts at 1, a player with 0 points never
    /// gets it. For example, points 2, 3, 3 give num 3 and markers on slots 1 and 2, while all
    /// zeros give no marker.
    /// </summary>
    public void SetUpGameSeries(PlayerMatchEntry localPlayer, List<PlayerMatchEntry> otherPlayers)
    {
        seriesWidget.alpha = 1f;
        List<PlayerMatchEntry> list = new List<PlayerMatchEntry>();
        if (localPlayer != null)
        {
            list.Add(localPlayer);
        }

        list.AddRange(otherPlayers);
        List<int> list2 = new List<int>();
        int num = 1;
        for (int i = 0; i < seriesBannerSprites.Length; i++)
        {
            if (i < list.Count)
            {
                SetUpSeriesBanner(list[i], i);
                if (list[i].SeriesPoints > num)
                {
                    num = list[i].SeriesPoints;
                    list2.Clear();
                    list2.Add(i);
                }
                else if (list[i].SeriesPoints == num)
                {
                    list2.Add(i);
                }
            }
            else
            {
                seriesBannerSprites[i].gameObject.SetActive(false);
            }
        }

        for (int j = 0; j < list2.Count; j++)
        {
            seriesWinnerSprites[list2[j]].alpha = 1f;
        }

        // Called after slots may have been deactivated, so the remaining banners are laid out
        // again.
        seriesBannerGrid.Reposition();
    }

    /// <summary>
    /// Any color other than blue, red, green or yellow gets the grey banner. The label shows the
    /// player's series points as text.
    /// </summary>
    public void SetUpSeriesBanner(PlayerMatchEntry pme, int index)
    {
        if (pme.PlayerColor == PlayerColor.Blue)
        {
            seriesBannerSprites[index].sprite2D = blueSeriesBanner;
        }
        else if (pme.PlayerColor == PlayerColor.Red)
        {
            seriesBannerSprites[index].sprite2D = redSeriesBanner;
        }
        else if (pme.PlayerColor == PlayerColor.Green)
        {
            seriesBannerSprites[index].sprite2D = greenSeriesBanner;
        }
        else if (pme.PlayerColor == PlayerColor.Yellow)
        {
            seriesBannerSprites[index].sprite2D = yellowSeriesBanner;
        }
        else
        {
            seriesBannerSprites[index].sprite2D = greySeriesBanner;
        }

        seriesBannerLabels[index].text = string.Empty + pme.SeriesPoints;
    }

    /// <summary>
    /// Each tap handler does nothing when no delegate is assigned.
    /// </summary>
    public void DidTapActionButton()
    {
        if (actionButtonDelegate != null)
        {
            actionButtonDelegate(this);
        }
    }

    public void DidTapDeleteButton()
    {
        if (deleteButtonDelegate != null)
        {
            deleteButtonDelegate(this);
        }
    }

    public void DidTapChatButton()
    {
        if (chatButtonDelegate != null)
        {
            chatButtonDelegate(this);
        }
    }
}
