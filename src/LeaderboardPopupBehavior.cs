/*
 * Leaderboard popup for one player count that switches between a global view and a friends view.
 * SetUpContent copies the fetched LeaderboardData, then styles and hides everything. It sets the
 * header and side buttons and shows either a placement panel or the local player's unlisted row.
 * Finally it builds the tables and applies the view stored in settings. After placement, the
 * current ranks are saved so the next opening can show movement arrows. The left and right buttons
 * ask the matchmaking menu to open the neighbouring player count.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections.Generic;

using CymeMex.Models.DTO.v1;

public class LeaderboardPopupBehavior : MonoBehaviour 
{
	public UIWidget popupWidget;
	public UIWidget shortFriendsWidget;
	public UIWidget longFriendsWidget;
	public UIWidget globalWidget;
	public UIWidget unlistedWidget;
	public UIWidget unrankedWidget;

	public UILabel unrankedMatchesLabel;
	public UILabel unrankedCaptionLabel;
	public UILabel unlistedRankLabel;
	public UILabel unlistedNameLabel;
	
	public UILabel headerLabel;
	public UILabel sortLabel;
	public UILabel emptyLabel;
	
	public UISprite unlistedUpArrow;
	public UISprite unlistedDownArrow;

	public UI2DSprite unlistedBronzeCrown;
	
	public UIButton closeButton;
	public UIButton sortButton;
	public UIButton leftButton;
	public UIButton rightButton;

	public LeaderboardTableBehavior globalTable;
	public LeaderboardTableBehavior shortFriendsTable;
	public LeaderboardTableBehavior longFriendsTable;

	MatchmakingMenuBehavior matchmakingMenu;

	int globalRanking;
	int friendsRanking;
	int matchesRemaining;
	int playerCount;

	List<User> globalLeaderboard;
	List<User> friendsLeaderboard;

	/// <summary>
	/// True shows the friends view; settings store the opposite flag as LeaderboardIsGlobal.
	/// </summary>
	bool IsFriendsOnly { get; set; }

	/// <summary>
	/// Set when a left or right transition starts, so further presses cannot start a second one
	/// from this popup.
	/// </summary>
	bool isTransitioning;
	
	void StyleUI()
	{
		closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		sortButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		leftButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		rightButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		
		sortLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
		unrankedMatchesLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		unrankedCaptionLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
		unlistedRankLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		unlistedNameLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());

		emptyLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		emptyLabel.text = "Complete your placement matches to be the first on the leaderboard this season!";
	}
	
	void ResetUI()
	{
		unrankedWidget.alpha = 0f;
		unlistedWidget.alpha = 0f;
		shortFriendsWidget.alpha = 0f;
		longFriendsWidget.alpha = 0f;
		globalWidget.alpha = 0f;
		unlistedUpArrow.alpha = 0f;
		unlistedDownArrow.alpha = 0f;
	}
	
	public void SetUpContent(LeaderboardData data, MatchmakingMenuBehavior menu)
	{
		matchmakingMenu = menu;

		globalLeaderboard = data.globalList;
		friendsLeaderboard = data.friendList;
		matchesRemaining = data.matchesRemaining;
		globalRanking = data.globalRanking;
		friendsRanking = data.friendRanking;
		playerCount = data.playerCount;

		StyleUI();
		ResetUI();

		IsFriendsOnly = !CymeMexSettings.Instance.LeaderboardIsGlobal;
		// The two-player board has no smaller board to its left, and the four-player board has no
		// larger one to its right, so those buttons are removed. Any other count leaves the header
		// text unchanged.
		switch (playerCount)
		{
			case 2: 
				headerLabel.text = "TWO EARL GAMES";
				leftButton.gameObject.SetActive(false);
				break;
			case 3: 
				headerLabel.text = "THREE EARL GAMES";
				break;
			case 4: 
				headerLabel.text = "FOUR EARL GAMES";
				rightButton.gameObject.SetActive(false);
				break;
		}

		// Unfinished placement matches take precedence over the unlisted row. For example, 1
		// remaining shows "1" with the singular caption.
		if (matchesRemaining > 0)
		{
			unrankedWidget.alpha = 1f;

			unrankedMatchesLabel.text = "" + matchesRemaining;
			if (matchesRemaining > 1)
				unrankedCaptionLabel.text = "Placement Matches Remain";
			else
				unrankedCaptionLabel.text = "Placement Match Remains";
		}
		else if (globalRanking > 10)
		{
			// Players outside the top ten do not appear among the listed rows, so their own rank
			// gets a separate row. Ranks 11 to 100 also show the bronze crown.
			unlistedWidget.alpha = 1f;

			unlistedNameLabel.text = CymeMexSettings.Instance.LoggedInUser.Username;
			unlistedRankLabel.text = "" + globalRanking;
			if (globalRanking <= 100)
			{
				unlistedBronzeCrown.alpha = 1f;
			}
			
			// This is the global rank stored at the previous opening, or -1 if none was stored. A
			// rank of 42 against a stored 50 shows the up arrow, and equal ranks show neither.
			int lastRank = CymeMexSettings.Instance.GetLoggedInPlayerLastRank(true, playerCount);
			if (lastRank != -1)
			{
				if (globalRanking > lastRank)
				{
					unlistedDownArrow.alpha = 1f;
				}
				else if (globalRanking < lastRank)
				{
					unlistedUpArrow.alpha = 1f;
				}
			}
		}

		ConstructLeaderboards();
		ReloadLeaderboard();

		// Saving comes after the tables are built because the rows and the unlisted row compare
		// against the previously stored rank. Saving first would make them compare against the
		// current one. Nothing is saved while placement matches remain.
		if (matchesRemaining <= 0)
			SaveLeaderboardState();
	}
	
	public void DidPressSortButton()
	{
		IsFriendsOnly = !IsFriendsOnly;
		CymeMexSettings.Instance.LeaderboardIsGlobal = !IsFriendsOnly;
		MasterAudio.PlaySound("confirmation");
		
		ReloadLeaderboard();
	}
	
	public void DidPressCloseButton()
	{
		MasterAudio.PlaySound("confirmation");
		PopupPanelBehavior.Instance.HidePopup();	
	}
	
	public void DidPressRightButton()
	{
		// Reacts only when the popup is nearly fully visible and no transition is already running.
		if (!isTransitioning && popupWidget.alpha >= 0.9f)
		{
			MasterAudio.PlaySound("confirmation");
			isTransitioning = true;
			PopupPanelBehavior.Instance.TransitionPanel(GetComponent<UIWidget>(), false);
			
			int newPlayers = playerCount + 1;
			// The two buttons pass opposite flags to TransitionPanel and TransitionToLeaderboard.
			// Right asks for playerCount + 1, so 3 becomes 4.
			matchmakingMenu.TransitionToLeaderboard(newPlayers, true);
		}
	}
	
	public void DidPressLeftButton()
	{
		if (!isTransitioning && popupWidget.alpha >= 0.9f)
		{
			MasterAudio.PlaySound("confirmation");
			isTransitioning = true;
			PopupPanelBehavior.Instance.TransitionPanel(GetComponent<UIWidget>(), true);

			int newPlayers = playerCount - 1;
			matchmakingMenu.TransitionToLeaderboard(newPlayers, false);
		}
	}
	
	void ReloadLeaderboard()
	{
		sortLabel.text = IsFriendsOnly ? "FRIENDS" : "GLOBAL"; 

		if (!IsFriendsOnly)
		{
			globalWidget.alpha = 1f;

			shortFriendsWidget.alpha = 0f;
			longFriendsWidget.alpha = 0f;
			
			if (globalRanking > 10 && matchesRemaining <= 0)
				unlistedWidget.alpha = 1f;

			if (globalLeaderboard.Count == 0)
				emptyLabel.alpha = 1f;
			else
				emptyLabel.alpha = 0f;
		}
		else
		{
			unlistedWidget.alpha = 0f;
			globalWidget.alpha = 0f;
			
			// The friends view uses the short table during placement and the long one afterwards,
			// matching the table ConstructLeaderboards filled.
			if (matchesRemaining > 0)
				shortFriendsWidget.alpha = 1f;
			else
				longFriendsWidget.alpha = 1f;

			if (friendsLeaderboard.Count == 0)
				emptyLabel.alpha = 1f;
			else
				emptyLabel.alpha = 0f;
		}
	}

	void ConstructLeaderboards()
	{
		// Both tables receive both lists, and the bool picks which list each one displays. Only
		// the friends table that ReloadLeaderboard will show gets built.
		globalTable.SetUp(globalLeaderboard, friendsLeaderboard, true, globalRanking, playerCount);

		if (matchesRemaining <= 0)
			longFriendsTable.SetUp(globalLeaderboard, friendsLeaderboard, false, globalRanking, playerCount);
		else
			shortFriendsTable.SetUp(globalLeaderboard, friendsLeaderboard, false, globalRanking, playerCount);
	}

	void SaveLeaderboardState()
	{
		// Stores the global and friends ranks for this player count; LeaderboardTableBehavior
		// reads them back to choose row arrows.
		CymeMexSettings.Instance.SetLoggedInPlayerLastRank(true, playerCount, globalRanking);
		CymeMexSettings.Instance.SetLoggedInPlayerLastRank(false, playerCount, friendsRanking);
	}
}
