/*
 * Shows another player's profile panel on MainMenuRootBehavior's panel stack. SetUp must run
 * first: it stores the match entry, in-game flag, friend state and mute flag, then sets the back
 * and mute labels, starts the online wins fetch, sets the friend button and picks the banner flag.
 * Wins come from a queued HTTP request that a coroutine polls each frame, with one retry before
 * "?" is shown. The mute, add-friend and accept buttons send requests behind a progress HUD, and
 * only their success callbacks change the stored state and relabel the panel.
 */
using UnityEngine;
using System.Collections;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Webservice;
using LitJson;

public class PlayerProfileMenuBehavior : PanelControllerBehavior
{

	public UIButton backButton;
	public UIButton muteButton;
	public UIButton friendButton;
	public UILabel friendLabel;
	public UILabel muteLabel;
	public UILabel victoryLabel;
	public UILabel nameLabel;
	public UILabel pendingLabel;
	public UILabel backLabel;

	public Sprite redFlag;
	public Sprite blueFlag;
	public Sprite yellowFlag;
	public Sprite greenFlag;
	public UI2DSprite profileBanner;

	private FriendsListState requestState;
	private PlayerMatchEntry playerMatchEntry;
	/// <summary>
	/// Set only by SetUp; it controls the back wording, whether the mute button shows and how a
	/// back press pops panels.
	/// </summary>
	private bool IsInGame {get; set;}
	private bool IsMuted {get; set;}
	/// <summary>
	/// Once true, later SetUp calls skip the fetch and show the wins widget at once.
	/// </summary>
	public bool hasLoadedVictories;
	public UIWidget victoryWidget;
	/// <summary>
	/// Counts consecutive failed stats requests; a success resets it to zero.
	/// </summary>
	private int connectionFailures;

	// Use this for initialization
	public void Start()
	{
		StyleUI();
	}

	private void StyleUI()
	{
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		muteButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		friendButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		pendingLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
		nameLabel.ApplyNewLabelStyle(NewLabelStyle.LargeTextLabelStyle());
	}

	public void SetUp(PlayerMatchEntry pme, bool isInGame, FriendsListState friendState, bool isSquelched = false)
	{
		IsInGame = isInGame;
		IsMuted = isSquelched;
		requestState = friendState;
		playerMatchEntry = pme;
		nameLabel.text = playerMatchEntry.User.Username;
		if(IsInGame)
		{
			// With no panel controllers on the stack there is nothing to go back to, so the label
			// reads CLOSE.
			if(MainMenuRootBehavior.Instance.PanelControllers.Count == 0)
			{
				backLabel.text = "CLOSE";
			}
			else
			{
				backLabel.text = "BACK";
			}
			SetUpMuteLabel();
			muteButton.gameObject.SetActive(true);
		}
		else
		{
			backLabel.text = "BACK";
			muteButton.gameObject.SetActive(false);
		}

		SetUpVictoriesText();
		SetUpFriendLabel();
		SetUpAvatar();
	}

	private void SetUpMuteLabel()
	{
		if(!IsMuted)
		{
			muteLabel.text = "MUTE";
		}
		else
		{
			muteLabel.text = "UNMUTE";
		}
	}

	private void SetUpVictoriesText()
	{
		if(!hasLoadedVictories)
		{
			// The widget stays invisible until the request settles, when FadeInStats raises its
			// alpha.
			victoryWidget.alpha = 0f;
			LoadOnlineVictories();
		}
		else
		{
			victoryWidget.alpha = 1f;
		}
	}

	private void LoadOnlineVictories()
	{
		UserMatchStatistics matchStats = new UserMatchStatistics();
		// The service identifier is the only field filled in before the stats request is built.
		matchStats.UserPSK = playerMatchEntry.User.ServiceIdentifier;
		var request = HTTPRequestBuilder.GetPlayerStats(matchStats, CymeMexSettings.Instance.AuthToken);

		// InternetCheckerBehavior runs the request; the coroutine started next only waits on it
		// and dispatches the result.
		InternetCheckerBehavior.Instance.QueueRequest(request);
		StartCoroutine("PlayerStatsRunner",request);
	}

	private IEnumerator PlayerStatsRunner(ORHTTPRequest<UserMatchStatistics> request)
	{
		// Checks once per frame until the request reports it has finished.
		while(request.HasFinished == false)
		{
			yield return null;
		}

		if(request.WasSuccessful)
		{
			LoadStatsSuccess(request);
		}
		else
		{
			LoadStatsFailure(request);
		}
	}

