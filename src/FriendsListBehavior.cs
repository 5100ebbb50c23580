using System.Collections;
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using LitJson;
using UnityEngine;

/// <summary>
/// The messenger's friend list. CachedFriendListSet holds the server's lists for the logged-in
/// player: Approved friends, Invited (requests received), Pending (requests sent) and Blocked; every
/// list is non-null. Rows: requests received, friends, requests sent, then recent opponents.
/// </summary>
public class FriendsListBehavior : MonoBehaviour, IOrtusTableBehaviorDataSource
{
	public OrtusTableBehavior friendsTable;
	public GameObject rowPrefab;
	public UIInput addFriendInput;
	public UILabel emptyListLabel;

	private FriendListSet cachedFriendListSet = EmptyFriendListSet();
	// The token the cache was loaded with: a new log-in starts from an empty list.
	private string cacheToken;
	private bool hasLoaded;
	private bool isRefreshing;
	private List<User> recentOpponents = new List<User>();
	private List<User> rows = new List<User>();

	/// <summary>
	/// The friend list of the messenger, null while no messenger exists.
	/// </summary>
	public static FriendsListBehavior Instance
	{
		get { return OrtusMessengerBehavior.Instance == null ? null : OrtusMessengerBehavior.Instance.friendsList; }
	}

	public FriendListSet CachedFriendListSet
	{
		get { return cachedFriendListSet; }
	}

	public bool IsShowing { get; private set; }

	public void Show()
	{
		IsShowing = true;
		gameObject.SetActive(true);
		ReloadTable();
		RefreshFriendsList();
		if (CymeMexSettings.Instance.IsLoggedIn)
		{
			InternetCheckerBehavior.Instance.QueueRequest(HTTPRequestBuilder.GetRecentFriendsRequest(CymeMexSettings.Instance.AuthToken, HandleRecentOpponentsSuccess, null));
		}
	}

