/*
 * Runs the account panel. Before each appearance it fills the name, the Steam link state and the
 * stat labels. Until a load succeeds, it draws cached stats and starts a coroutine that waits on a
 * server stats request. On success the server result is stored, higher offline counts are pushed
 * back and the labels are redrawn; on failure the request is retried once before the panel settles
 * for cached stats. Two toggles switch between the leaderboard and victory categories and fade
 * between the stats and settings views.
 */
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using UnityEngine;
using System;
using System.Collections;

public class AccountMenuBehavior : PanelControllerBehavior, IUpgradeFlowDelegate
{
	#region Properties

	public UIButton backButton;
	public UIButton upgradeButton;
	public UIButton logoutButton;
	public UIButton statsButton;
	public UIButton usernameButton;
	public UIButton passwordButton;
	public UIButton activationButton;
	public UIButton steamButton;
	public UIButton toggleButton;
	public UILabel nameLabel;
	public UILabel offlineVictoriesLabel;
	public UILabel onlineVictoriesLabel;
	public UILabel steamLabel;
	public UILabel previousLabel;
	public UILabel banner2PLabel;
	public UILabel banner3PLabel;
	public UILabel banner4PLabel;
	public UILabel previousGoldLabel;
	public UILabel previousSilverLabel;
	public UILabel previousBronzeLabel;
	public UILabel statsLabel;
	public UIWidget offlineWidget;
	public UIWidget onlineWidget;
	public UIWidget statsWidget;
	public UIWidget settingsWidget;
	public UIWidget victoriesWidget;
	public UIWidget leaderboardWidget;
	public UIWidget leaderboardHistoryWidget;
	public UISprite settingsSprite;
	public UISprite statsSprite;
	public UI2DSprite banner2PSprite;
	public UI2DSprite banner3PSprite;
	public UI2DSprite banner4PSprite;
	public Sprite goldBanner;
	public Sprite silverBanner;
	public Sprite bronzeBanner;
	public Sprite defaultBanner;
	public Sprite unrankedBanner;

	/// <summary>
	/// Counts consecutive failed stats loads. It resets only on success and persists across
	/// appearances, so once two failures have happened, a later failure shows cached stats without
	/// retrying.
	/// </summary>
	private int connectionFailures = 0;
	/// <summary>
	/// Set true only after a successful load; until then every panelWillAppear redraws cached stats
	/// and sends a new request.
	/// </summary>
	private bool hasLoadedVictories = false;
	private bool isShowingStats = true;
	private bool isShowingLeaderboard = true;
	/// <summary>
	/// Seconds for the stats/settings fade. ReloadToggleSprites divides deltaTime by it, so at 60
	/// fps each frame adds about 0.067 and the fade ends after about 15 frames.
	/// </summary>
	private float fadeTweenDuration = 0.25f;
	#endregion

	#region Unity Methods

	public void Start()
	{
		StyleUI();
	}

	#endregion

	#region Styling

	private void StyleUI()
	{
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		upgradeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		logoutButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		statsButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		toggleButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		usernameButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		passwordButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		activationButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		steamButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		nameLabel.ApplyNewLabelStyle(NewLabelStyle.LargeTextLabelStyle());
		banner2PLabel.ApplyNewLabelStyle(NewLabelStyle.VeryLargeTextLabelStyle());
		banner3PLabel.ApplyNewLabelStyle(NewLabelStyle.VeryLargeTextLabelStyle());
		banner4PLabel.ApplyNewLabelStyle(NewLabelStyle.VeryLargeTextLabelStyle());
		previousLabel.ApplyNewLabelStyle(NewLabelStyle.BigButtonLabelStyle());
		previousBronzeLabel.ApplyNewLabelStyle(NewLabelStyle.LargeTextLabelStyle());
		previousSilverLabel.ApplyNewLabelStyle(NewLabelStyle.LargeTextLabelStyle());
		previousGoldLabel.ApplyNewLabelStyle(NewLabelStyle.LargeTextLabelStyle());
	}

	#endregion

	#region Lifetime Methods

	public override void panelDidAppear(bool animated)
	{

	}

	public override void panelWillAppear(bool animated)
	{
		SetUpPlayerStats();
		ReloadContent();
		ReloadStatCategory();
	}

	public override void panelWillDisappear(bool animated)
	{
		// Stops only the coroutine that waits on the result. Because hasLoadedVictories stays
		// false, the next appearance sends a fresh request. Stopping by name works because the
		// runner was started with the string overload.
		this.StopCoroutine("PlayerStatsRunner");
	}

	public override void panelDidDisappear(bool animated)
	{
		this.StopCoroutine("FadeInStats");
	}

	#endregion

	private void SetUpPlayerStats()
	{
		if(!hasLoadedVictories)
		{
			// Cached stats fill the labels right away, so the panel is not blank while the server
			// request is pending.
			PopuplateStats(CymeMexSettings.Instance.LoggedInPlayerStats);
			LoadPlayerStats();
		}
	}