	private void LoadStatsSuccess(ORHTTPRequest<UserMatchStatistics> request)
	{
		connectionFailures = 0;
		UserMatchStatistics mappingResult = request.MappingResult.Payload;
		victoryLabel.text = mappingResult.OnlineWins.ToString();
		StartCoroutine("FadeInStats");
		hasLoadedVictories = true;
	}

	private void LoadStatsFailure(ORHTTPRequest<UserMatchStatistics> request)
	{
		connectionFailures++;
		// Worked example: the first failure makes the count 1, so a fresh request is queued; if
		// that fails too the count is 2 and the label shows "?" with the fade-in.
		if(connectionFailures > 1)
		{
			victoryLabel.text = "?";
			StartCoroutine("FadeInStats");
		}
		else
		{
			LoadOnlineVictories();
		}
	}

	private IEnumerator FadeInStats()
	{
		float time = 0f;
		// Time grows by each frame's delta and is clamped to 0..1 before easing, so the fade lasts
		// about one second.
		while(time < 1f)
		{
			time += Time.deltaTime;
			victoryWidget.alpha = OrtusMath.QuadEaseOut(Mathf.Clamp01(time));
			yield return null;
		}
		// Pins alpha at exactly 1 whatever the easing gave on the last frame.
		victoryWidget.alpha = 1f;
		yield break;
	}

	private void SetUpFriendLabel()
	{
		// Each state sets the button and pending text together so nothing stale from an earlier
		// state remains.
		if(requestState == FriendsListState.FriendNormal)
		{
			friendButton.gameObject.SetActive(false);
			pendingLabel.text = string.Empty;
		}
		else if(requestState == FriendsListState.NotFriends)
		{
			friendButton.gameObject.SetActive(true);
			friendLabel.text = "ADD FRIEND";
			pendingLabel.text = string.Empty;
		}
		else if(requestState == FriendsListState.FriendRequestReceived)
		{
			friendButton.gameObject.SetActive(true);
			friendLabel.text = "ACCEPT REQUEST";
			pendingLabel.text = string.Empty;
		}
		else if(requestState == FriendsListState.FriendRequestSent)
		{
			friendButton.gameObject.SetActive(false);
			pendingLabel.text = "Request Pending";
		}
	}

	private void SetUpAvatar()
	{
		// A color outside these four leaves the banner's existing sprite in place.
		if(playerMatchEntry.PlayerColor == PlayerColor.Blue)
		{
			profileBanner.sprite2D = blueFlag;
		}
		else if(playerMatchEntry.PlayerColor == PlayerColor.Green)
		{
			profileBanner.sprite2D = greenFlag;
		}
		else if(playerMatchEntry.PlayerColor == PlayerColor.Red)
		{
			profileBanner.sprite2D = redFlag;
		}
		else if(playerMatchEntry.PlayerColor == PlayerColor.Yellow)
		{
			profileBanner.sprite2D = yellowFlag;
		}
	}

	public override void DidPressAndroidBackButton()
	{
		DidPressBackButton();
	}

	public void DidPressBackButton()
	{
		PlayButtonPressSound();
		// In game with exactly one panel controller on the stack, back also hides the background
		// panel and pops the whole stack; otherwise only one panel is popped.
		if(IsInGame && MainMenuRootBehavior.Instance.PanelControllers.Count == 1)
		{
			MainMenuRootBehavior.Instance.HideBackgroundPanel();
			MainMenuRootBehavior.Instance.PopPanelControllerStack(PanelControllerTransitionType.Right);
		}
		else
		{
			MainMenuRootBehavior.Instance.PopPanelController(PanelControllerTransitionType.Right);
		}
	}

	public void DidPressMuteButton()
	{
		PlayButtonPressSound();
		// The mute button is only shown in game, and both mute paths go through the match
		// controller as an online one.
		OnlineMatchControllerBehavior onlineController = MatchControllerBehavior.Instance as OnlineMatchControllerBehavior;
		if(!IsMuted)
		{
			OrtusProgressHUD.Instance.ShowProgressHUD("Muting Player");
			onlineController.SquelchPlayer(playerMatchEntry,
			                               (request)=>
			    {
					SquelchPlayerSuccess(request);
				},
			                               (request)=>
			    {
					SquelchPlayerFailure(request);
				});
		}
		else
		{
			OrtusProgressHUD.Instance.ShowProgressHUD("Unmuting Player");
			onlineController.UnsquelchPlayer(playerMatchEntry,
			                                 (request)=>
			    {
					UnsquelchPlayerSuccess(request);
				},
			                                 (request)=>
			    {
					UnsquelchPlayerFailure(request);
				});
		}
	}

