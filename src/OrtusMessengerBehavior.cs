using System;
using System.Collections;
using System.Collections.Generic;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using UnityEngine;

/// <summary>
/// The messenger: the player's presence, the friend list, direct messages with friends and the
/// alerts they raise. It shows only for a logged-in player holding the upgrade privilege; presence
/// and the friend list (which the lobbies read) are kept for any logged-in player. Direct messages
/// are kept in the local database; the server is asked for those after the newest one held.
/// </summary>
public class OrtusMessengerBehavior : MonoBehaviour, IOrtusTableBehaviorDataSource
{
	/// <summary>
	/// Seconds between asking the server for the friend list and new direct messages.
	/// </summary>
	private const float PollSeconds = 10f;

	public FriendsListBehavior friendsList;
	public AlertWidgetBehavior alertWidget;
	// The tab that opens the friend list, with the count of unread messages.
	public GameObject messengerButton;
	public UILabel unreadLabel;
	// The conversation with one friend, over the friend list.
	public GameObject conversationPanel;
	public DirectMessageHeaderBehavior conversationHeader;
	public OrtusTableBehavior messagesTable;
	public GameObject messageRowPrefab;
	public GameObject inviteRowPrefab;
	public UIInput messageInput;

	private static OrtusMessengerBehavior instance;
	// The token the player's presence was last sent with: each new log-in goes online once.
	private string statusToken;
	private bool isFetchingMessages;
	private bool shouldFetchAgain;
	private User conversationUser;
	private List<DirectMessage> conversation = new List<DirectMessage>();

	/// <summary>
	/// Null while no messenger exists (MainMenuRootBehavior.SetUpJalvelorMessenger adds it).
	/// </summary>
	public static OrtusMessengerBehavior Instance
	{
		get { return instance; }
	}

	public bool IsShowing { get; private set; }

	/// <summary>
	/// True while the friend list (and maybe a conversation over it) is open.
	/// </summary>
	public bool IsOpen
	{
		get { return friendsList.IsShowing; }
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		StartCoroutine(Poll());
	}

	private IEnumerator Poll()
	{
		while (true)
		{
			GoOnlineAfterLogIn();
			friendsList.RefreshFriendsList();
			if (IsShowing)
			{
				FetchDirectMessages();
			}
			yield return new WaitForSeconds(PollSeconds);
		}
	}

	#region Showing

	/// <summary>
	/// Does nothing unless a player is logged in with the upgrade privilege.
	/// </summary>
	public void ShowMessenger()
	{
		if (!CymeMexSettings.Instance.IsLoggedIn || !CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled)
		{
			return;
		}
		IsShowing = true;
		messengerButton.SetActive(true);
		GoOnlineAfterLogIn();
		friendsList.RefreshFriendsList();
		FetchDirectMessages();
	}

	public void HideMessenger()
	{
		IsShowing = false;
		CloseConversation();
		friendsList.Hide();
		messengerButton.SetActive(false);
		if (alertWidget.IsShowing)
		{
			alertWidget.HideAlertWidget();
		}
	}

	/// <summary>
	/// Wired to the messenger tab: opens or closes the friend list.
	/// </summary>
	public void DidTapMessengerButton()
	{
		if (IsOpen)
		{
			CloseConversation();
			friendsList.Hide();
		}
		else
		{
			friendsList.Show();
		}
	}

	public void DidPressAndroidBackButton()
	{
		if (conversationUser != null)
		{
			CloseConversation();
		}
		else
		{
			friendsList.Hide();
		}
	}

	/// <summary>
	/// Shown only while the messenger is.
	/// </summary>
	public void ShowAlert(AlertContentType contentType, User sender, string message = "")
	{
		if (IsShowing)
		{
			alertWidget.SetUpAndShow(contentType, sender, message);
		}
	}

	/// <summary>
	/// A friend request opens the friend list; a message, invite or friend come online opens the
	/// conversation with the sender.
	/// </summary>
	public void DidPressAlertReply(AlertContentType contentType, User sender)
	{
		if (contentType == AlertContentType.FriendRequest)
		{
			CloseConversation();
			friendsList.Show();
		}
		else
		{
			OpenConversation(sender);
		}
	}

