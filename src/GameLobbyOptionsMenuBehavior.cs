/*
 * Unity lobby panel that edits a match's scene and its tournament rules, turn timer and game
 * series flags on local copies, then hands them to Delegate when the user leaves. Start seeds the
 * fields from Delegate.AuthMatch, so Delegate must be set before Start runs. The toggle and arrow
 * handlers change only those fields and the checkmarks or scene widget. DidTapBackButton is the
 * single point where edits are passed back, and it then pops the panel.
 */
using System;
using UnityEngine;
using CymeMex.Models.DTO.v1;

/// Game lobby settings menu.
public class GameLobbyOptionsMenuBehavior : PanelControllerBehavior {
	[SerializeField]
    public UIButton backButton;
	[SerializeField]
    public UIButton locationLeftButton;
	[SerializeField]
    public UIButton locationRightButton;
	[SerializeField]
    public UIButton tournamentRulesButton;
	[SerializeField]
    public UIButton timerButton;
	[SerializeField]
    public UIButton seriesButton;
	[SerializeField]
    public UIButton tournamentRulesInformationButton;
	[SerializeField]
    public UIButton timerInformationButton;
	[SerializeField]
    public UIButton seriesInformationButton;
	[SerializeField]
    public UISprite tournamentRulesCheckmarkSprite;
	[SerializeField]
    public UISprite timerCheckmarkSprite;
	[SerializeField]
    public UISprite seriesCheckmarkSprite;
	[SerializeField]
    public UIWidget offlineBanner;
	[SerializeField]
    public UIWidget onlineBanner;
	[SerializeField]
    public UIWidget gameTimerWidget;
	[SerializeField]
    public UIWidget gameSeriesWidget;

    public GameLobbyOptionsSceneWidgetBehavior sceneWidget;

    public IGameLobbyMenuBehaviorDelegate Delegate {
		get;
		set;
	}

	/// <summary>
	/// Scene kept as an int index so the arrow buttons can do wrap-around arithmetic on it; every
	/// use casts it back through short to MatchSceneName.
	/// </summary>
	private int currentScene;
    
    private bool seriesEnabled;
    private bool timerEnabled;
    private bool tournamentRulesEnabled;

    private void Start() {
		StyleButtons();
        currentScene =  (short)Delegate.AuthMatch.SceneName;
        sceneWidget.SetScene((MatchSceneName)(short)currentScene);

		// Offline controllers hide the timer and series rows and show the offline banner; any
		// other delegate shows both rows and the online banner.
		if (Delegate as OfflineGameLobbyController != null) {
			offlineBanner.alpha = 1;
			onlineBanner.alpha = 0;

			gameTimerWidget.alpha = 0;
			gameSeriesWidget.alpha = 0;
		} else {
			offlineBanner.alpha = 0;
			onlineBanner.alpha = 1;

			gameTimerWidget.alpha = 1;
			gameSeriesWidget.alpha = 1;
		}

        // Working copies of the match flags; the toggle handlers flip these, not AuthMatch, so
        // edits stay local until the back button saves them.
        tournamentRulesEnabled = Delegate.AuthMatch.TournamentRules;
        timerEnabled = Delegate.AuthMatch.TurnTimersEnabled;
        seriesEnabled = Delegate.AuthMatch.GameSeries;

		tournamentRulesCheckmarkSprite.alpha = tournamentRulesEnabled ? 1 : 0;
		timerCheckmarkSprite.alpha = timerEnabled ? 1 : 0;
		seriesCheckmarkSprite.alpha = seriesEnabled ? 1 : 0;
    }

	private void StyleButtons() {
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		locationLeftButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		locationRightButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		seriesButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		seriesInformationButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		timerButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		timerInformationButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		tournamentRulesButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		tournamentRulesInformationButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}

	// bound to the Android back button
	public override void DidPressAndroidBackButton() {
		DidTapBackButton ();
	}

	public void DidTapBackButton() {
		PlayButtonPressSound();
        // Scene change is reported only when the index differs from the match's current scene. The
        // three flags are saved on every exit, changed or not, before the panel is popped.
        if(Delegate.AuthMatch.SceneName != (MatchSceneName)(short)currentScene) {
            Delegate.DidChangeScene((MatchSceneName)(short)currentScene);
        }

        Delegate.DidSaveGameOptions(tournamentRulesEnabled, timerEnabled, seriesEnabled);
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}
    
	public void DidTapLeftLocationButton() {
		PlayButtonPressSound();
        // Steps back with wrap-around: with 4 scene names, index 0 goes to 3 and index 2 goes to
        // 1.
        currentScene = currentScene == 0 ? GameConstants.SceneNames().Count - 1 : currentScene - 1;
        sceneWidget.SwitchToScene((MatchSceneName)(short)currentScene);
    }

	public void DidTapRightLocationButton() {
		PlayButtonPressSound();
        // Steps forward with wrap-around: with 4 scene names, (3 + 1) % 4 gives 0 and (1 + 1) % 4
        // gives 2.
        currentScene = (currentScene + 1) % GameConstants.SceneNames().Count;
        sceneWidget.SwitchToScene((MatchSceneName)(short)currentScene);
    }

	public void DidTapSeriesButton() {
		PlayButtonPressSound();
        // Flipping the flag and setting the checkmark alpha together keeps the sprite in step with
        // the value that will be saved.
        seriesEnabled = !seriesEnabled;
		seriesCheckmarkSprite.alpha = seriesEnabled ? 1 : 0;
    }

	public void DidTapSeriesInformationButton() {
		PlayButtonPressSound();
		// Information buttons only open a popup and leave the match options untouched.
		PopupPanelBehavior.Instance.ShowInformationalPopup(PopupPanelType.InfoGameSeries);
    }

    public void DidTapTimerButton() {
		PlayButtonPressSound();
        timerEnabled = !timerEnabled;
		timerCheckmarkSprite.alpha = timerEnabled ? 1 : 0;
    }

    public void DidTapTimerInformationButton() {
		PlayButtonPressSound();
		PopupPanelBehavior.Instance.ShowInformationalPopup(PopupPanelType.InfoGameTimer);
    }

	public void DidTapTournamentRulesButton() {
		PlayButtonPressSound();
        tournamentRulesEnabled = !tournamentRulesEnabled;
		tournamentRulesCheckmarkSprite.alpha = tournamentRulesEnabled ? 1 : 0;
    }

	public void DidTapTournamentRulesInformationButton() {
		PlayButtonPressSound();
		PopupPanelBehavior.Instance.ShowInformationalPopup(PopupPanelType.InfoTournamentRules);
    }
}
