/*
 * Shows the matchmaking wait screen. SetUp stores the menu that owns the search and styles the
 * labels; then Update polls that menu's SearchDuration each frame and rewrites the elapsed-time
 * label only when its minutes or seconds change. Appearing resets the label, enables cancel,
 * starts the parallax backdrop and marks the player as searching, and disappearing stops the
 * backdrop. While a confirmation is pending, the timer freezes and cancel is disabled, including
 * through the Android back button.
 */
using System;
using UnityEngine;
using CymeMex.Models.DTO.v1;

public class MatchmakingPollMenuBehavior : PanelControllerBehavior {
	public UIPanel basePanel;
    public UIButton closeButton;
    public UILabel timeLabel;

    public UILabel settingsLabel;
	public UILabel deckLabel;
    
    public MatchmakingParallaxPanelBehavior parallaxBehavior;
    private MatchmakingMenuBehavior menuDelegate;

    /// <summary>
    /// Last duration shown; its Seconds and Minutes fields are compared so that redundant label
    /// writes are skipped.
    /// </summary>
    private TimeSpan searchingDuration;
    
    private bool searchPendingConfirmation;
    
    public void SetUp(MatchmakingMenuBehavior matchmakingDelegate, string settingsText, string deckText) {
		menuDelegate = matchmakingDelegate;

        closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        
        timeLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
        settingsLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
		deckLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());

		settingsLabel.text = settingsText;
		deckLabel.text = deckText;

        searchingDuration = TimeSpan.Zero;
        searchPendingConfirmation = false;
    }

    public override void DidPressAndroidBackButton() {
        // Back is honoured only while the cancel button is enabled, and SetPendingConfirmation
        // turns that button off.
        if (closeButton.isEnabled) {
            DidPressCancel();
        }
    }

    public void DidPressCancel() {
        PlayButtonPressSound();
        
        menuDelegate.DidPressCancelButton();
    }

    void Update() {
        // Nothing updates until SetUp has supplied the delegate. A zero duration is ignored, so
        // the label keeps its reset text.
        if (menuDelegate != null && !searchPendingConfirmation) {
            var duration = menuDelegate.SearchDuration;

            if (duration != TimeSpan.Zero) {
                if (duration.Seconds != searchingDuration.Seconds || duration.Minutes != searchingDuration.Minutes) {
                    searchingDuration = duration;
                    timeLabel.text = StringForTimeSpan(duration);
                }
            }
        }
    }

    /// <summary>
    /// Formats as minutes and two-digit seconds: 75 s gives "1:15" and 5 s gives "0:05".
    /// </summary>
    private string StringForTimeSpan(TimeSpan span) {
        return span.Minutes + ":" + span.Seconds.ToString("D2");
    }

    public void SetPendingConfirmation(bool pending) {
        searchPendingConfirmation = pending;
        SetCancelButtonEnabled(!pending);
    }

    private void SetCancelButtonEnabled(bool enabled) {
        closeButton.isEnabled = enabled;
    }

    public override void panelDidAppear(bool animated) {
    }

    public override void panelWillAppear(bool animated) {
        // The label resets to "0:00" on each appearance, while searchingDuration itself is reset
        // only by SetUp.
        timeLabel.text = StringForTimeSpan(TimeSpan.Zero);
        closeButton.isEnabled = true;
        parallaxBehavior.Play();

        OrtusMessengerBehavior.Instance.SetPlayerStatus(UserStatus.InSearching);
    }

    public override void panelWillDisappear(bool animated) {
        parallaxBehavior.Stop();
    }
}