	#endregion

	#region Presence

	/// <summary>
	/// Sent for a logged-in player only; friends see it on the player's entry in their lists.
	/// </summary>
	public void SetPlayerStatus(UserStatus status)
	{
		if (!CymeMexSettings.Instance.IsLoggedIn)
		{
			return;
		}
		statusToken = CymeMexSettings.Instance.AuthToken;
		var request = HTTPRequestBuilder.SetPlayerStatus(new DTOUserStatus { Status = status }, statusToken, null, HandleSetStatusFailure);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	private void GoOnlineAfterLogIn()
	{
		if (CymeMexSettings.Instance.IsLoggedIn && statusToken != CymeMexSettings.Instance.AuthToken)
		{
			SetPlayerStatus(UserStatus.InMenus);
		}
	}

	/// <summary>
	/// Called before logging out, while the token is still set.
	/// </summary>
	public void SetPlayerOffline()
	{
		SetPlayerStatus(UserStatus.Offline);
	}

	private void HandleSetStatusFailure(ORHTTPRequest<DTOUserStatus> request)
	{
		request.TryHandleFailureSilently();
	}

	#endregion

	#region Conversation

	public void OpenConversation(User friend)
	{
		friendsList.Show();
		conversationUser = friend;
		conversationPanel.SetActive(true);
		conversationHeader.Header = friend.Username;
		messageInput.value = string.Empty;
		ReloadConversation();
	}

	public void CloseConversation()
	{
		conversationUser = null;
		conversation.Clear();
		conversationPanel.SetActive(false);
	}

	/// <summary>
	/// Wired to the send button of the conversation.
	/// </summary>
	public void DidTapSendButton()
	{
		string text = messageInput.value == null ? string.Empty : messageInput.value.Trim();
		if (conversationUser == null || text.Length == 0)
		{
			return;
		}
		var message = new DirectMessage {
			Created = DateTime.UtcNow,
			Message = text,
			ToUserServiceIdentifier = conversationUser.ServiceIdentifier,
			FromUserServiceIdentifier = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier,
			MessageType = DirectMessageType.User
		};
		var request = HTTPRequestBuilder.SendDirectMessage(message, CymeMexSettings.Instance.AuthToken, HandleSendSuccess, HandleSendFailure);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	public void DidTapRemoveFriendButton()
	{
		User friend = conversationUser;
		if (friend == null)
		{
			return;
		}
		friendsList.Confirm(AlertMessages.ConfirmRemoveFriend, () => {
			CloseConversation();
			friendsList.RemoveFriend(friend);
		});
	}

	public void DidTapBlockButton()
	{
		User friend = conversationUser;
		if (friend == null)
		{
			return;
		}
		CloseConversation();
		friendsList.BlockUser(friend);
	}

	/// <summary>
	/// The message is stored when it comes back with the others, so the database keeps the
	/// server's order.
	/// </summary>
	private void HandleSendSuccess(ORHTTPRequest<DirectMessage> request)
	{
		messageInput.value = string.Empty;
		FetchDirectMessages();
	}

	private void HandleSendFailure(ORHTTPRequest<DirectMessage> request)
	{
		request.TryHandleFailureWithAlerts();
	}

	/// <summary>
	/// Loads the conversation from the database and marks the friend's messages read.
	/// </summary>
	private void ReloadConversation()
	{
		User player = CymeMexSettings.Instance.LoggedInUser;
		DatabaseManagerBehavior.Instance.DidReadMessagesToUserFromUser(player, conversationUser);
		conversation = DatabaseManagerBehavior.Instance.GetDirectMessagesBetweenUsers(player, conversationUser);
		messagesTable.DataSource = this;
		messagesTable.ReloadData(true);
		UpdateUnreadCount();
	}

	public int NumberOfRowsInTable(OrtusTableBehavior tableView)
	{
		return conversation.Count;
	}

	public UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index)
	{
		DirectMessage message = conversation[index];
		GameObject cell;
		if (message.MessageType == DirectMessageType.SystemInvite)
		{
			cell = NGUITools.AddChild(conversationPanel, inviteRowPrefab);
			cell.GetComponent<DirectMessageInviteBehavior>().SetUp(conversationUser.Username + StringValues.SystemMessageInvite);
		}
		else
		{
			cell = NGUITools.AddChild(conversationPanel, messageRowPrefab);
			bool isOutgoing = message.FromUserServiceIdentifier != conversationUser.ServiceIdentifier;
			cell.GetComponent<DirectMessageRowBehavior>().SetUp(message.Message, isOutgoing);
		}
		return cell.GetComponent<UIWidget>();
	}

	#endregion

	#region Direct messages

	/// <summary>
	/// Asks for every message after the newest one in the database; one request at a time.
	/// </summary>
	private void FetchDirectMessages()
	{
		if (!CymeMexSettings.Instance.IsLoggedIn)
		{
			return;
		}
		if (isFetchingMessages)
		{
			shouldFetchAgain = true;
			return;
		}
		isFetchingMessages = true;
		var set = new DirectMessageSet {
			UserServiceIdentifiers = DirectMessageSet.AllUsers,
			StartMessageServiceIdentifier = DatabaseManagerBehavior.Instance.LastDirectMessageIndentifierForUser(CymeMexSettings.Instance.LoggedInUser)
		};
		var request = HTTPRequestBuilder.GetDirectMessageSetForUser(set, CymeMexSettings.Instance.AuthToken, HandleMessagesSuccess, HandleMessagesFailure);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	/// <summary>
	/// Stores the new messages (the player's own as read) and announces each one received,
	/// unless its conversation is open.
	/// </summary>
	private void HandleMessagesSuccess(ORHTTPRequest<DirectMessageSet> request)
	{
		isFetchingMessages = false;
		User player = CymeMexSettings.Instance.LoggedInUser;
		List<DirectMessage> messages = request.MappingResult.Payload.Data;
		if (player != null && messages != null && messages.Count > 0)
		{
			foreach (DirectMessage message in messages)
			{
				message.IsRead = message.FromUserServiceIdentifier == player.ServiceIdentifier;
			}
			DatabaseManagerBehavior.Instance.SaveDirectMessages(messages);
			foreach (DirectMessage message in messages)
			{
				User sender = friendsList.CachedFriendListSet.Approved.Find(x => x.ServiceIdentifier == message.FromUserServiceIdentifier);
				bool isInOpenConversation = conversationUser != null && conversationUser.ServiceIdentifier == message.FromUserServiceIdentifier;
				if (!message.IsRead && sender != null && !isInOpenConversation)
				{
					bool isInvite = message.MessageType == DirectMessageType.SystemInvite;
					ShowAlert(isInvite ? AlertContentType.GameInvite : AlertContentType.DirectMessage, sender, message.Message);
				}
			}
			if (conversationUser != null)
			{
				ReloadConversation();
			}
			UpdateUnreadCount();
		}
		if (shouldFetchAgain)
		{
			shouldFetchAgain = false;
			FetchDirectMessages();
		}
	}

	private void HandleMessagesFailure(ORHTTPRequest<DirectMessageSet> request)
	{
		isFetchingMessages = false;
		shouldFetchAgain = false;
		request.TryHandleFailureSilently();
	}

	/// <summary>
	/// The friend's messages to the player not yet read.
	/// </summary>
	public int UnreadCountFrom(User friend)
	{
		return DatabaseManagerBehavior.Instance.GetMessageInfoToUserFromUser(CymeMexSettings.Instance.LoggedInUser, friend).unreadCount;
	}

	private void UpdateUnreadCount()
	{
		int unread = 0;
		foreach (User friend in friendsList.CachedFriendListSet.Approved)
		{
			unread += UnreadCountFrom(friend);
		}
		unreadLabel.text = unread > 0 ? unread.ToString() : string.Empty;
	}

	#endregion
}