	private void ReloadStatCategory()
	{
		if (isShowingLeaderboard)
		{
			statsLabel.text = "LEADERBOARD STATS";
			leaderboardWidget.alpha = 1f;
			victoriesWidget.alpha = 0f;
		}
		else
		{
			statsLabel.text = "VICTORY STATS";
			leaderboardWidget.alpha = 0f;
			victoriesWidget.alpha = 1f;
		}
	}

	private void PopuplateStats(UserMatchStatistics stats)
	{
		onlineVictoriesLabel.text = stats.OnlineWins.ToString();
		offlineVictoriesLabel.text = stats.OfflineWins.ToString();

		SetBannerSprite(banner2PSprite, stats.Current2PRank);
		SetBannerSprite(banner3PSprite, stats.Current3PRank);
		SetBannerSprite(banner4PSprite, stats.Current4PRank);

		previousGoldLabel.text = stats.PreviousGoldRanks.ToString();
		previousSilverLabel.text = stats.PreviousSilverRanks.ToString();
		previousBronzeLabel.text = stats.PreviousBronzeRanks.ToString();
	}

	/// <summary>
	/// Maps a placement to a banner: 0 is unranked, 1 is gold, 2 to 10 silver, 11 to 100 bronze,
	/// and anything above 100 gets the default. For example, 7 gets silver and 250 gets the
	/// default.
	/// </summary>
	private void SetBannerSprite(UI2DSprite banner, int placement)
	{
		if(placement == 0)
		{
			banner.sprite2D = unrankedBanner;
		}
		else if(placement == 1)
		{
			banner.sprite2D = goldBanner;
		}
		else if(placement <= 10)
		{
			banner.sprite2D = silverBanner;
		}
		else if(placement <= 100)
		{
			banner.sprite2D = bronzeBanner;
		}
		else
		{
			banner.sprite2D = defaultBanner;
		}
	}

	private void LoadPlayerStats()
	{
		UserMatchStatistics requestModel = new UserMatchStatistics ();
		requestModel.UserPSK = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;

		// The request goes into the internet checker's queue and is watched here. The coroutine is
		// started by name so that panelWillDisappear can stop it with StopCoroutine(string).
		var request = HTTPRequestBuilder.GetPlayerStats(requestModel, CymeMexSettings.Instance.AuthToken);
		InternetCheckerBehavior.Instance.QueueRequest(request);

		this.StartCoroutine("PlayerStatsRunner", request);
	}

	IEnumerator PlayerStatsRunner(ORHTTPRequest<UserMatchStatistics> request)
	{
		while (!request.HasFinished)
		{
			yield return null;
		}

		if (request.WasSuccessful)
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

		UserMatchStatistics serverStats = request.MappingResult.Payload;
		// The server result is stored before localStats is read; the setter keeps the greater
		// offline counts, so localStats holds this device's offline counts where they are higher.
		CymeMexSettings.Instance.LoggedInPlayerStats = serverStats;

		UserMatchStatistics localStats = CymeMexSettings.Instance.LoggedInPlayerStats;
		// Local offline counts that are higher than the server's are sent back. For example, 3
		// offline wins on the server and 5 locally triggers a submit, while equal counts send
		// nothing.
		if(localStats.OfflineWins > serverStats.OfflineWins || localStats.OfflineLosses > serverStats.OfflineLosses)
		{
			SubmitLocalPlayerStats(localStats);
		}

		PopuplateStats(localStats);

		hasLoadedVictories = true;
	}

	private void LoadStatsFailure(ORHTTPRequest<UserMatchStatistics> request)
	{
		connectionFailures++;

		// The first failure retries at once through LoadPlayerStats, and a second consecutive
		// failure shows cached stats instead. Trace: failure 1 retries, failure 2 shows cached
		// stats.
		if(connectionFailures > 1)
		{
			UserMatchStatistics localStats = CymeMexSettings.Instance.LoggedInPlayerStats;
			PopuplateStats(localStats);
		}
		else
		{
			LoadPlayerStats();
		}
	}

	private void SubmitLocalPlayerStats(UserMatchStatistics localStats)
	{
		var request = HTTPRequestBuilder.SaveOfflinePlayerStats(localStats, CymeMexSettings.Instance.AuthToken);
		InternetCheckerBehavior.Instance.QueueRequest(request);
	}

	IEnumerator ReloadToggleSprites()
	{
		// The outgoing view and its toggle sprite snap to alpha 0 immediately. The incoming view
		// and the other toggle sprite then fade up from near 0 over fadeTweenDuration.
		if(isShowingStats)
		{
			settingsWidget.alpha = 0f;
			statsSprite.alpha = 0f;
		}
		else
		{
			statsWidget.alpha = 0f;
			settingsSprite.alpha = 0f;
		}

		float tweenFactor = 0f;
		while(tweenFactor < 1f)
		{
			tweenFactor += Time.deltaTime/fadeTweenDuration;
			// Clamping makes the last step exactly 1, so the loop always ends with the incoming
			// view fully opaque, even when a long frame overshoots.
			tweenFactor = Mathf.Clamp01(tweenFactor);

			float factor = tweenFactor.QuadEaseOut();

			if(isShowingStats)
			{
				statsWidget.alpha = factor;
				settingsSprite.alpha = factor;
			}
			else
			{
				settingsWidget.alpha = factor;
				statsSprite.alpha = factor;
			}

			yield return null;
		}
	}

