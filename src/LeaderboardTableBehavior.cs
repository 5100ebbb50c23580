/*
 * Builds the rows of one leaderboard table and serves them to an OrtusTableBehavior through its
 * data-source interface. SetUp stores both lists and picks one by the global flag. It then creates
 * a row for each user, ranked from 1 in list order, and hands itself to the table for reloading.
 * Each row's crown, friend icon and arrows come from the local player's global rank, the friends
 * cache and the previously stored rank.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;

public class LeaderboardTableBehavior : MonoBehaviour, IOrtusTableBehaviorDataSource 
{	
	public OrtusTableBehavior tableBehavior;

	public GameObject rowPrefab;

	List<User> globalLeaderboardData;
	List<User> friendsLeaderboardData;
	
	List<UIWidget> leaderboardWidgets;
	
	bool isGlobal;
	int localGlobal;
	int players;
	
	List<User> LeaderboardData
	{
		get
		{
			return isGlobal ? globalLeaderboardData : friendsLeaderboardData;
		}
	}
	
	public void SetUp(List<User> globalLeaderboard, List<User> friendsLeaderboard, bool isGlobalList, int localGlobalRank, int playerCount)
	{
		isGlobal = isGlobalList;
		localGlobal = localGlobalRank;
		players = playerCount;
		
		globalLeaderboardData = globalLeaderboard;
		friendsLeaderboardData = friendsLeaderboard;
		
		leaderboardWidgets = new List<UIWidget>();
		
		ReloadTable();
	}
	
	void ReloadTable()
	{
		CreateWidgetList();
		
		// The data source must be set before ReloadData asks for the row count and widgets.
		tableBehavior.DataSource = this;
		tableBehavior.ReloadData(true);
	}
	
	void CreateWidgetList()
	{
		for(int i = 0; i < LeaderboardData.Count; i++)
		{
			leaderboardWidgets.Add(CreateLeaderboardPlayerRow(LeaderboardData[i], i + 1));
		}
	}
	
	UIWidget CreateLeaderboardPlayerRow(User user, int ranking)
	{
		GameObject leaderboardRow = NGUITools.AddChild(gameObject, rowPrefab);
		leaderboardRow.name = ranking + user.Username; 

		UIWidget widget = leaderboardRow.GetComponent<UIWidget>();
		
		bool isLocal = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier.Equals(user.ServiceIdentifier);
		
		// For the local player, the crown follows the global rank even in the friends table: rank
		// 1 gives 1, up to 10 gives 2, and up to 100 gives 3, so rank 7 gives 2. Any other user
		// gets a crown only if first in the global list.
		int crown = 0;
		if (isLocal)
		{
			if (localGlobal == 1)
				crown = 1;
			else if (localGlobal <= 10)
				crown = 2;
			else if (localGlobal <= 100)
				crown = 3;
		}
		else if (globalLeaderboardData.Count > 0 && globalLeaderboardData[0].ServiceIdentifier.Equals(user.ServiceIdentifier))
		{
			crown = 1;
		}

		// The friend icon is computed only for the global table.
		bool isFriend = isGlobal && SafeLinq.Any(OrtusMessengerBehavior.Instance.friendsList.CachedFriendListSet.Approved, x => x.ServiceIdentifier.Equals(user.ServiceIdentifier));
		
		bool showUpArrow = false;
		bool showDownArrow = false;
		
		if (isLocal)
		{
			// Compares this row's position with the stored rank for the same list type and player
			// count, where -1 means nothing is stored. Position 3 against a stored 5 shows the up
			// arrow.
			int lastRank = CymeMexSettings.Instance.GetLoggedInPlayerLastRank(isGlobal, players);
			if (lastRank != -1)
			{
				if (ranking > lastRank)
				{
					showDownArrow = true;
				}
				else if( ranking < lastRank)
				{
					showUpArrow = true;
				}
			}
		}

		LeaderboardPlayerRowBehavior behavior = leaderboardRow.GetComponent<LeaderboardPlayerRowBehavior>();
		behavior.SetUp(user, ranking, crown, isLocal, isFriend, showUpArrow, showDownArrow);
		
		return widget;
	}

	#region IOrtusTableBehaviorDataSource implementation
	public int NumberOfRowsInTable(OrtusTableBehavior tableView)
	{
		return leaderboardWidgets.Count;
	}
	
	public UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index)
	{
		return leaderboardWidgets[index];
	}
	#endregion
}
