/*
 * Shows one of five information layouts inside a single popup. Start styles the close button and
 * content label of every layout, because any of them may end up visible. SetUp hides all five by
 * alpha, then raises at most one according to the popup type and fills its labels with fixed text.
 * Closing plays the confirmation sound and hides the shared popup panel.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class InformationalPopupBehavior : MonoBehaviour 
{
	public UIWidget widget;
	public UIButton closeButton;

	public UIButton seriesCloseButton;
	
	public UIButton rulesCloseButton;

	public UIButton tutorialCloseButton;

	public UIButton timerCloseButton;
	
	public UILabel headerLabel;
	public UILabel contentLabel;

	public UILabel seriesHeaderLabel;
	public UILabel seriesContentLabel;

	public UILabel rulesHeaderLabel;
	public UILabel rulesContentLabel;

	public UILabel tutorialHeaderLabel;
	public UILabel tutorialContentLabel;

	public UILabel timerHeaderLabel;
	public UILabel timerContentLabel;

	public UIWidget defaultWidget;
	public UIWidget seriesWidget;
	public UIWidget rulesWidget;
	public UIWidget tutorialWidget;
	public UIWidget timerWidget;

	public void Start()
	{
		closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		seriesCloseButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		rulesCloseButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		tutorialCloseButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		timerCloseButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());

		// Every layout's content label gets the larger text style, whether or not that layout is
		// shown later.
		contentLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		seriesContentLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		rulesContentLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		tutorialContentLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		timerContentLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
	}

	/// <summary>
	/// Any popup type not matched below leaves all five layouts hidden.
	/// </summary>
	public void SetUp(PopupPanelType popupType)
	{
		// Hiding all layouts first ensures a reused popup never shows two at once.
		defaultWidget.alpha = 0f;
		seriesWidget.alpha = 0f;
		rulesWidget.alpha = 0f;
		tutorialWidget.alpha = 0f;
		timerWidget.alpha = 0f;
		
		// This case uses the general defaultWidget with headerLabel and contentLabel; every other
		// case fills its own dedicated layout.
		if (popupType == PopupPanelType.InfoSteamLink)
		{
			headerLabel.text = "STEAM LINK";
			contentLabel.text = "Linking your Steam Account will allow you to automatically log in, earn achievements and find your Steam friends already in Ortus. Your Steam account can only be linked to one Ortus account.";
			
			defaultWidget.alpha = 1f;
		}
		else if (popupType == PopupPanelType.InfoGameTimer)
		{
			timerHeaderLabel.text = "GAME TIMERS";
			timerContentLabel.text = "A live game of CymeMex. Take too long on your turn and the game automatically progresses. Time out three times and you forfeit.";

			timerWidget.alpha = 1f;
		}
		else if (popupType == PopupPanelType.InfoGameSeries)
		{
			seriesHeaderLabel.text = "GAME SERIES";
			seriesContentLabel.text = "Create custom tournaments amongst friends. Winners are unable to change their deck between games. The first earl to reach three wins is crowned the victor!";

			seriesWidget.alpha = 1f;
		}
		else if (popupType == PopupPanelType.InfoTournamentRulesMatchmaking)
		{
			// Both tournament-rules types share rulesWidget and set only its content text, so the
			// header keeps whatever text that layout already has.
			rulesContentLabel.text = "Two Player Games use Tournament Rules.\nEarls start the game with two Towers and cannot play Political cards on opponents or Attack for the first two turns.";

			rulesWidget.alpha = 1f;
		}
		else if (popupType == PopupPanelType.InfoTournamentRules)
		{
			// Same layout as the matchmaking case above; only the wording differs.
			rulesContentLabel.text = "Two Turns, Two Towers. With tournament rules enabled, Earls start the game with two Towers and cannot play Political cards on opponents or Attack for the first two turns.";

			rulesWidget.alpha = 1f;
		}
		else if (popupType == PopupPanelType.InfoTutorial)
		{
			tutorialHeaderLabel.text = "TRAINING";
			tutorialContentLabel.text = "This training session will teach you core gameplay. In order to master CymeMex you will want to read the Learn page and Strategy Guide at cymemex.com";

			tutorialWidget.alpha = 1f;
		}
	}
	
	public void DidPressCloseButton()
	{
		MasterAudio.PlaySound("confirmation");
		PopupPanelBehavior.Instance.HidePopup();	
	}
}