	public void ReloadContent()
	{
		nameLabel.text = CymeMexSettings.Instance.LoggedInUser.Username;

		this.activationButton.gameObject.SetActive(false);
		this.upgradeButton.gameObject.SetActive(false);

        // The link label wins when both flags are set. With neither flag set the Steam button is
        // hidden, and this method never reactivates it on a later reload.
        if (OrtusSteamManager.Instance.ShouldShowSteamLinkInAccount)
		{
			steamLabel.text = "Link Steam Account".ToUpper();
		}
		else if (OrtusSteamManager.Instance.ShouldShowSteamUnlinkInAccount)
		{
			steamLabel.text = "Unlink Steam Account".ToUpper();
		}
		else
		{
			steamButton.gameObject.SetActive(false);
		}
	}

	#region Events

	public void DidPressStatsButton()
	{
		PlayButtonPressSound();
		isShowingLeaderboard = !isShowingLeaderboard;
		ReloadStatCategory();
	}

	public void DidPressAccountToggleButton()
	{
		PlayButtonPressSound();
		isShowingStats = !isShowingStats;

		// Stopping first keeps two fades from writing alphas at once when the toggle is tapped
		// again mid-fade. Both calls use the string form so the stop finds the named coroutine.
		this.StopCoroutine("ReloadToggleSprites");
		this.StartCoroutine("ReloadToggleSprites");
	}

	public void DidPressChangeUsernameButton()
	{
		PlayButtonPressSound();
		PushPanel("MainMenuPrefabs/ChangeUsernameMenuPanel");
	}

	public void DidPressChangePasswordButton()
	{
		PlayButtonPressSound();

		GameObject gameObject = RootBehavior.AttachedObject.AddChild("MainMenuPrefabs/ChangePasswordMenuPanel");
		// The panel's PanelControllerBehavior is cast to ChangePasswordMenuBehavior, and SetUp
		// receives the logged-in email before the push.
		ChangePasswordMenuBehavior menu = (ChangePasswordMenuBehavior)gameObject.GetComponent<PanelControllerBehavior>();
		menu.SetUp(CymeMexSettings.Instance.LoggedInUser.Email);

		RootBehavior.PushPanelController(menu, PanelControllerTransitionType.Left);
	}

	public void DidPressUpgradeActivationButton()
	{
		PlayButtonPressSound();

		GameObject gameObject = RootBehavior.AttachedObject.AddChild("MainMenuPrefabs/UpgradeActivationMenuPanel");
		// EntryLocationString gets the same AccountPanel tag that DidPressUpgradeButton passes,
		// and it is set before the panel is pushed.
		PanelControllerBehavior controller = gameObject.GetComponent<PanelControllerBehavior>();
		(controller as UpgradeActivationMenuBehavior).EntryLocationString = "AccountPanel";

		RootBehavior.PushPanelController(controller, PanelControllerTransitionType.Left);
	}

	public void DidPressSteamLinkButton()
	{
		PlayButtonPressSound();

        // Checks the flags in the same order as ReloadContent, so the popup matches the label:
        // true for link, false for unlink, and nothing when neither flag is set.
        if (OrtusSteamManager.Instance.ShouldShowSteamLinkInAccount) 
		{
			PopupPanelBehavior.Instance.ShowSteamConfirmPopup(true);
        } 
		else if (OrtusSteamManager.Instance.ShouldShowSteamUnlinkInAccount) 
		{
			PopupPanelBehavior.Instance.ShowSteamConfirmPopup(false);
		}
	}

	public void DidPressBackButton()
	{
		PlayButtonPressSound();
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}

	public void DidPressUpgradeButton()
	{
		PlayButtonPressSound();
		// This panel is passed as the upgrade flow delegate, so the two delegate methods below
		// receive the outcome.
		UpgradeAccountMenuBehavior.GoToUpgradeAccountMenu(this.RootBehavior, this, "AccountPanel");
	}

	public void DidPressLogOutButton()
	{
		PlayButtonPressSound();

		OrtusMessengerBehavior.Instance.HideMessenger();
		OrtusMessengerBehavior.Instance.SetPlayerOffline();

		CymeMexSettings.Instance.LogOut();
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}

	#endregion

	#region Override Methods

	public override void DidPressAndroidBackButton()
	{
		DidPressBackButton();
	}

	#endregion

	#region Delegate Methods

	public void OnUpgradeCompletion(UpgradeAccountMenuBehavior menuBehavior)
	{
	}

	/// <summary>
	/// Cancelling the upgrade pops the top panel to the right; completion does nothing here.
	/// </summary>
	public void OnUpgradeCancellation(UpgradeAccountMenuBehavior menuBehavior)
	{
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}

	#endregion
}
