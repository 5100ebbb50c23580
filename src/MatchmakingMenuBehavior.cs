/*
 * Runs the matchmaking lobby panel. It restores the player-count choices and the leaderboard
 * state, then either offers to reconnect to an unfinished match or loads placement stats and
 * season history from the server. When the player searches, it runs a chain of queued HTTP
 * requests: request a match, confirm it, then poll every pollDelay seconds until a match arrives,
 * and finally load the game scene. Callbacks share connectionFailures, which allows one retry
 * before giving up. The shouldStopSearch, didStopSearch and didCancelSearch flags let a cancel
 * stop whichever callback in that chain runs next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using LitJson;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;

using UnityEngine;

/// <summary>
/// Also acts as the deck-selection delegate, so the deck picker reports back through DidSelectDeck
/// and DidCancelDeckSelection.
/// </summary>
public class MatchmakingMenuBehavior : PanelControllerBehavior, IDeckSelectionDelegate
{
  #region Interface exposed to designer
  public UIButton searchButton;

  public UIButton backButton;
  public UIButton previewButton;
  public UIButton deckButton;

  public UIButton ranked2Button;
  public UIButton ranked3Button;
  public UIButton ranked4Button;

  public UIButton unranked2Button;
  public UIButton unranked3Button;
  public UIButton unranked4Button;

  public MatchmakingButtonBehavior twoPlayerButton;
  public MatchmakingButtonBehavior threePlayerButton;
  public MatchmakingButtonBehavior fourPlayerButton;

  public UILabel deckLabel;

  public UILabel twoPlayerMatches;
  public UILabel twoPlayerCaption;
  public UILabel threePlayerMatches;
  public UILabel threePlayerCaption;
  public UILabel fourPlayerMatches;
  public UILabel fourPlayerCaption;

  public UILabel seasonLabel;

  public UI2DSprite twoPlayerCrown;
  public UI2DSprite threePlayerCrown;
  public UI2DSprite fourPlayerCrown;

  public Sprite goldCrown;
  public Sprite silverCrown;
  public Sprite bronzeCrown;
  public Sprite pencilCrown;
  #endregion

  #region Playable Setup
  /// <summary>
  /// Order matters here: the player-count buttons take their saved selections before RefreshButtons
  /// reads them, and leaderboardsData must exist before SetUpLeaderboardButtons indexes it. After
  /// that, a saved searching or in-game flag sends the panel down the reconnection path. Otherwise
  /// it goes straight to the placement summary.
  /// </summary>
  public void Start()
  {
    twoPlayerButton.SetUp(CymeMexSettings.Instance.Matchmaking2PlayerSelected, this);
    threePlayerButton.SetUp(CymeMexSettings.Instance.Matchmaking3PlayerSelected, this);
    fourPlayerButton.SetUp(CymeMexSettings.Instance.Matchmaking4PlayerSelected, this);

    // Built once and handed to the timed performer for every delayed poll, so each poll reruns
    // GetUpdatedRequestInfo and its shouldStopSearch check.
    pollingAction = () =>  {
      this.GetUpdatedRequestInfo();
    };
    StyleUI();

    RefreshButtons();

    // DateTime.MinValue means "not searching", so SearchDuration reports zero until a search
    // starts.
    searchingTime = DateTime.MinValue;
    InitializeLeaderboardData();
    SetUpLeaderboardButtons();
    // A stored season of 0 is skipped here, so the label stays as designed until the server
    // summary supplies a season.
    if (CymeMexSettings.Instance.LeaderboardLastSeenSeason != 0)
    {
      SetUpLeaderboardWarningLabel(CymeMexSettings.Instance.LeaderboardLastSeenSeason);
    }
    if (CymeMexSettings.Instance.PlayerSearchingMatchmaking || CymeMexSettings.Instance.PlayerInMatchmakingGame)
    {
      // reconnect to match in progress
      GetInProgressMatchInfo();
    }
    else
    {
      GetPlacementMatchesSummary();
    }
  }

  /// <summary>
  /// Seeds one entry per bracket, keyed 2, 3 and 4 players. A non-provisional player gets 0
  /// remaining matches, so the ranked buttons show until the server summary overwrites the counts.
  /// </summary>
  private void InitializeLeaderboardData()
  {
    bool isProvisional = CymeMexSettings.Instance.LoggedInPlayerIsProvisional;

    leaderboardsData = new System.Collections.Generic.Dictionary<LeaderboardPlayers, LeaderboardData>();

    LeaderboardData threeData;
    threeData = new LeaderboardData();
    threeData.playerCount = 2;
    threeData.matchesRemaining = isProvisional ? CymeMexSettings.Instance.GetLoggedInPlayerMatchesRemaining(2) : 0;
    leaderboardsData.Add(LeaderboardPlayers.TwoPlayer, threeData);

    threeData = new LeaderboardData();
    threeData.playerCount = 3;
    threeData.matchesRemaining = isProvisional ? CymeMexSettings.Instance.GetLoggedInPlayerMatchesRemaining(3) : 0;
    leaderboardsData.Add(LeaderboardPlayers.ThreePlayer, threeData);

    threeData = new LeaderboardData();
    threeData.playerCount = 4;
    threeData.matchesRemaining = isProvisional ? CymeMexSettings.Instance.GetLoggedInPlayerMatchesRemaining(4) : 0;
    leaderboardsData.Add(LeaderboardPlayers.FourPlayer, threeData);
  }

  private void StyleUI()
  {
    twoPlayerButton.button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    threePlayerButton.button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    fourPlayerButton.button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    searchButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    previewButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    deckButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    ranked2Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    ranked3Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    ranked4Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    unranked2Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    unranked3Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    unranked4Button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());

    deckLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());

    twoPlayerMatches.ApplyNewLabelStyle(NewLabelStyle.VeryLargeTextLabelStyle());
    threePlayerMatches.ApplyNewLabelStyle(NewLabelStyle.VeryLargeTextLabelStyle());
    fourPlayerMatches.ApplyNewLabelStyle(NewLabelStyle.VeryLargeTextLabelStyle());

    twoPlayerCaption.ApplyNewLabelStyle(NewLabelStyle.TinyTextLabelStyle());
    threePlayerCaption.ApplyNewLabelStyle(NewLabelStyle.TinyTextLabelStyle());
    fourPlayerCaption.ApplyNewLabelStyle(NewLabelStyle.TinyTextLabelStyle());
  }

  /// <summary>
  /// The season's month comes from OrtusMath, and the day shown is the month's length, the last
  /// day. For example, a season in a 31-day month reads "ENDS" followed by the uppercased month
  /// name and "31".
  /// </summary>
  private void SetUpLeaderboardWarningLabel(int curSeason)
  {
    DateTime curSeasonDate = OrtusMath.DateTimeFromSeason(curSeason);
    seasonLabel.text = "THE CURRENT SEASON ENDS " + curSeasonDate.ToString("MMMM").ToUpper() + " " + DateTime.DaysInMonth(curSeasonDate.Year, curSeasonDate.Month);
  }

  private void SetUpLeaderboardButtons()
  {

    this.SetUpLeaderboardButton(this.ranked2Button, this.unranked2Button, this.twoPlayerMatches, this.twoPlayerCaption, (this.leaderboardsData[LeaderboardPlayers.TwoPlayer]).matchesRemaining);
    this.SetUpLeaderboardButton(this.ranked3Button, this.unranked3Button, this.threePlayerMatches, this.threePlayerCaption, (this.leaderboardsData[LeaderboardPlayers.ThreePlayer]).matchesRemaining);
    this.SetUpLeaderboardButton(this.ranked4Button, this.unranked4Button, this.fourPlayerMatches, this.fourPlayerCaption, (this.leaderboardsData[LeaderboardPlayers.FourPlayer]).matchesRemaining);
  }

  /// <summary>
  /// More than zero placement matches left shows the unranked button with the count and a caption.
  /// The caption is singular for exactly 1 ("MATCH REMAINS") and plural otherwise. Zero or fewer
  /// shows the ranked button and leaves the labels unchanged.
  /// </summary>
  private void SetUpLeaderboardButton(UIButton rankedButton, UIButton unrankedButton, UILabel matchesLabel, UILabel captionLabel, int matchesRemaining)
  {
    if (matchesRemaining > 0)
    {
      rankedButton.gameObject.SetActive(false);
      unrankedButton.gameObject.SetActive(true);
      matchesLabel.text = string.Empty + matchesRemaining;
      if (matchesRemaining == 1)
      {
        captionLabel.text = "MATCH\nREMAINS";
      }
      else 
      {
        captionLabel.text = "MATCHES\nREMAIN";
      }
    }
    else 
    {
      rankedButton.gameObject.SetActive(true);
      unrankedButton.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Unfinished placement or a rank above 100 gives the pencil crown. Otherwise rank 1 is gold,
  /// 2–10 silver and 11–100 bronze. Rank 7 with no placement left gives silver.
  /// </summary>
  private void SetUpLeaderboardCrown(UI2DSprite crownSprite, int placementRemaing, int rank)
  {
    if (placementRemaing != 0 || rank > 100)
    {
      crownSprite.sprite2D = this.pencilCrown;
    }
    else if (rank == 1)
    {
      crownSprite.sprite2D = this.goldCrown;
    }
    else if (rank <= 10)
    {
      crownSprite.sprite2D = this.silverCrown;
    }
    else if (rank <= 100)
    {
      crownSprite.sprite2D = this.bronzeCrown;
    }
  }

  /// <summary>
  /// Persists the three toggles. The tournament-rules popup shows only the first time 2-player is
  /// turned on, because the settings flag is set before the popup.
  /// </summary>
  public void SaveButtonSettings()
  {
    CymeMexSettings.Instance.Matchmaking2PlayerSelected = twoPlayerButton.IsActive;
    CymeMexSettings.Instance.Matchmaking3PlayerSelected = threePlayerButton.IsActive;
    CymeMexSettings.Instance.Matchmaking4PlayerSelected = fourPlayerButton.IsActive;
    
    
    if (twoPlayerButton.IsActive && !CymeMexSettings.Instance.MatchmakingHasSelected2Player)
    {
      CymeMexSettings.Instance.MatchmakingHasSelected2Player = true;
      PopupPanelBehavior.Instance.ShowInformationalPopup(PopupPanelType.InfoTournamentRulesMatchmaking);
    }
  }
  
  /// <summary>
  /// Keeps the search button disabled while no bracket is selected, which is the same condition
  /// DidTapSearchButton rejects with an exception.
  /// </summary>
  public void RefreshButtons()
  {
    if (!twoPlayerButton.IsActive && !threePlayerButton.IsActive && !fourPlayerButton.IsActive)
      searchButton.isEnabled = false;
    else
      searchButton.isEnabled = true;
  }

  /// <summary>
  /// Needs selectedDeck to be non-null. panelWillAppear guarantees that by falling back to the
  /// default deck.
  /// </summary>
  private void RefreshDeckLabel()
  {
    deckLabel.text = selectedDeck.Name;
  }

  /// <summary>
  /// Counts the current day as remaining. In a 30-day month, day 21 gives 30 - 21 + 1 = 10, the
  /// first day the popup can appear. The popup shows at most once per calendar day, tracked by
  /// day-of-year plus year, so the same day in a new year still counts as new.
  /// </summary>
  private void SetUpLeaderboardWarningPopup()
  {
    DateTime currentSeasonDate = OrtusMath.GetCurrentSeasonTime();
    int daysRemaining = DateTime.DaysInMonth(currentSeasonDate.Year, currentSeasonDate.Month) - currentSeasonDate.Day + 1;
    if (daysRemaining <= 10)
    {
      if(CymeMexSettings.Instance.LeaderboardWarningLastSeenDay != currentSeasonDate.DayOfYear || CymeMexSettings.Instance.LeaderboardWarningLastSeenYear != currentSeasonDate.Year) {
        CymeMexSettings.Instance.LeaderboardWarningLastSeenDay = currentSeasonDate.DayOfYear;
        CymeMexSettings.Instance.LeaderboardWarningLastSeenYear = currentSeasonDate.Year;
        PopupPanelBehavior.Instance.ShowLeaderboardResetPopup(daysRemaining, currentSeasonDate.ToString("MMMM"));
      }
    }
  }

  public override void panelDidAppear(bool animated)
  {
  }

  public override void panelWillAppear(bool animated)
  {
    // Reads the deck from settings, not the field, so a deck chosen in the picker (stored in
    // settings by DidSelectDeck) is what shows when the panel returns.
    selectedDeck = CymeMexSettings.Instance.LastSelectedDeck;
    if (selectedDeck == null)
    {
      selectedDeck = PrebuiltDeckFactory.DefaultPlayerDeck();
    }
    this.RefreshDeckLabel();
    OrtusMessengerBehavior.Instance.SetPlayerStatus(UserStatus.InMatchmakingLobby);
  }

  public override void panelWillDisappear(bool animated)
  {
  }

  #endregion

  #region Logic

  #region In Progress Match Reconnection

  /// <summary>
  /// Asks the server for the player's current ranked match. Its callbacks decide between the
  /// reconnection popup and the normal placement-summary load.
  /// </summary>
  private void GetInProgressMatchInfo()
  {
    OrtusProgressHUD.Instance.ShowProgressHUD("Looking for Unfinished Match");
    ORHTTPRequest<MatchRequestResults> request = HTTPRequestBuilder.GetRankedMatchInfo(CymeMexSettings.Instance.AuthToken, UnsavedMatchInfoDidSucceed, UnsavedMatchInfoDidFail);
    InternetCheckerBehavior.Instance.QueueRequest(request);
  }

  /// <summary>
  /// A match counts as resumable only if the server returned one, it is not over, and the logged-in
  /// user's entry is not marked dead. In every other case both matchmaking flags are cleared and
  /// the lobby loads normally.
  /// </summary>
  private void UnsavedMatchInfoDidSucceed(ORHTTPRequest<MatchRequestResults> request)
  {
    this.connectionFailures = 0;
    MatchRequestResults results = request.MappingResult.Payload;

    if (results.Match != null && !results.Match.Match.IsGameOver()) // check if our match is still in progress
    {
      // If we're already dead in this game, don't reconnect to it
      if (!SafeLinq.Any(results.Match.PlayerMatchEntries, x => x.User.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier) && x.Dead))
      {
        OrtusProgressHUD.Instance.HideProgressHUD();
        CymeMexSettings.Instance.PlayerSearchingMatchmaking = false;
        CymeMexSettings.Instance.PlayerInMatchmakingGame = true;
        this.cachedMatch = results.Match;
        this.ShowReconnectionPopup();
        return;
      }
    }
    CymeMexSettings.Instance.PlayerSearchingMatchmaking = false;
    CymeMexSettings.Instance.PlayerInMatchmakingGame = false;
    this.GetPlacementMatchesSummary();
  }

  /// <summary>
  /// The first failure retries. The second failure gives up on reconnection and loads the placement
  /// summary instead, so the lobby still opens.
  /// </summary>
  private void UnsavedMatchInfoDidFail(ORHTTPRequest<MatchRequestResults> request)
  {
    this.connectionFailures++;
    if (this.connectionFailures > 1)
    {
      this.GetPlacementMatchesSummary();
    }
    else
    {
      this.GetInProgressMatchInfo();
    }
  }

  /// <summary>
  /// Clears isPendingReconnect so the popup's reconnect button accepts a fresh tap.
  /// </summary>
  private void ShowReconnectionPopup()
  {
    PopupPanelBehavior.Instance.ShowMatchmakingPopup(this);
    this.isPendingReconnect = false;
  }

  /// <summary>
  /// The analytics call reads cachedMatch's entries before the field is cleared below, so these
  /// steps must keep this order. The summary reload runs only after the forfeit reports an outcome.
  /// </summary>
  public void DidPressAbandonMatchButton()
  {
    Action<RequestOutcomeType> afterLobbyRemoval = outcome =>
    {
      this.GetPlacementMatchesSummary();
    };

    ForfeitHelper.ForfeitMatch(this.cachedMatch, false, afterLobbyRemoval);
    OrtusAnalytics.GameForfeit(AuthoritativeMatchType.Matchmaking, cachedMatch.PlayerMatchEntries.Count);
    CymeMexSettings.Instance.PlayerInMatchmakingGame = false;
    this.cachedMatch = null;
    PopupPanelBehavior.Instance.HidePopup();
  }

  /// <summary>
  /// isPendingReconnect blocks repeat taps while the state request is in flight. It is reset only
  /// on failure, because success goes on to load the game scene.
  /// </summary>
  public void DidPressReconnectToMatchButton()
  {
    if (!this.isPendingReconnect)
    {
      isPendingReconnect = true;
      OrtusProgressHUD.Instance.ShowProgressHUD("Reconnecting to game");
      ORHTTPRequest<AuthoritativeMatch> request = HTTPRequestBuilder.GetMatchStateRequest(this.cachedMatch, CymeMexSettings.Instance.AuthToken, requestResponse =>
      {
        OrtusProgressHUD.Instance.HideProgressHUD();
        this.HandleMatchReceipt(requestResponse.MappingResult.Payload, true);
      }, requestResponse =>
      {
        OrtusProgressHUD.Instance.HideProgressHUD();
        requestResponse.TryHandleFailureWithAlerts();
        isPendingReconnect = false;
      });
      InternetCheckerBehavior.Instance.QueueRequest(request);
    }
  }
  #endregion

  #region Leaderboards Initialization

  /// <summary>
  /// Its success handler refreshes all three brackets and then chains into last-season checks. Two
  /// failures in a row leave the panel.
  /// </summary>
  private void GetPlacementMatchesSummary()
  {
    OrtusProgressHUD.Instance.ShowProgressHUD("Retrieving stats");
    ORHTTPRequest<LeaderboardPlacementSummary> request = HTTPRequestBuilder.GetPlacementSummary(CymeMexSettings.Instance.AuthToken, GetPlacementMatchesSuccess, GetPlacementMatchesFailure);
    InternetCheckerBehavior.Instance.QueueRequest(request);
  }

  /// <summary>
  /// Each bracket's remaining count is written to the dictionary entry and to settings, and a count
  /// of zero can award that bracket's leaderboard achievement. The three counts are summed, and a
  /// sum of zero marks the player non-provisional.
  /// </summary>
  private void GetPlacementMatchesSuccess(ORHTTPRequest<LeaderboardPlacementSummary> request)
  {
    connectionFailures = 0;
    int maxMatchesRemaining = 0;

    LeaderboardPlacementSummary summary = request.MappingResult.Payload;

    LeaderboardData twoData = this.leaderboardsData[LeaderboardPlayers.TwoPlayer];
    twoData.matchesRemaining = summary.TwoPlayerPlacementMatchesRemaining;
    this.leaderboardsData[LeaderboardPlayers.TwoPlayer] = twoData;
    maxMatchesRemaining += twoData.matchesRemaining;
    CymeMexSettings.Instance.SetLoggedInPlayerMatchesRemaining(2, twoData.matchesRemaining);
    if (OrtusSteamManager.Instance.ShouldSendSteamAchievement && twoData.matchesRemaining == 0)
    {
      OrtusSteamManager.Instance.SetAchievement(AchievementType.Enter2PLeaderboards);
    }

    LeaderboardData threeData = this.leaderboardsData[LeaderboardPlayers.ThreePlayer];
    threeData.matchesRemaining = summary.ThreePlayerPlacementMatchesRemaining;
    this.leaderboardsData[LeaderboardPlayers.ThreePlayer] = threeData;
    maxMatchesRemaining += threeData.matchesRemaining;
    CymeMexSettings.Instance.SetLoggedInPlayerMatchesRemaining(3, threeData.matchesRemaining);
    if (OrtusSteamManager.Instance.ShouldSendSteamAchievement && threeData.matchesRemaining == 0)
    {
      OrtusSteamManager.Instance.SetAchievement(AchievementType.Enter3PLeaderboards);
    }

    LeaderboardData fourData = this.leaderboardsData[LeaderboardPlayers.FourPlayer];
    fourData.matchesRemaining = summary.FourPlayerPlacementMatchesRemaining;
    this.leaderboardsData[LeaderboardPlayers.FourPlayer] = fourData;
    maxMatchesRemaining += fourData.matchesRemaining;
    CymeMexSettings.Instance.SetLoggedInPlayerMatchesRemaining(4, fourData.matchesRemaining);
    if (OrtusSteamManager.Instance.ShouldSendSteamAchievement && fourData.matchesRemaining == 0)
    {
      OrtusSteamManager.Instance.SetAchievement(AchievementType.Enter4PLeaderboards);
    }

    if (maxMatchesRemaining == 0)
    {
      CymeMexSettings.Instance.LoggedInPlayerIsProvisional = false;
    }
    else
    {
      CymeMexSettings.Instance.LoggedInPlayerIsProvisional = true;
    }

    SetUpLeaderboardButtons();
    SetUpLeaderboardCrown(this.twoPlayerCrown, summary.TwoPlayerPlacementMatchesRemaining, summary.TwoPlayerLeaderboardRanking);
    SetUpLeaderboardCrown(this.threePlayerCrown, summary.ThreePlayerPlacementMatchesRemaining, summary.ThreePlayerLeaderboardRanking);
    SetUpLeaderboardCrown(this.fourPlayerCrown, summary.FourPlayerPlacementMatchesRemaining, summary.FourPlayerLeaderboardRanking);
    int curSeason = summary.LeaderboardSeason;
    SetUpLeaderboardWarningLabel(curSeason);
    
    // -1 in settings means no season has been seen yet, so the previous season is checked. For
    // example, curSeason 5 gives lastSeason 4 and fetches season 4's standings. A stored value
    // equal to curSeason skips the fetch.
    int lastSeason = CymeMexSettings.Instance.LeaderboardLastSeenSeason;
    if (lastSeason == -1)
    {
      lastSeason = curSeason - 1;
    }
    
    if (lastSeason >= 0 && lastSeason < curSeason)
    {
      this.GetLastSeasonStandings(lastSeason, curSeason);
    }
    else
    {
      // The progress HUD is hidden only on this branch. On the other branch it stays up until
      // GetLastSeasonStandings' callbacks hide it.
      OrtusProgressHUD.Instance.HideProgressHUD();
      CymeMexSettings.Instance.LeaderboardLastSeenSeason = curSeason;
      SetUpLeaderboardWarningPopup();
    }
  }

  /// <summary>
  /// After a second consecutive failure the lobby can't show stats, so it alerts, pops this panel
  /// and sets the player's status back to in menus.
  /// </summary>
  private void GetPlacementMatchesFailure(ORHTTPRequest<LeaderboardPlacementSummary> request)
  {
    this.connectionFailures++;
    if (this.connectionFailures > 1)
    {
      OrtusProgressHUD.Instance.HideProgressHUD();
      request.TryHandleFailureWithAlerts();
      RootBehavior.DelayedPopPanelController(PanelControllerTransitionType.Right);
      OrtusMessengerBehavior.Instance.SetPlayerStatus(UserStatus.InMenus);
    }
    else
    {
      this.GetPlacementMatchesSummary();
    }
  }

  /// <summary>
  /// lastSeason and currentSeason are captured in the lambdas so a retry re-requests the same
  /// season.
  /// </summary>
  private void GetLastSeasonStandings(int lastSeason, int currentSeason)
  {
    OrtusProgressHUD.Instance.ShowProgressHUD("Retrieving history");
    LeaderboardPlacementSummary placementSummary = new LeaderboardPlacementSummary();
    placementSummary.LeaderboardSeason = lastSeason;
    ORHTTPRequest<LeaderboardPlacementSummary> request = HTTPRequestBuilder.GetPlacementSummaryForSeason(placementSummary, CymeMexSettings.Instance.AuthToken, req => GetLastSeasonSuccess(req, lastSeason, currentSeason), req => GetLastSeasonFailure(req, lastSeason, currentSeason));
    InternetCheckerBehavior.Instance.QueueRequest(request);
  }

  /// <summary>
  /// Stores currentSeason as seen, so the season popup shows at most once per season change. It
  /// shows when at least one bracket had finished placement in last season's summary. Otherwise the
  /// month-end warning is considered instead.
  /// </summary>
  private void GetLastSeasonSuccess(ORHTTPRequest<LeaderboardPlacementSummary> request, int lastSeason, int currentSeason)
  {
    connectionFailures = 0;
    OrtusProgressHUD.Instance.HideProgressHUD();
    CymeMexSettings.Instance.LeaderboardLastSeenSeason = currentSeason;

    LeaderboardPlacementSummary summary = request.MappingResult.Payload;

    if (summary.TwoPlayerPlacementMatchesRemaining == 0 || summary.ThreePlayerPlacementMatchesRemaining == 0 || summary.FourPlayerPlacementMatchesRemaining == 0)
    {
      PopupPanelBehavior.Instance.ShowLeaderboardSeasonPopup(summary);
    }
    else
    {
      this.SetUpLeaderboardWarningPopup();
    }

  }

  /// <summary>
  /// LeaderboardLastSeenSeason is left unchanged on final failure, so the next visit to the lobby
  /// asks for the history again.
  /// </summary>
  private void GetLastSeasonFailure(ORHTTPRequest<LeaderboardPlacementSummary> request, int lastSeason, int currentSeason)
  {
    connectionFailures++;
    if (connectionFailures > 1)
    {
      OrtusProgressHUD.Instance.HideProgressHUD();
      request.TryHandleFailureWithAlerts();
    }
    else
    {
      GetLastSeasonStandings(lastSeason, currentSeason);
    }
  }

  /// <summary>
  /// transitionDirection is passed through to the popup. 0 opens it fresh, and -1 or 1 slide from
  /// an already open leaderboard popup.
  /// </summary>
  private void GetLeaderboardDataForType(LeaderboardPlayers players, int transitionDirection = 0)
  {
    OrtusProgressHUD.Instance.ShowProgressHUD("Retrieving leaderboard");
    Leaderboard query = new Leaderboard();
    query.NumPlayers = players;
    //Get leaderboard of relevant size
    ORHTTPRequest<Leaderboard> request =
      HTTPRequestBuilder.GetLeaderboard(query,
                                        CymeMexSettings.Instance.AuthToken,
                                        req => GetLeaderboardDataSuccess(req, transitionDirection),
                                        req => GetLeaderboardDataFailure(req, transitionDirection));
    InternetCheckerBehavior.Instance.QueueRequest(request);
  }

  private void GetLeaderboardDataSuccess(ORHTTPRequest<Leaderboard> request, int transitionDirection)
  {
    OrtusProgressHUD.Instance.HideProgressHUD();

    Leaderboard results = request.MappingResult.Payload;
    // The response's own NumPlayers picks the entry to update, so the result lands in the bracket
    // the server reports.
    LeaderboardData data = this.leaderboardsData[results.NumPlayers];
    List<User> globalRank = results.TopTenUsers;
    data.globalList = globalRank;
    data.globalRanking = results.LeaderboardRank;
    
    List<User> friendRank = results.Friends;
    data.friendList = friendRank;
    // friendRanking is 1-based. A user at list index 0 gets rank 1. If the user is absent from the
    // friends list, the entry's previous friendRanking stays.
    if (SafeLinq.Any(friendRank, x => x.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier)))
    {
      data.friendRanking = friendRank.FindIndex(x => x.ServiceIdentifier.Equals(CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier)) + 1;
    }
    leaderboardsData[results.NumPlayers] = data;
    
    this.ShowLeaderboard(results.NumPlayers, transitionDirection);
  }

  private void GetLeaderboardDataFailure(ORHTTPRequest<Leaderboard> request, int transitionDirection)
  {
    OrtusProgressHUD.Instance.HideProgressHUD();
    request.TryHandleFailureWithAlerts();
    // Only a sliding transition has a leaderboard popup already open, so only then is it closed
    // after the alert.
    if (transitionDirection != 0)
    {
      PopupPanelBehavior.Instance.HidePopup();
    }
  }

   #endregion

  private void ShowLeaderboard(LeaderboardPlayers players, int transitionDirection = 0)
  {
    PopupPanelBehavior.Instance.ShowLeaderboardPopup(leaderboardsData[players], this, transitionDirection);
  }

  /// <summary>
  /// The int is cast straight to LeaderboardPlayers, so it must name one of the three keys or the
  /// lookup throws. Cached data (a non-null globalList) is shown without a request. isRight maps to
  /// direction -1, otherwise 1.
  /// </summary>
  public void TransitionToLeaderboard(int playerCount, bool isRight)
  {
    LeaderboardData data = leaderboardsData[(LeaderboardPlayers)playerCount];
    if (data.globalList != null)
    {
      PopupPanelBehavior.Instance.ShowLeaderboardPopup(data, this, isRight ? -1 : 1);
    }
    else
    {
      this.GetLeaderboardDataForType((LeaderboardPlayers)playerCount, isRight ? -1 : 1);
    }
  }

  public override void DidPressAndroidBackButton()
  {
    DidTapBackButton();
  }

  public void DidTapBackButton()
  {
    PlayButtonPressSound();
    RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    OrtusMessengerBehavior.Instance.SetPlayerStatus(UserStatus.InMenus);
  }

  public void DidTapPreviewButton()
  {
    PlayButtonPressSound();
    DeckPreviewPanelBehavior.ShowDeckPreviewPanel(selectedDeck);
  }

  public void DidTapDeckButton()
  {
    PlayButtonPressSound();
    // The prefab's PanelControllerBehavior is cast to CustomDeckSelectionMenuBehavior, so a
    // different component type throws here. Setting Delegate routes the picker's result back to
    // this panel.
    GameObject deckSelectorObj = NGUIToolsExtras.AddChild(RootBehavior.AttachedObject, "MainMenuPrefabs/CustomDeckSelectionPanel");
    CustomDeckSelectionMenuBehavior deckSelector = (CustomDeckSelectionMenuBehavior)deckSelectorObj.GetComponent<PanelControllerBehavior>();
    deckSelector.Delegate = this;

    RootBehavior.PushPanelController(deckSelector, PanelControllerTransitionType.Left);
  }

  public void DidTap2PlayerLeaderboardButton()
  {
    PlayButtonPressSound();
    if (leaderboardsData[LeaderboardPlayers.TwoPlayer].globalList == null)
    {
      GetLeaderboardDataForType(LeaderboardPlayers.TwoPlayer, 0);
    }
    else
    {
      this.ShowLeaderboard(LeaderboardPlayers.TwoPlayer);
    }
  }

  public void DidTap3PlayerLeaderboardButton()
  {
    PlayButtonPressSound();
    if (leaderboardsData[LeaderboardPlayers.ThreePlayer].globalList == null)
    {
      GetLeaderboardDataForType(LeaderboardPlayers.ThreePlayer, 0);
    }
    else
    {
      this.ShowLeaderboard(LeaderboardPlayers.ThreePlayer);
    }
  }

  public void DidTap4PlayerLeaderboardButton()
  {
    PlayButtonPressSound();
    if (leaderboardsData[LeaderboardPlayers.FourPlayer].globalList == null)
    {
      GetLeaderboardDataForType(LeaderboardPlayers.FourPlayer, 0);
    }
    else
    {
      this.ShowLeaderboard(LeaderboardPlayers.FourPlayer);
    }
  }

  /// <summary>
  /// Writes settings as well as the field because panelWillAppear rebuilds selectedDeck from
  /// settings.
  /// </summary>
  public void SelectDeck(IFiniteDeck deck)
  {
    CymeMexSettings.Instance.LastSelectedDeck = deck;
    selectedDeck = deck;

    RootBehavior.PopToPanel(this, PanelControllerTransitionType.Right);
  }

  public void DidSelectDeck(CustomDeckSelectionMenuBehavior menuBehavior, IFiniteDeck deck)
  {
    CymeMexSettings.Instance.LastSelectedDeck = deck;
    selectedDeck = deck;

    RootBehavior.PopToPanel(this, PanelControllerTransitionType.Right);
  }

  public void DidCancelDeckSelection(CustomDeckSelectionMenuBehavior menuBehavior)
  {
    RootBehavior.PopToPanel(this, PanelControllerTransitionType.Right);
  }

  /// <summary>
  /// Both exceptions guard states the UI should prevent: a null deck, which panelWillAppear
  /// replaces with the default, and no bracket selected, which RefreshButtons blocks. The request
  /// is cached because confirm, poll and cancel all reuse it.
  /// </summary>
  public void DidTapSearchButton()
  {
    PlayButtonPressSound();
    if (selectedDeck == null)
    {
      throw new Exception("should have deck pre-selected for search");
    }
    bool twoPlayerSelected = twoPlayerButton.IsActive;
    bool threePlayerSelected = threePlayerButton.IsActive;
    bool fourPlayerSelected = fourPlayerButton.IsActive;
    
    if (!twoPlayerSelected && !threePlayerSelected && !fourPlayerSelected)
    {
      throw new Exception("should have at least one game mode selected for search");
    }

    MatchRequest matchReq = new MatchRequest();
    matchReq.TwoPlayerMatch = twoPlayerSelected;
    matchReq.ThreePlayerMatch = threePlayerSelected;
    matchReq.FourPlayerMatch = fourPlayerSelected;
    matchReq.Deck = selectedDeck;
    matchReq.UserServiceIdentifier = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
    
    this.cachedMatchRequest = matchReq;
    
    // Flags are reset before StartSearch so a stop left over from an earlier cancel does not end
    // this search at once, and so the retry budget starts at zero.
    CymeMexSettings.Instance.PlayerSearchingMatchmaking = true;
    this.shouldStopSearch = false;
    this.connectionFailures = 0;
    this.StartSearch();
    
    // Builds the poll screen's caption. Examples: 2+3 gives "2-3 Players", 2+4 gives "2,4
    // Players", all three give "2-4 Players", and 3+4 gives "3-4 Players".
    String descriptor = string.Empty;
    if (twoPlayerSelected)
    {
      descriptor = "2";
      if (threePlayerSelected && fourPlayerSelected)
      {
        descriptor += "-4";
      }
      else if (threePlayerSelected)
      {
        descriptor += "-3";
      }
      else if (fourPlayerSelected)
      {
        descriptor += ",4";
      }
    }
    else
    {
      if (threePlayerSelected && fourPlayerSelected)
      {
        descriptor = "3-4";
      }
      else if (threePlayerSelected)
      {
        descriptor = "3";
      }
      else if (fourPlayerSelected)
      {
        descriptor = "4";
      }
    }
    descriptor += " Players";
    
    this.searchingTime = DateTime.UtcNow;
    
    GameObject pollMenuObj = NGUIToolsExtras.AddChild(RootBehavior.AttachedObject, "MainMenuPrefabs/MatchmakingPollMenuPanel");
    this.matchmakingPollMenu = pollMenuObj.GetComponent<MatchmakingPollMenuBehavior>();
    matchmakingPollMenu.SetUp(this, descriptor, selectedDeck.Name);
    
    RootBehavior.PushPanelController(matchmakingPollMenu, PanelControllerTransitionType.Left);
    OrtusAnalytics.MatchmakingSearch(twoPlayerSelected, threePlayerSelected, fourPlayerSelected);
  }

  /// <summary>
  /// The cancel runs in two halves: the server cancel request (didCancelSearch) and the search
  /// chain noticing shouldStopSearch in its next callback (didStopSearch). Both completion flags
  /// start false here so WaitForCancel can watch them.
  /// </summary>
  public void DidPressCancelButton()
  {
    this.shouldStopSearch = true;
    this.didStopSearch = false;
    this.didCancelSearch = false;
    this.cancelConnectionFailures = 0;
    this.CancelMatchRequest();
    RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    this.StartCoroutine(this.WaitForCancel());
    OrtusAnalytics.MatchmakingCancel(this.SearchDuration.TotalMinutes);
  }

  /// <summary>
  /// Keeps the "Canceling search" HUD up until both halves report done, or for at most 10 seconds
  /// of frame time, whichever comes first.
  /// </summary>
  private IEnumerator WaitForCancel()
  {
    OrtusProgressHUD.Instance.ShowProgressHUD("Canceling search");
    float timeToWait = 10;
    float time = 0;
    while ((!this.didCancelSearch || !this.didStopSearch) && time < timeToWait)
    {
      time += Time.deltaTime;
      yield return null;
    }
    OrtusProgressHUD.Instance.HideProgressHUD();
  }

  /// <summary>
  /// Ends the chain without queuing anything further and lets the device sleep again.
  /// </summary>
  private void StopSearch()
  {
    didStopSearch = true;
    Screen.sleepTimeout = SleepTimeout.SystemSetting;
  }

  /// <summary>
  /// The screen is kept awake while the search chain runs. StopSearch, CancelMatchRequest and
  /// HandleMatchReceipt restore the system setting.
  /// </summary>
  private void StartSearch()
  {
    
    if (this.shouldStopSearch) {
      this.StopSearch();
      return;
    }
    ORHTTPRequest<MatchRequest> request = HTTPRequestBuilder.RequestRankedMatch(this.cachedMatchRequest, CymeMexSettings.Instance.AuthToken, this.StartSearchDidSucceed, this.StartSearchDidFail);
    InternetCheckerBehavior.Instance.QueueRequest(request);
    
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
  }

  /// <summary>
  /// The server's returned request replaces the cached one, so later confirm, poll and cancel calls
  /// send the server's current state.
  /// </summary>
  private void StartSearchDidSucceed(ORHTTPRequest<MatchRequest> request)
  {
    if (shouldStopSearch)
    {
      StopSearch();
      return;
    }
    MatchRequest newRequestState = request.MappingResult.Payload;
    this.cachedMatchRequest = newRequestState;

    connectionFailures = 0;

    if (newRequestState.PendingConfirmation)
    {
      //therefore confirming
      ConfirmMatchRequest();
    }
    else
    {
      //in case of when first search, but for some reason the user does not need 
      //confirmation.
      GetUpdatedRequestInfo();
    }
  }

  /// <summary>
  /// One retry, then a second consecutive failure alerts and cancels. For example, a first failure
  /// makes connectionFailures 1 and retries, and the next makes it 2 and gives up.
  /// </summary>
  private void StartSearchDidFail(ORHTTPRequest<MatchRequest> request)
  {
    if (shouldStopSearch)
    {
      StopSearch();
      return;
    }
    connectionFailures++;
    if (connectionFailures > 1)
    {
      ShowAlertAndCancelMatch(request);
    }
    else
    {
      StartSearch();
    }
  }

  private void ConfirmMatchRequest()
  {
    ORHTTPRequest<MatchRequestResults> request = HTTPRequestBuilder.ConfirmMatchRequest(this.cachedMatchRequest, CymeMexSettings.Instance.AuthToken, this.ConfirmMatchRequestDidSucceed, this.ConfirmMatchRequestDidFail);
    InternetCheckerBehavior.Instance.QueueRequest(request);
  }

  /// <summary>
  /// A match in the payload means the search is done. A request alone means still waiting, so a
  /// poll is scheduled after pollDelay. A payload with neither is treated as a protocol error and
  /// throws.
  /// </summary>
  private void ConfirmMatchRequestDidSucceed(ORHTTPRequest<MatchRequestResults> request)
  {
    if (this.shouldStopSearch)
    {
      this.StopSearch();
      return;
    }
    connectionFailures = 0;
    
    MatchRequestResults results = request.MappingResult.Payload;
    
    if (results.Match != null)
    {
      //connected
      HandleMatchReceipt(results.Match);
    }
    else if (results.Request != null)
    {
      //not connected
      OrtusTimedActionPerformerBehavior.PerformCallbackInSeconds(this.pollingAction, pollDelay);
    }
    else
    {
      throw new Exception("got an unexpected data type back from server when checking on ranked match search");
    }
  }

  private void ConfirmMatchRequestDidFail(ORHTTPRequest<MatchRequestResults> request)
  {
    if (this.shouldStopSearch)
    {
      this.StopSearch();
      return;
    }
    connectionFailures++;
    if (connectionFailures > 1)
    {
      ShowAlertAndCancelMatch(request);
    }
    else
    {
      this.ConfirmMatchRequest();
    }
  }

  private void GetUpdatedRequestInfo()
  {
    if (this.shouldStopSearch)
    {
      this.StopSearch();
      return;
    }
    ORHTTPRequest<MatchRequestResults> request = HTTPRequestBuilder.GetRankedMatchInfo(CymeMexSettings.Instance.AuthToken, this.PollRequestDidSucceed, this.PollRequestDidFail);
    InternetCheckerBehavior.Instance.QueueRequest(request);
  }

  /// <summary>
  /// While the request is not pending confirmation, polling continues every pollDelay seconds, and
  /// the poll screen's pending state is cleared once the request is not awaiting other players'
  /// confirmations. When confirmation is pending, the poll screen is flagged and this client
  /// confirms.
  /// </summary>
  private void PollRequestDidSucceed(ORHTTPRequest<MatchRequestResults> request)
  {
    if (shouldStopSearch)
    {
      StopSearch();
      return;
    }
    connectionFailures = 0;
    MatchRequestResults results = request.MappingResult.Payload;
    if (results.Match != null)
    {
      HandleMatchReceipt(results.Match);
      
    }
    else if (results.Request != null)
    {
      if (!results.Request.PendingConfirmation)
      {
        OrtusTimedActionPerformerBehavior.PerformCallbackInSeconds(pollingAction, pollDelay);
        if (!results.Request.AwaitingPlayerConfirmations)
        {
          this.matchmakingPollMenu.SetPendingConfirmation(false);
        }
      }
      else
      {
        this.matchmakingPollMenu.SetPendingConfirmation(true);
        ConfirmMatchRequest();
      }
    }
    else
    {
      throw new Exception("got an unexpected data type back from server when checking on ranked match search");
    }
  }

  private void PollRequestDidFail(ORHTTPRequest<MatchRequestResults> request)
  {
    if (shouldStopSearch)
    {
      StopSearch();
      return;
    }
    connectionFailures++;
    if (connectionFailures > 1)
    {
      ShowAlertAndCancelMatch(request);
    }
    else
    {
      GetUpdatedRequestInfo();
    }
  }

  /// <summary>
  /// Clearing searchingTime first makes SearchDuration read zero from here on. The cached request
  /// object itself is sent, after its user identifier is set again.
  /// </summary>
  private void CancelMatchRequest()
  {
    searchingTime = DateTime.MinValue;
    MatchRequest cancelRequest = this.cachedMatchRequest;
    cancelRequest.UserServiceIdentifier = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
    ORHTTPRequest<JsonData> request = HTTPRequestBuilder.CancelRankedMatch(cancelRequest, CymeMexSettings.Instance.AuthToken, this.CancelRequestDidSucceed, this.CancelRequestDidFail);
    InternetCheckerBehavior.Instance.QueueRequest(request);
    
    Screen.sleepTimeout = SleepTimeout.SystemSetting;
  }

  private void CancelRequestDidSucceed(ORHTTPRequest<JsonData> request)
  {
    this.cancelConnectionFailures = 0;
    this.didCancelSearch = true;
    CymeMexSettings.Instance.PlayerSearchingMatchmaking = false;
  }

  /// <summary>
  /// Uses its own failure counter so cancel retries don't affect the search chain's count. After
  /// the second failure, cancel is reported done anyway so WaitForCancel can finish.
  /// </summary>
  private void CancelRequestDidFail(ORHTTPRequest<JsonData> request)
  {
    this.cancelConnectionFailures++;
    if (cancelConnectionFailures > 1)
    {
      this.didCancelSearch = true;
    }
    else
    {
      CancelMatchRequest();
    }
  }
  /// <summary>
  /// reconnect is true only from DidPressReconnectToMatchButton, which logs a rejoin instead of the
  /// match-start analytics and bell sound.
  /// </summary>
  private void HandleMatchReceipt(AuthoritativeMatch match, bool reconnect = false)
  {
    CymeMexSettings.Instance.PlayerSearchingMatchmaking = false;
    
    if (reconnect)
    {
      OrtusAnalytics.Matchmaking("Rejoin");
    }
    else
    {
      MasterAudio.PlaySound3DAtVector3("bellToll", Vector3.zero);
      int humanPlayers = SafeLinq.Count(match.PlayerMatchEntries, x => x.PlayerAIType == AIType.NotAI);
      int aiPlayers = match.PlayerMatchEntries.Count - humanPlayers;
      int aiLowPlayers = SafeLinq.Count(match.PlayerMatchEntries, x => x.PlayerAIType != AIType.NotAI && x.AIDifficulty == AIDifficultyMode.Low);
      int aiMedPlayers = SafeLinq.Count(match.PlayerMatchEntries, x => x.PlayerAIType != AIType.NotAI && x.AIDifficulty == AIDifficultyMode.Medium);
      int aiHighPlayers = SafeLinq.Count(match.PlayerMatchEntries, x => x.PlayerAIType != AIType.NotAI && x.AIDifficulty == AIDifficultyMode.High);
      // Packs the AI counts into decimal digits, one per level while each count is below ten. For
      // example, 1 high, 0 medium and 2 low give 102.
      int aiTypes = aiHighPlayers * 100 + aiMedPlayers * 10 + aiLowPlayers;
      OrtusAnalytics.GameStart(AuthoritativeMatchType.Matchmaking, humanPlayers + aiPlayers, aiPlayers, aiTypes, match.SceneName, this.SearchDuration.TotalMinutes);
    }
    
    
    GameplayMatchLoaderBehavior.MatchToLoad = match;
    GameplayMatchLoaderBehavior.MatchTypeToLoad = AuthoritativeMatchType.Matchmaking;
    // A match that has already ended is still loaded, but PlayerInMatchmakingGame is left false so
    // the next lobby start does not try to reconnect to it.
    if (match.Match.IsGameOver())
    {
      CymeMexSettings.Instance.PlayerInMatchmakingGame = false;
    }
    else
    {
      CymeMexSettings.Instance.PlayerInMatchmakingGame = true;
    }
    Screen.sleepTimeout = SleepTimeout.SystemSetting;
    LoadingScreenManager.Instance.LoadGameScene(match.SceneName, string.Empty);
  }
  
  /// <summary>
  /// Only when the poll screen is on top is the failure shown and that screen popped. If another
  /// panel is on top, the server request is still cancelled but no alert is shown.
  /// </summary>
  private void ShowAlertAndCancelMatch<T>(ORHTTPRequest<T> request)
  {
    if (RootBehavior.TopPanelController is MatchmakingPollMenuBehavior) {
      //can kind of assume that if top panel isnt search panel we have already been canceled
      request.TryHandleFailureWithAlerts();
      RootBehavior.DelayedPopPanelController(PanelControllerTransitionType.Right);
      this.CancelMatchRequest();
    }
    else
    {
      this.CancelMatchRequest();
    }
  }
  
  #endregion
  /// <summary>
  /// Searches the loaded scene for the component on every access instead of caching it, and yields
  /// null when no such panel is loaded.
  /// </summary>
  public static MatchmakingMenuBehavior Instance
  {
    get { return FindObjectOfType<MatchmakingMenuBehavior>(); }
  }

  #region Class Properties

  private IFiniteDeck selectedDeck;
  
  private MatchmakingPollMenuBehavior matchmakingPollMenu;
  
  /// <summary>
  /// Seconds between a waiting response and the next poll or re-request, shared by every instance.
  /// </summary>
  private static float pollDelay = 3;

  /// <summary>
  /// Set only by the reconnection check. Abandon and reconnect both read it.
  /// </summary>
  private AuthoritativeMatch cachedMatch;

  private MatchRequest cachedMatchRequest;

  private DateTime searchingTime;

  /// <summary>
  /// Elapsed time since the search button was pressed, or zero when searchingTime is
  /// DateTime.MinValue (not searching or already cancelled).
  /// </summary>
  public TimeSpan SearchDuration
  {
    get
    {
      if (this.searchingTime == DateTime.MinValue)
      {
        return TimeSpan.Zero;
      }
      return DateTime.UtcNow - this.searchingTime;
    }
  }

  /// <summary>
  /// Shared by the reconnection, placement, history and search chains. Each success resets it to 0,
  /// and each failure handler gives up once it passes 1.
  /// </summary>
  private int connectionFailures;

  private int cancelConnectionFailures;

  /// <summary>
  /// Set by a cancel. Every search callback checks it first and, if set, calls StopSearch instead
  /// of continuing the chain.
  /// </summary>
  private bool shouldStopSearch;

  private bool didStopSearch;

  private bool didCancelSearch;

  private bool isPendingReconnect;


  private LeaderboardData twoPlayerData;
  private LeaderboardData threePlayerData;
  private LeaderboardData fourPlayerData;
  /// <summary>
  /// One entry per bracket, created in InitializeLeaderboardData. It holds remaining placement
  /// counts and, once fetched, the cached leaderboard lists.
  /// </summary>
  private Dictionary<LeaderboardPlayers, LeaderboardData> leaderboardsData;
  private Action pollingAction;

  #endregion
}
