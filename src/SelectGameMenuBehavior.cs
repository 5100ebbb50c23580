/*
 * Shows the saved offline games as a table and lets the player resume, delete or create one.
 * panelWillAppear shows a progress HUD and creates the match and row lists. panelDidAppear then
 * loads the sorted cache from the database manager, builds one row widget per match and hides the
 * HUD. The lists must exist before ReloadData or UpdateTable runs. The table reads rows back
 * through NumberOfRowsInTable and WidgetCellForRowAtIndex, and each row calls back into the tap
 * handlers assigned in UpdateTable.
 */
using System;
using System.Collections.Generic;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using UnityEngine;

public class SelectGameMenuBehavior : PanelControllerBehavior, IOrtusTableBehaviorDataSource
{
    private List<AuthoritativeMatch> matches;

    private List<UIWidget> tableWidgetList;

    public GameObject rowPrefab;

    public OrtusTableBehavior gamesTable;

    public UILabel headerLabel;

    public UIButton backButton;

    public UIButton createGameButton;

    public override void panelWillAppear(bool animated)
    {
        OrtusProgressHUD.Instance.ShowProgressHUD("Loading matches");
        matches = new List<AuthoritativeMatch>();
        tableWidgetList = new List<UIWidget>();
    }

    public override void panelDidAppear(bool animated)
    {
        ReloadData();
        UpdateTable();
        OrtusProgressHUD.Instance.HideProgressHUD();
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

    public void DidTapCreateButton()
    {
        PlayButtonPressSound();
        GameLobbyMenuBehavior pc = GameLobbyMenuBehavior.CreateOfflineGameLobbyMenu(RootBehavior);
        RootBehavior.PushPanelController(pc, PanelControllerTransitionType.Left);
    }

    public void DidTapPlayButton(GameListRowWidget rowWidget)
    {
        PlayButtonPressSound();
        StartMatch(rowWidget.Match);
    }

    public void DidTapChatButton(GameListRowWidget rowWidget)
    {
    }

    /// <summary>
    /// Asks for confirmation first. Only dismiss index 1 acts: it removes the match from the
    /// database and from the local list, rebuilds the table, and logs a forfeit with the match's
    /// player count.
    /// </summary>
    public void DidTapDeleteButton(GameListRowWidget rowWidget)
    {
        PlayButtonPressSound();
        AlertMenuEvents dismissEvent = new AlertMenuEvents();
        dismissEvent.DidDismissWithIndex += delegate (AlertMenuBehavior behavior, int index)
        {
            if (index == 1)
            {
                AuthoritativeMatch match = rowWidget.Match;
                DatabaseManagerBehavior.Instance.DeleteSavedAuthMatch(match);
                matches.Remove(match);
                UpdateTable();
                OrtusAnalytics.GameForfeit(AuthoritativeMatchType.OfflineAI, match.PlayerMatchEntries.Count);
            }
        };
        AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Are you sure you want to delete this game?", "CANCEL", "DELETE", dismissEvent);
    }

    /// <summary>
    /// Replaces the local list with the database manager's sorted cache, keeping that order for the
    /// rows.
    /// </summary>
    public void ReloadData()
    {
        matches.Clear();
        List<AuthoritativeMatch> sortedMatchesCache = DatabaseManagerBehavior.Instance.GetSortedMatchesCache();
        matches.AddRange(sortedMatchesCache);
    }

    /// <summary>
    /// Each call creates a fresh row widget from the prefab resource for every match, rebuilds the
    /// list the table reads, and reloads the table. Rows are set up as Offline, so their players
    /// are the AI entries.
    /// </summary>
    public void UpdateTable()
    {
        gamesTable.DataSource = this;
        tableWidgetList.Clear();
        foreach (AuthoritativeMatch match in matches)
        {
            GameListRowWidget gameListRowWidget = this.AddChildBehaviorWithResourceName<GameListRowWidget>("MainMenuPrefabs/GameListRowWidget");
            gameListRowWidget.transform.localScale = Vector3.one;
            gameListRowWidget.actionButtonDelegate = DidTapPlayButton;
            gameListRowWidget.deleteButtonDelegate = DidTapDeleteButton;
            gameListRowWidget.SetupWithMatch(match, GameListRowType.Offline);
            tableWidgetList.Add(gameListRowWidget.GetComponent<UIWidget>());
        }

        gamesTable.ReloadData(true);
    }

    public int NumberOfRowsInTable(OrtusTableBehavior tableView)
    {
        return tableWidgetList.Count;
    }

    /// <summary>
    /// The index must be below NumberOfRowsInTable, or the list indexer throws.
    /// </summary>
    public UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index)
    {
        return tableWidgetList[index];
    }

    /// <summary>
    /// The match and its type are stored on the loader's static fields before the scene load for
    /// the match's scene starts.
    /// </summary>
    private void StartMatch(AuthoritativeMatch match)
    {
        GameplayMatchLoaderBehavior.MatchToLoad = match;
        GameplayMatchLoaderBehavior.MatchTypeToLoad = AuthoritativeMatchType.OfflineAI;
        LoadingScreenManager.Instance.LoadGameScene(match.SceneName, string.Empty);
    }
}
