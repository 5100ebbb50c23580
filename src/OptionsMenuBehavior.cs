/*
 * Runs the options panel, used both in the main menu and as an in-game menu, the mode being chosen
 * by SetUp before Start runs. Start shows or hides groups of options for that mode, styles the
 * controls and loads their values from CymeMexSettings. Each tap handler writes a setting back to
 * CymeMexSettings and refreshes its row; volume changes also go straight to MasterAudio.
 * Resolution choice keeps three values: the applied resolution, the one shown on the selector, and
 * the one saved on entering fullscreen. Reset, after confirmation, logs out and clears
 * preferences, the database and custom decks.
 */
using UnityEngine;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using CymeMex.Client.Database.Managers;
using DarkTonic.MasterAudio;

public class OptionsMenuBehavior : PanelControllerBehavior
{
	public UILabel headerLabel;
	public UILabel notificationsLabel;
	public UILabel musicLabel;
	public UILabel resolutionLabel;
	public UILabel followCameraLabel;
	public UILabel effectsLabel;
	public UILabel defaultAILabel;
	public UILabel resButtonLabel;
	public UILabel fullscreenLabel;
	public UILabel cardGlowLabel;
	public UILabel aiChatLabel;

	public UIButton backButton;
	public UIButton resetButton;
	public UIButton feedbackButton;
	public UIButton nextResButton;
	public UIButton prevResButton;
	public UIButton applyResButton;
	public UIButton aiDifficultyButton;
	public AIDifficultyButtonBehavior aiDifficultyButtonBehavior;

	public UISlider musicVolumeSlider;
	public UISlider effectsVolumeSlider;

	public UILabel notificationsEnabledLabel;
	public UILabel followCameraEnabledLabel;
	public UILabel fullscreenEnabledLabel;
	public UILabel cardGlowEnabledLabel;
	public UILabel aiChatEnabledLabel;
	public UISprite notificationsCheckmarkSprite;
	public UISprite followCameraCheckmarkSprite;
	public UISprite fullscreenCheckmarkSprite;
	public UISprite cardGlowCheckmarkSprite;
	public UISprite aiChatCheckmarkSprite;
	public UIButton notificationsButton;
	public UIButton followCameraButton;
	public UIButton fullscreenButton;
	public UIButton cardGlowButton;
	public UIButton aiChatButton;
	public UIWidget notificationsContainer;
	public UIWidget resolutionContainer;
	public UIWidget onlyInGameOptionsContainer;
	public UIWidget resetButtonContainer;
	public UIWidget fullscreenContainer;
	public UIWidget followContainer;
	public UIGrid onlyInMenuOptionsContainer;

	Resolution currentResolution;
	Resolution displayedResolution;
	Resolution fullscreenResolution;
	/// <summary>
	/// Set only by SetUp, which must run before Start, since Start and the Update methods read it
	/// to decide which rows are shown and refreshed.
	/// </summary>
	bool _isInGameMenu;
	/// <summary>
	/// Decides, when fullscreen is turned off, whether fullscreenResolution is restored or the
	/// apply button is left enabled.
	/// </summary>
	bool isWrongFullscreenResolution;
	/// <summary>
	/// Keeps the apply button enabled even when the shown and applied resolutions match.
	/// </summary>
	bool shouldApplyAnyResolution;

	void Start()
	{
		// hide/show menu-specific containers
		onlyInGameOptionsContainer.gameObject.SetActive(_isInGameMenu);
		onlyInMenuOptionsContainer.gameObject.SetActive(!_isInGameMenu);

		resetButtonContainer.gameObject.SetActive(!_isInGameMenu);

		// if in game, feedback button is centred so we need to reposition it
		if (_isInGameMenu) {
			feedbackButton.transform.position = resetButton.transform.position;
		}

		// Notifications are saved on the logged-in user through a web request, so the row is shown
		// only when logged in.
		notificationsContainer.gameObject.SetActive(CymeMexSettings.Instance.IsLoggedIn);
		resolutionContainer.gameObject.SetActive(false); // unsupported, so hide
		currentResolution = CymeMexSettings.Instance.CurrentResolution; // the reset writes it back
		fullscreenContainer.gameObject.SetActive(false);

		if (!_isInGameMenu) {
			onlyInMenuOptionsContainer.Reposition();
		}

		StyleLabels();
		StyleButtons();

		InitializeSliderValues();
		UpdateNotificationButton();
		UpdateFollowCameraButton();
		UpdateCardGlowButton();
		UpdateAIChatButton();
	}

