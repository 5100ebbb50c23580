/*
 * Lists the player's approved friends so they can be invited to the current match. Start styles
 * the widgets and takes the approved list from FriendsListBehavior's cache. If that list is empty
 * a message is shown; otherwise it is sorted and this menu becomes the table's data source. Each
 * row's invite state comes from matching the user against Match's player entries. Pressing a row
 * that is still waiting sends an invite request, and on success this panel is popped and the
 * friend is added to OnlineLobby as invited.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using UnityEngine;


public class InviteFriendsMenuBehavior : PanelControllerBehavior, IOrtusTableBehaviorDataSource
{
	//-----------------------------------------------------------------------
	#region Member delegation, declaration & definition
	//-----------------------------------------------------------------------
	public UIButton backButton;
	public GameObject rowPrefab;
	public OrtusTableBehavior friendsTable;
	public UILabel emptyListLabel;
	
	private FriendListSet friendListSet;

	public AuthoritativeMatch Match
	{
		get;
		set;
	}

	public OnlineGameLobbyController OnlineLobby
	{
		get;
		set;
	}
	#endregion

	#region Setup & teardown
	//-----------------------------------------------------------------------
	
	// Use this for initialization
	private void Start()
	{	
		StyleButtons();
		SetUpMenu();
	}
	#endregion

	#region UI styling

	private void StyleButtons()
	{
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		emptyListLabel.ApplyNewLabelStyle(NewLabelStyle.LargeTextLabelStyle());
	}
	#endregion

	private void SetUpMenu()
	{
		// Synchronous table set-up
		friendListSet = new FriendListSet();
		// Invited and Pending stay as these empty lists, and Approved is replaced on the next
		// line.
		friendListSet.Approved = new List<User>();
		friendListSet.Invited = new List<User>();
		friendListSet.Pending = new List<User>();
		
		friendListSet.Approved 	= FriendsListBehavior.Instance.CachedFriendListSet.Approved;
		
		
		// Table setup
		if (friendListSet.Approved.Count > 0)
		{
			SetupTable();
		}
		// Empty list text
		else
		{
			emptyListLabel.text  = "You have no friends yet!\n\nClick the scroll in the lower left\nto send friend requests.";
		}
	}
	
	private void SetupTable()
	{
		SortFriendsList();

		friendsTable.DataSource = this;
		friendsTable.ReloadData(true);
	}
	
	/// <summary>
	/// Matches users by ServiceIdentifier. A user counts as waiting for an invitation when there is
	/// no match, no entry for them, or an invite status other than Approved or Invited.
	/// </summary>
	private InviteFriendState GetInvitedStateForUser(User user)
	{
		InviteFriendState result = InviteFriendState.GameWaitingForInvitation;
		
		if (Match != null)
		{
			PlayerMatchEntry matchEntry = Match.PlayerMatchEntries.FirstOrDefault(item => {
				return item.User.ServiceIdentifier == user.ServiceIdentifier;
			});

			if (matchEntry != null)
			{
				if (matchEntry.InviteStatus == MatchInviteStatus.Approved)
				{
					result = InviteFriendState.GameJoined;
				}
				else if (matchEntry.InviteStatus == MatchInviteStatus.Invited)
				{
					result = InviteFriendState.GameInvited;
				}
			}
		}
		
		return result;
	}
	
	private void SortFriendsList()
	{
		// This snapshot of the unsorted order breaks ties, so equal users keep their original
		// relative positions.
		List<User> dummyFriendList = new List<User>();
		dummyFriendList.AddRange(friendListSet.Approved);
		
		// Orders waiting friends first, then invited, then joined. Within the same state, offline
		// users come before the rest, and remaining ties follow the snapshot order. For example, A
		// (waiting, online), B (invited) and C (waiting, offline) sort as C, A, B. Each comparison
		// searches the match entries twice.
		friendListSet.Approved.Sort(delegate(User user1, User user2) {
			
			InviteFriendState user1State = GetInvitedStateForUser(user1);
			InviteFriendState user2State = GetInvitedStateForUser(user2);
			
			int result = 0;
			
			if (user1State != user2State)
			{
				if (user1State == InviteFriendState.GameWaitingForInvitation)
				{
					result = -1;
				}
				else if (user2State == InviteFriendState.GameWaitingForInvitation)
				{
					result =  1;
				}
				else if (user1State == InviteFriendState.GameInvited)
				{
					result = -1;
				}
				else if (user2State == InviteFriendState.GameInvited)
				{
					result =  1;
				}
				else
				{
					result = dummyFriendList.IndexOf(user1).CompareTo(dummyFriendList.IndexOf(user2));
				}
			}
			else if ((user1.Status == UserStatus.Offline) != (user2.Status == UserStatus.Offline))
			{
				if (user1.Status == UserStatus.Offline)
				{
					result = -1;
				}
				else
				{
					result = 1;
				}
			}
			else
			{
				result = dummyFriendList.IndexOf(user1).CompareTo(dummyFriendList.IndexOf(user2));
			}
			
			return result;
		});
	}

    #region IOrtusTableBehaviorDataSource implementation

	public int NumberOfRowsInTable(OrtusTableBehavior tableView)
    {
        return friendListSet.Approved.Count;
    }

	public UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index)
    {
    	// Setup the cell
		GameObject cell = NGUITools.AddChild(this.gameObject, rowPrefab);
		UIWidget cellWidget = cell.GetComponent<UIWidget>();
		
		FriendListRowWidgetBehavior friendBehavior = cell.GetComponent<FriendListRowWidgetBehavior>();
		// Row presses come back to HandleFriendRowClick, which reads the row's state to decide
		// whether to invite.
		friendBehavior.onPressDelegate += HandleFriendRowClick;
    	
		User user = friendListSet.Approved[index];
		
		// The state is set before User here; each setter touches only its own widgets.
		friendBehavior.InviteFriendState = GetInvitedStateForUser(user);
		
		friendBehavior.Match = Match;
		friendBehavior.User = user;
		
		return cellWidget;
    }
    #endregion

	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}
	#region Interface controller handlers
	
    public void DidTapBackButton()
    {
        PlayButtonPressSound();
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    }
    #endregion

    #region Private methods

	private void HandleFriendRowClick(FriendListRowWidgetBehavior friendBehavior)
	{
		User friendUser = friendBehavior.User;
		InviteFriendState friendState = friendBehavior.InviteFriendState;
		
		// Can't actually invite the friend
		if (friendState != InviteFriendState.GameWaitingForInvitation)
		{
			// Rows already joined or invited ignore the press and play no sound.
			return;
		}

		// Play press sound
		PlayButtonPressSound();
		
		// Create the request
		MatchInvite matchInvite = new MatchInvite();
		matchInvite.UserServiceIdentifier = friendUser.ServiceIdentifier;
		// Match must be set by this point, since its ServiceIdentifier is read without a check.
		matchInvite.MatchServiceIdentifier = Match.ServiceIdentifier;

		ORHTTPRequest<LitJson.JsonData> request =
			HTTPRequestBuilder.InviteToMatchRequest(
				matchInvite,
				PlayerPrefs.GetString("AuthToken"),
				(ORHTTPRequest<LitJson.JsonData> requestResponse) =>
				{
					OrtusProgressHUD.Instance.HideProgressHUD();	
					
					// Back out of the invite screen
					RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
					
					// On success, the lobby receives an entry with Invited status for this friend,
					// so it can list them.
					PlayerMatchEntry pme = new PlayerMatchEntry();
					pme.InviteStatus = MatchInviteStatus.Invited;
					pme.User = friendUser;
					
					OnlineLobby.AddInvitedPlayer(pme);
				},
				(ORHTTPRequest<LitJson.JsonData> requestResponse) =>
				{
					requestResponse.TryHandleFailureWithAlerts();
					OrtusProgressHUD.Instance.HideProgressHUD();
				}
			);
		
		// The HUD is shown before queuing, and both callbacks hide it.
		OrtusProgressHUD.Instance.ShowProgressHUD("Inviting friend");
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}
	#endregion	
}
