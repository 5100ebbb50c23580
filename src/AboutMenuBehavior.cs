/*
 * Drives the about panel. On start it styles its five buttons with the default button style and
 * fills in the version text. Taps play the press sound and then push the board-game panel, pop
 * back to the right, or open the change-log popup; the learn-more and guide taps open external
 * pages.
 */
using CymeMex;
using UnityEngine;
using CymeMex.Webservice;
using DarkTonic.MasterAudio;

public class AboutMenuBehavior : PanelControllerBehavior
{
	#region Properties

	public UILabel headerLabel;
	public UILabel contentLabel;
	public UILabel footerLabel;
	public UILabel versionLabel;

	public UIButton backButton;
	public UIButton rulesButton;
	public UIButton guideButton;
	public UIButton versionButton;
	public UIButton boardGameButton;

	#endregion

	#region Unity Methods

	void Start()
	{
		StyleUI();
		InitializeVersionLabel();
	}

	#endregion

	#region Styling

	private void StyleUI()
	{
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		rulesButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		guideButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		versionButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		boardGameButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}

	#endregion

	#region Events

	private void InitializeVersionLabel()
	{
		// The version is joined directly to the active host tag with no separator, so the label
		// also shows which host the build uses.
		versionLabel.text = CymeMexSettings.Instance.Version + Constants.ActiveHostTag;
	}

	#endregion

	#region Event Handlers

	public void DidTapBoardGameButton()
	{
		PlayButtonPressSound();
		PushPanel("MainMenuPrefabs/BoardGameUpsellMenuPanel");
	}

	public void DidTapBackButton()
	{
		PlayButtonPressSound();
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}

	public void DidTapVersionButton()
	{
		PlayButtonPressSound();
		PopupPanelBehavior.Instance.ShowChangeLogPopup();
	}


	public void DidTapLearnMoreButton()
	{
		Application.OpenURL("http://boardgame-site.example/learn");
	}

	public void DidTapGuideButton()
	{
		Application.OpenURL("http://boardgame-site.example/strategyguide");
	}
		
	#endregion

	#region Override Methods

	/// <summary>
	/// The hardware back key takes the same path as the on-screen back button, press sound
	/// included.
	/// </summary>
	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}
		
	#endregion
}