	public void SetUp(bool isInGameMenu) 
	{
		_isInGameMenu = isInGameMenu;
	}

	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}
	
	/// <summary>
	/// Shared by the on-screen back button and the Android back key.
	/// </summary>
	public void DidTapBackButton()
	{
		PlayButtonPressSound();
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}

	public void DidTapFeedback()
	{
		PlayButtonPressSound();
		PushPanel("MainMenuPrefabs/FeedbackPanel");
	}

	public void DidTapReset()
	{
		PlayButtonPressSound();

		// Add confirm to reset options
		AlertMenuEvents alertMenuEvents = new AlertMenuEvents();
		// Index 1 matches RESET, the second button passed below; any other index leaves everything
		// unchanged.
		alertMenuEvents.DidDismissWithIndex += (AlertMenuBehavior behavior, int index) => {
			if (index == 1) {
				// always log out
				if (CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled) {
					OrtusMessengerBehavior.Instance.HideMessenger();
				}
				CymeMexSettings.Instance.LogOut();

				// Volumes are reapplied from the settings after the preferences are wiped, and the
				// resolution captured in Start is written back so it survives the reset.
				PlayerPrefs.DeleteAll();
				MasterAudio.MasterVolumeLevel = CymeMexSettings.Instance.EffectsVolume;
				MasterAudio.PlaylistMasterVolume = CymeMexSettings.Instance.MusicVolume;
				CymeMexSettings.Instance.CurrentResolution = currentResolution;

				DatabaseManagerBehavior.Instance.TryResetDatabase();

				// delete decks
				DeckIOHelpers.DeleteAllCustomDecks();

				RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
				OrtusAnalytics.Options("Reset");
			}
		};
		// The reset happens only in the confirm callback above; presenting the alert changes
		// nothing by itself.
		AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Are you sure you want to reset? This will delete all settings, saved games and custom decks.", 
			"CANCEL", 
			"RESET",
			alertMenuEvents);
	}

	public void DidAdjustEffectsVolumeSlider()
	{
		CymeMexSettings.Instance.EffectsVolume = effectsVolumeSlider.value;
		// Effects volume drives MasterAudio's master volume, while music drives its playlist
		// volume.
		MasterAudio.MasterVolumeLevel = CymeMexSettings.Instance.EffectsVolume;
	}

	public void DidAdjustMusicVolumeSlider()
	{
		CymeMexSettings.Instance.MusicVolume = musicVolumeSlider.value;
		MasterAudio.PlaylistMasterVolume = CymeMexSettings.Instance.MusicVolume;
	}
	
	public void DidTapNotificationsButton()
	{
		PlayButtonPressSound();

		var loggedInUser = CymeMexSettings.Instance.LoggedInUser;
		// The flag is flipped on the cached user before the request; the label changes only when
		// HandleNotificationsSuccess refreshes the user from the reply, and on failure the HUD
		// closes and the request shows its alerts.
		loggedInUser.EmailSubscription = !loggedInUser.EmailSubscription;
		var request = HTTPRequestBuilder.SetEmailNotifications(loggedInUser,
				CymeMexSettings.Instance.AuthToken,
				HandleNotificationsSuccess,
				HandleNotifcationsFailure);
		InternetCheckerBehavior.Instance.QueueRequest(request);
		OrtusProgressHUD.Instance.ShowProgressHUD("Saving settings");
	}

	public void DidTapNextResolutionButton()
	{
		PlayButtonPressSound();

		// Moves the selector only; nothing changes on screen until Apply is tapped.
		displayedResolution = NextResolution(true);
		RefreshResolutionUI();
	}

	public void DidTapPrevResolutionButton()
	{
		PlayButtonPressSound();

		displayedResolution = NextResolution(false);
		RefreshResolutionUI();
	}

	public void DidTapApplyButton()
	{
		PlayButtonPressSound();

		shouldApplyAnyResolution = false;

		currentResolution = displayedResolution;
		// Applies at once in the current fullscreen mode, then saves it; afterwards the shown and
		// applied values match, so RefreshResolutionUI disables Apply.
		Screen.SetResolution(currentResolution.width, currentResolution.height, CymeMexSettings.Instance.FullscreenEnabled);
		CymeMexSettings.Instance.CurrentResolution = currentResolution;
		RefreshResolutionUI();

		// Reports the aspect ratio, for example 1920 / 1080 ≈ 1.78.
		OrtusAnalytics.OptionsResolution((float)currentResolution.width / (float)currentResolution.height);
	}

	public void DidTapAIDifficultyButton()
	{
		PlayButtonPressSound();
		aiDifficultyButtonBehavior.SetNextDifficultyMode();
		// The button cycles its own mode and the setting is copied from it, so the two stay in
		// step.
		CymeMexSettings.Instance.PreferredAIDifficulty = aiDifficultyButtonBehavior.difficultyMode;
	}
		
	public void DidTapFollowCameraButton()
	{
		PlayButtonPressSound();
		// The follow camera state lives on the match controller rather than CymeMexSettings, so
		// this handler needs a running match.
		bool enabled = MatchControllerBehavior.Instance.GetFollowCameraEnabled();
		MatchControllerBehavior.Instance.SetFollowCameraEnabled(!enabled);
		UpdateFollowCameraButton();
	}

	public void DidTapCardGlowButton()
	{
		PlayButtonPressSound();
		CymeMexSettings.Instance.CardGlowEnabled = !CymeMexSettings.Instance.CardGlowEnabled;
		UpdateCardGlowButton();
		// Cards already in hand in the running match are updated at once.
		MatchControllerBehavior.Instance.UpdateCardGlowInHand();
	}

	public void DidTapAIChatButton()
	{
		PlayButtonPressSound();
		CymeMexSettings.Instance.AIChatEnabled = !CymeMexSettings.Instance.AIChatEnabled;
		UpdateAIChatButton();
	}
		
	public void DidTapFullscreenButton()
	{
		PlayButtonPressSound();
		var enabled = !CymeMexSettings.Instance.FullscreenEnabled;
		CymeMexSettings.Instance.FullscreenEnabled = enabled;

		// Toggling reapplies the applied resolution in the new mode.
		Screen.SetResolution(currentResolution.width, currentResolution.height, enabled);

		if (enabled) {
			// if we're in fullscreen, apply the current resolution by default
			shouldApplyAnyResolution = false;
			isWrongFullscreenResolution = false;
			// Remembers the resolution fullscreen was entered with, to restore it when leaving.
			fullscreenResolution = currentResolution;
		} else {
			// turning off fullscreen


			if (!isWrongFullscreenResolution) {
				// if the current resolution is correct for fullscreen
				// we need to apply the fullscreen resolution, not the game's resolution
				shouldApplyAnyResolution = false;
				displayedResolution = fullscreenResolution;
				currentResolution = fullscreenResolution;
			} else {
				shouldApplyAnyResolution = true;
			}

			RefreshResolutionUI();
		}

		fullscreenCheckmarkSprite.gameObject.SetActive(enabled);
		fullscreenEnabledLabel.text = enabled ? "Enabled" : "Disabled";

		OrtusAnalytics.OptionsFullscreen(enabled);
	}

	Resolution NextResolution(bool isNextLarger) {
		var resolutions = Screen.resolutions.ToList();
		// If displayedResolution is not in Screen.resolutions, IndexOf gives -1, so next asks for
		// index 0 and previous for -2.
		int index = resolutions.IndexOf(displayedResolution);
		if (isNextLarger) {
			index++;
		} else {
			index--;
		}
		return resolutions.Get(index);
	}

	void RefreshResolutionUI() {
		resButtonLabel.text = "" + displayedResolution.width.ToString() + "x" + displayedResolution.height.ToString();
		// Example: applied 1920x1080 and shown 1280x720 enable Apply; once they match it stays
		// disabled unless shouldApplyAnyResolution is set.
		applyResButton.isEnabled = (shouldApplyAnyResolution || !currentResolution.Equals(displayedResolution));
	}

	void StyleLabels()
	{
		var labels = new System.Collections.Generic.List<UILabel>() {
			notificationsLabel,
			musicLabel,
			resolutionLabel,
			followCameraLabel,
			effectsLabel,
			defaultAILabel,
			fullscreenLabel,
			cardGlowLabel,
			aiChatLabel,
		};
		
		foreach (UILabel label in labels) {
			label.ApplyNewLabelStyle(NewLabelStyle.NarrowButtonLabelStyle());
			label.color = Color.white;
		}

		headerLabel.ApplyNewLabelStyle(NewLabelStyle.HeaderStyle());
		resButtonLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
	}
	
	void StyleButtons()
	{
		var buttons = new System.Collections.Generic.List<UIButton>() {
			backButton,
			resetButton,
			feedbackButton,
			applyResButton,
			prevResButton,
			nextResButton
		};
		
		foreach (UIButton button in buttons) {
			button.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		}

		notificationsButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		cardGlowButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		aiDifficultyButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		aiChatButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		followCameraButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		fullscreenButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
		// Makes the AI button show the saved difficulty from the start.
		aiDifficultyButtonBehavior.SetDifficultyMode(CymeMexSettings.Instance.PreferredAIDifficulty);
	}

	void HandleNotificationsSuccess(CymeMex.Webservice.ORHTTPRequest<CymeMex.Models.DTO.v1.User> request) {
		OrtusProgressHUD.Instance.HideProgressHUD();
		CymeMexSettings.Instance.RefreshLoggedInUser(request.MappingResult.Payload);
		UpdateNotificationButton();
	}

	void HandleNotifcationsFailure(CymeMex.Webservice.ORHTTPRequest<CymeMex.Models.DTO.v1.User> request) {
		OrtusProgressHUD.Instance.HideProgressHUD();
		request.TryHandleFailureWithAlerts();
	}

	void UpdateNotificationButton()
	{
		// Guests get an empty status, no checkmark and a disabled button; logged-in users see
		// their EmailSubscription flag.
		if (!CymeMexSettings.Instance.IsLoggedIn)
			notificationsEnabledLabel.text = "";
		else if (CymeMexSettings.Instance.LoggedInUser.EmailSubscription)
			notificationsEnabledLabel.text = "Enabled";
		else
			notificationsEnabledLabel.text = "Disabled";

		notificationsCheckmarkSprite.gameObject.SetActive(CymeMexSettings.Instance.IsLoggedIn && CymeMexSettings.Instance.LoggedInUser.EmailSubscription);

		// disable the button for guests
		notificationsButton.isEnabled = CymeMexSettings.Instance.IsLoggedIn;
	}

	void UpdateFollowCameraButton() {
		// follow camera doesn't work in the build deck menu at all, so hide the option
		// hide it in replays as well
		if (_isInGameMenu) {
			if (MatchControllerBehavior.Instance.IsContinueWatchingGame) {
				followContainer.gameObject.SetActive(false);
			} else {
				// Reads the match controller each time, so the label follows toggles made by
				// DidTapFollowCameraButton.
				bool enabled = MatchControllerBehavior.Instance.GetFollowCameraEnabled();
				followCameraCheckmarkSprite.gameObject.SetActive(enabled);
				followCameraEnabledLabel.text = enabled ? "Enabled" : "Disabled";
			}
		}
	}

	void UpdateCardGlowButton() {
		// Card glow and AI chat rows are refreshed only in the in-game menu.
		if (_isInGameMenu) {
			bool enabled = CymeMexSettings.Instance.CardGlowEnabled;
			cardGlowCheckmarkSprite.gameObject.SetActive(enabled);
			cardGlowEnabledLabel.text = enabled ? "Enabled" : "Disabled";
		}
	}

	void UpdateAIChatButton() {
		if (_isInGameMenu) {
			bool enabled = CymeMexSettings.Instance.AIChatEnabled;
			aiChatCheckmarkSprite.gameObject.SetActive(enabled);
			aiChatEnabledLabel.text = enabled ? "Enabled" : "Disabled";
		}
	}

	void InitializeSliderValues()
	{
		// Sliders start at the saved volumes, which the DidAdjust handlers read back from each
		// slider's value.
		musicVolumeSlider.value = CymeMexSettings.Instance.MusicVolume;
		effectsVolumeSlider.value = CymeMexSettings.Instance.EffectsVolume;
	}
}