	private void SquelchPlayerSuccess(ORHTTPRequest<JsonData> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		// Flag, label and the match controller's record change only after the server call
		// succeeds, so a failed call leaves all three as they were.
		IsMuted = true;
		SetUpMuteLabel();
		OnlineMatchControllerBehavior onlineController = MatchControllerBehavior.Instance as OnlineMatchControllerBehavior;
		onlineController.SetPlayerSquelched(playerMatchEntry, true);
	}

	private void SquelchPlayerFailure(ORHTTPRequest<JsonData> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		// The HUD is hidden first, then the request shows its own failure alerts.
		request.TryHandleFailureWithAlerts();
	}

	private void UnsquelchPlayerSuccess(ORHTTPRequest<JsonData> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		IsMuted = false;
		SetUpMuteLabel();
		OnlineMatchControllerBehavior onlineController = MatchControllerBehavior.Instance as OnlineMatchControllerBehavior;
		onlineController.SetPlayerSquelched(playerMatchEntry, false);
	}

	private void UnsquelchPlayerFailure(ORHTTPRequest<JsonData> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		request.TryHandleFailureWithAlerts();
	}

	public void DidPressFriendButton()
	{
		PlayButtonPressSound();
		// Built before the state check; in FriendNormal or FriendRequestSent no request is sent,
		// matching the hidden button.
		var targetFriendList = FriendListFromUser(playerMatchEntry.User);
		if(requestState == FriendsListState.NotFriends)
		{
			
			var request = HTTPRequestBuilder.SendUsernameFriendRequestRequest(targetFriendList, CymeMexSettings.Instance.AuthToken, HandleAddFriendSuccess, HandleAddFriendFailure);

			OrtusProgressHUD.Instance.ShowProgressHUD("Sending Request");
			InternetCheckerBehavior.Instance.QueueRequest(request);
		}
		else if(requestState == FriendsListState.FriendRequestReceived)
		{
			var request = HTTPRequestBuilder.ApproveFriendRequestRequest(targetFriendList, CymeMexSettings.Instance.AuthToken, HandleApproveFriendSuccess, HandleApproveFriendFailure);

			OrtusProgressHUD.Instance.ShowProgressHUD("Accepting Request");
			InternetCheckerBehavior.Instance.QueueRequest(request);
		}
	}

	private FriendList FriendListFromUser(User user)
	{
		// Carries username, email and service identifier of the profile's user as the target of
		// the friend request.
		return new FriendList()
		{
			TargetUserUsername = user.Username,
			TargetUserEmail = user.Email,
			TargetUserServiceIdentifier = user.ServiceIdentifier
		};
	}

	private void HandleAddFriendSuccess(ORHTTPRequest<CymeMex.Models.DTO.v1.User> request)
	{
		// The user returned by the server, not the profile's user, is what gets added to the
		// friends list.
		CymeMex.Models.DTO.v1.User returnedUser = request.MappingResult.Payload;
		FriendsListBehavior.Instance.AddNewFriendToList(returnedUser);
		// FriendRequestSent hides the friend button and shows "Request Pending".
		requestState = FriendsListState.FriendRequestSent;
		SetUpFriendLabel();
		OrtusProgressHUD.Instance.HideProgressHUD();
	}

	private void HandleAddFriendFailure(ORHTTPRequest<CymeMex.Models.DTO.v1.User> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		request.TryHandleFailureWithAlerts();
	}

	private void HandleApproveFriendSuccess(ORHTTPRequest<JsonData> request)
	{
		// The approve response is plain JSON, so the profile's own user is the one added to the
		// list.
		FriendsListBehavior.Instance.AddNewFriendToList(playerMatchEntry.User);
		// FriendNormal hides the friend button and clears the pending text.
		requestState = FriendsListState.FriendNormal;
		SetUpFriendLabel();
		OrtusProgressHUD.Instance.HideProgressHUD();
	}

	private void HandleApproveFriendFailure(ORHTTPRequest<JsonData> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		request.TryHandleFailureWithAlerts();
	}

	#region Panel lifecycle
	
	public override void panelDidAppear(bool animated)
	{

	}
	
	public override void panelWillAppear(bool animated)
	{
		
	}
	
	public override void panelWillDisappear(bool animated)
	{
		
	}
	
	public override void panelDidDisappear(bool animated)
	{
		
	}
	
	#endregion
}