	public void Hide()
	{
		IsShowing = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Asks the server for the lists; when they arrive, new requests received and friends who came
	/// online are announced through the messenger.
	/// </summary>
	public void RefreshFriendsList()
	{
		string token = CymeMexSettings.Instance.IsLoggedIn ? CymeMexSettings.Instance.AuthToken : null;
		if (token != cacheToken)
		{
			cachedFriendListSet = EmptyFriendListSet();
			recentOpponents.Clear();
			cacheToken = token;
			hasLoaded = false;
			isRefreshing = false;
			ReloadTable();
		}
		if (token == null || isRefreshing)
		{
			return;
		}
		isRefreshing = true;
		InternetCheckerBehavior.Instance.QueueRequest(HTTPRequestBuilder.GetFriendsRequest(token, HandleGetFriendsSuccess, HandleGetFriendsFailure));
	}

	/// <summary>
	/// After a request was sent to the user or the user's request approved: a user who had sent
	/// the player a request becomes a friend, anyone else a request sent.
	/// </summary>
	public void AddNewFriendToList(User user)
	{
		int received = cachedFriendListSet.Invited.FindIndex(x => x.ServiceIdentifier == user.ServiceIdentifier);
		if (received >= 0)
		{
			cachedFriendListSet.Invited.RemoveAt(received);
			cachedFriendListSet.Approved.Add(user);
		}
		else if (!cachedFriendListSet.ContainsUser(user))
		{
			cachedFriendListSet.Pending.Add(user);
		}
		ReloadTable();
	}

	#region Friend requests

	/// <summary>
	/// Wired to the add-friend button: the text typed is an e-mail address when it holds '@',
	/// else a username.
	/// </summary>
	public void DidTapAddFriendButton()
	{
		string target = addFriendInput.value == null ? string.Empty : addFriendInput.value.Trim();
		if (target.Length == 0)
		{
			return;
		}
		bool byEmail = target.Contains("@");
		if (byEmail ? cachedFriendListSet.ContainsUserWithEmail(target) : cachedFriendListSet.ContainsUserWithUsername(target))
		{
			AlertRootBehavior.Instance.PresentAlertPanel(AlertMessages.NoticeHeading, AlertMessages.FriendRequestAlreadySent, AlertMessages.OK);
			return;
		}
		SendFriendRequest(byEmail ? new FriendList { TargetUserEmail = target } : new FriendList { TargetUserUsername = target }, byEmail);
	}

	private void SendFriendRequest(FriendList friendList, bool byEmail)
	{
		string token = CymeMexSettings.Instance.AuthToken;
		var request = byEmail
			? HTTPRequestBuilder.SendEmailFriendRequestRequest(friendList, token, HandleFriendRequestSuccess, HandleRequestFailure)
			: HTTPRequestBuilder.SendUsernameFriendRequestRequest(friendList, token, HandleFriendRequestSuccess, HandleRequestFailure);
		OrtusProgressHUD.Instance.ShowProgressHUD("Sending Request");
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	public void ApproveFriendRequest(User user)
	{
		SendChange(HTTPRequestBuilder.ApproveFriendRequestRequest, user, "Accepting Request", () => AddNewFriendToList(user));
	}

	public void RejectFriendRequest(User user)
	{
		SendChange(HTTPRequestBuilder.RejectFriendRequestRequest, user, "Declining Request", () => RemoveFromLists(user));
	}

	/// <summary>
	/// Ends a friendship, or withdraws a request the player sent.
	/// </summary>
	public void RemoveFriend(User user)
	{
		SendChange(HTTPRequestBuilder.RemoveFriendRequest, user, "Removing Friend", () => RemoveFromLists(user));
	}

	public void BlockUser(User user)
	{
		SendChange(HTTPRequestBuilder.BlockFriendRequestRequest, user, "Blocking", () => {
			RemoveFromLists(user);
			cachedFriendListSet.Blocked.Add(user);
		});
	}

	private void SendChange(System.Func<FriendList, string, System.Action<ORHTTPRequest<JsonData>>, System.Action<ORHTTPRequest<JsonData>>, ORHTTPRequest<JsonData>> build,
	                        User user, string progressTitle, System.Action onSuccess)
	{
		var friendList = new FriendList {
			TargetUserServiceIdentifier = user.ServiceIdentifier,
			TargetUserUsername = user.Username,
			TargetUserEmail = user.Email
		};
		var request = build(friendList, CymeMexSettings.Instance.AuthToken, r => {
			OrtusProgressHUD.Instance.HideProgressHUD();
			onSuccess();
			ReloadTable();
		}, HandleRequestFailure);
		OrtusProgressHUD.Instance.ShowProgressHUD(progressTitle);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	private void RemoveFromLists(User user)
	{
		System.Predicate<User> same = x => x.ServiceIdentifier == user.ServiceIdentifier;
		cachedFriendListSet.Approved.RemoveAll(same);
		cachedFriendListSet.Invited.RemoveAll(same);
		cachedFriendListSet.Pending.RemoveAll(same);
	}

	private void HandleFriendRequestSuccess(ORHTTPRequest<User> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		addFriendInput.value = string.Empty;
		AddNewFriendToList(request.MappingResult.Payload);
	}

	private void HandleRequestFailure<T>(ORHTTPRequest<T> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		request.TryHandleFailureWithAlerts();
	}

	#endregion

	#region Server replies

	private void HandleGetFriendsSuccess(ORHTTPRequest<FriendListSet> request)
	{
		isRefreshing = false;
		if (cacheToken != CymeMexSettings.Instance.AuthToken)
		{
			return;
		}
		FriendListSet previous = cachedFriendListSet;
		FriendListSet received = request.MappingResult.Payload;
		cachedFriendListSet = new FriendListSet {
			Approved = received.Approved ?? new List<User>(),
			Invited = received.Invited ?? new List<User>(),
			Blocked = received.Blocked ?? new List<User>(),
			Pending = received.Pending ?? new List<User>()
		};
		if (hasLoaded)
		{
			AnnounceChanges(previous);
		}
		hasLoaded = true;
		ReloadTable();
	}

	private void HandleGetFriendsFailure(ORHTTPRequest<FriendListSet> request)
	{
		isRefreshing = false;
		// Polled: a failure waits for the next poll rather than alerting.
		request.TryHandleFailureSilently();
	}

	private void AnnounceChanges(FriendListSet previous)
	{
		foreach (User user in cachedFriendListSet.Invited)
		{
			if (!previous.Invited.Exists(x => x.ServiceIdentifier == user.ServiceIdentifier))
			{
				OrtusMessengerBehavior.Instance.ShowAlert(AlertContentType.FriendRequest, user);
			}
		}
		foreach (User user in cachedFriendListSet.Approved)
		{
			User before = previous.Approved.Find(x => x.ServiceIdentifier == user.ServiceIdentifier);
			if (before != null && before.Status == UserStatus.Offline && user.Status != UserStatus.Offline)
			{
				OrtusMessengerBehavior.Instance.ShowAlert(AlertContentType.HasComeOnline, user);
			}
		}
	}

	private void HandleRecentOpponentsSuccess(ORHTTPRequest<DTOList<User>> request)
	{
		recentOpponents = new List<User>(request.MappingResult.Payload);
		ReloadTable();
	}

	#endregion

	#region Table

	private void ReloadTable()
	{
		if (!IsShowing)
		{
			return;
		}
		rows = new List<User>();
		rows.AddRange(cachedFriendListSet.Invited);
		rows.AddRange(cachedFriendListSet.Approved);
		rows.AddRange(cachedFriendListSet.Pending);
		rows.AddRange(recentOpponents.FindAll(x => !cachedFriendListSet.ContainsUser(x)));
		emptyListLabel.text = rows.Count == 0 ? StringValues.FriendsListEmptyList : string.Empty;
		friendsTable.DataSource = this;
		friendsTable.ReloadData(true);
	}

	public int NumberOfRowsInTable(OrtusTableBehavior tableView)
	{
		return rows.Count;
	}

	public UIWidget WidgetCellForRowAtIndex(OrtusTableBehavior tableView, int index)
	{
		GameObject cell = NGUITools.AddChild(gameObject, rowPrefab);
		FriendListRowWidgetBehavior row = cell.GetComponent<FriendListRowWidgetBehavior>();
		User user = rows[index];
		row.User = user;
		row.onPressDelegate += HandleRowPressed;
		if (cachedFriendListSet.Approved.Contains(user))
		{
			int unread = OrtusMessengerBehavior.Instance.UnreadCountFrom(user);
			row.statusLabel.text = StringValues.GetStringForPlayerStatus(user.Status) + (unread > 0 ? " (" + unread + ")" : string.Empty);
			row.coloredBorder.color = user.Status == UserStatus.Offline ? OrtusColors.FriendsListOffline : OrtusColors.FriendsListOnline;
		}
		else if (cachedFriendListSet.Invited.Contains(user))
		{
			row.statusLabel.text = "Friend Request";
			row.coloredBorder.color = OrtusColors.FriendsListInviteReceived;
		}
		else if (cachedFriendListSet.Pending.Contains(user))
		{
			row.statusLabel.text = "Request Pending";
			row.coloredBorder.color = OrtusColors.FriendsListInviteSent;
		}
		else
		{
			row.statusLabel.text = "Recent Opponent";
			row.coloredBorder.color = OrtusColors.FriendsMenuDefault;
		}
		return cell.GetComponent<UIWidget>();
	}

	/// <summary>
	/// A friend opens the conversation; a request received asks accept or decline (declining is
	/// confirmed); a request sent asks whether to cancel it; a recent opponent is sent a request.
	/// </summary>
	private void HandleRowPressed(FriendListRowWidgetBehavior row)
	{
		User user = row.User;
		if (cachedFriendListSet.Approved.Contains(user))
		{
			OrtusMessengerBehavior.Instance.OpenConversation(user);
		}
		else if (cachedFriendListSet.Invited.Contains(user))
		{
			AlertMenuEvents events = new AlertMenuEvents();
			events.DidDismissWithIndex += (alert, index) => {
				if (index == 1)
					ApproveFriendRequest(user);
				else
					StartCoroutine(ConfirmNextFrame(AlertMessages.ConfirmDeclineFriend, () => RejectFriendRequest(user)));
			};
			AlertRootBehavior.Instance.PresentAlertPanel(user.Username, StringValues.AlertFriendRequest, "DECLINE", "ACCEPT", events);
		}
		else if (cachedFriendListSet.Pending.Contains(user))
		{
			Confirm(AlertMessages.ConfirmCancelFriend, () => RemoveFriend(user));
		}
		else
		{
			SendFriendRequest(new FriendList { TargetUserUsername = user.Username }, false);
		}
	}

	/// <summary>
	/// Asks the question with CANCEL and OK; OK runs the action.
	/// </summary>
	public void Confirm(string question, System.Action onConfirm)
	{
		AlertMenuEvents events = new AlertMenuEvents();
		events.DidDismissWithIndex += (alert, index) => {
			if (index == 1) onConfirm();
		};
		AlertRootBehavior.Instance.PresentAlertPanel(AlertMessages.NoticeHeading, question, AlertMessages.Cancel, AlertMessages.OK, events);
	}

	// The alert root takes a new alert only once the one being dismissed has gone.
	private IEnumerator ConfirmNextFrame(string question, System.Action onConfirm)
	{
		yield return null;
		Confirm(question, onConfirm);
	}

	#endregion

	private static FriendListSet EmptyFriendListSet()
	{
		return new FriendListSet {
			Approved = new List<User>(),
			Invited = new List<User>(),
			Blocked = new List<User>(),
			Pending = new List<User>()
		};
	}
}
