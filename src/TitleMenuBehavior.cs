/*
 * Title menu panel. On start it styles the mobile button set and animates two layered backgrounds.
 * Each tap handler ignores taps while a scene is loading, plays the press sound, and pushes the
 * matching panel, unless the player is logged out and the intro tutorial is forced, in which case
 * the stack is replaced with the tutorial path. It also acts as the authentication delegate,
 * popping back to itself when login or account creation completes, and it refreshes the login
 * label every time it appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitleMenuBehavior : PanelControllerBehavior, IAuthenticationFlowDelgate
{
	public UIWidget buttonsWidgetStandalone;
	public UIWidget buttonsWidgetMobile;
	public UIButton loginButtonStandalone;
	public UIButton loginButtonMobile;
	public UITexture coloredBackground;
	public UITexture grayscaleBackground;

	/// <summary>
	/// Captured in Start so the sway animation oscillates around the background's original
	/// position.
	/// </summary>
	private Vector3 startingPosition;
	private float fadeTweenDuration = 5f;
	private float positionTweenDuration = 8f;
	
	public TitleMenuBehavior () : base ()
	{
	}

	public void Start() {
		StyleButtons();

		startingPosition = coloredBackground.transform.localPosition;
		StartCoroutine(FadeBackgrounds());
	}

	/// <summary>
	/// fadeTweenFactor advances by 1 every fadeTweenDuration (5 s). The coloured layer's fade uses
	/// the full factor and reaches 0 at 5 s. The grayscale layer uses half the factor, so it is
	/// half-way at 5 s and finishes at 10 s in the second loop.
	/// </summary>
	private IEnumerator FadeBackgrounds() {
		Vector3 start = this.startingPosition - 3*Vector3.right;
		Vector3 end = this.startingPosition + 3*Vector3.right;

		float posTweenFactor = 0;
		float fadeTweenFactor = 0;

		while(fadeTweenFactor < 1) {
			coloredBackground.alpha = 1 - OrtusMath.QuadEaseOut(fadeTweenFactor);
			grayscaleBackground.alpha =  1 - OrtusMath.QuadEaseOut(fadeTweenFactor/2);
			fadeTweenFactor += Time.deltaTime/fadeTweenDuration;

			// The sine maps posTweenFactor to a position between start and end, 3 units either
			// side of the original position, with one full swing every positionTweenDuration (8
			// s). At 2 s the sine is 1 and the background sits at end. Movement stops once the
			// first loop ends.
			coloredBackground.transform.localPosition = Vector3.Lerp(start, end, 0.5f + Mathf.Sin(posTweenFactor*Mathf.PI*2)*0.5f);
			posTweenFactor +=  Time.deltaTime/positionTweenDuration;
			
			
			yield return null;
		}

		while(fadeTweenFactor < 2) {
			grayscaleBackground.alpha =  1 - OrtusMath.QuadEaseOut(fadeTweenFactor/2);
			fadeTweenFactor += Time.deltaTime/fadeTweenDuration;
			
			yield return null;
		}
	}

	public void StyleButtons() {
		// The standalone button set is hidden and only the mobile set is shown and styled.
		// RefreshLoginButton likewise updates only the mobile login button.
		buttonsWidgetStandalone.alpha = 0;
		buttonsWidgetMobile.alpha = 1;

		UIButton[] buttons = buttonsWidgetMobile.GetComponentsInChildren<UIButton>();
		for(int i = 0; i < buttons.Length; i++) {
			buttons[i].ApplyNewButtonStyle(NewButtonStyle.NarrowTextButtonStyle(), buttons[i].GetComponentInChildren<UILabel>().gameObject);
		}
	}

	public void DidTapPlayOnlineButton() {
		if(LoadingScreenManager.IsLoading) {
			return;
		}
		
		this.PlayButtonPressSound();

		// A logged-out player who still has to see the intro is sent to the tutorial, whichever of
		// these three buttons was tapped.
		if(!CymeMexSettings.Instance.IsLoggedIn && CymeMexSettings.Instance.TutorialShouldForceIntro) {
			this.LoadTutorialIntro();
		} else {
			this.PushPanel("MainMenuPrefabs/ChooseOpponentsMenuPanel");
		}
	}

	public void DidTapPlayOfflineButton() {
		if(LoadingScreenManager.IsLoading) {
			return;
		}

		this.PlayButtonPressSound();
		
		if(!CymeMexSettings.Instance.IsLoggedIn && CymeMexSettings.Instance.TutorialShouldForceIntro) {
			this.LoadTutorialIntro();
		} else {
			this.PushPanel("MainMenuPrefabs/CampaignMenuPanel");
		}
	}

	public void DidTapDeckBuilderButton() {
		if(LoadingScreenManager.IsLoading) {
			return;
		}
		
		this.PlayButtonPressSound();
		
		if(!CymeMexSettings.Instance.IsLoggedIn && CymeMexSettings.Instance.TutorialShouldForceIntro) {
			this.LoadTutorialIntro();
		} else {
			this.PushPanel("MainMenuPrefabs/DeckBuilderMenuPanel");
		}
	}

	public void DidTapOptionsButton() {
		if(LoadingScreenManager.IsLoading) {
			return;
		}
		
		this.PlayButtonPressSound();

		// Options is built directly instead of through PushPanel because SetUp(false) has to run
		// on the new behaviour before it is pushed.
		GameObject optionsMenu = NGUIToolsExtras.AddChild(RootBehavior.AttachedObject, "MainMenuPrefabs/OptionsMenuPanel");
		OptionsMenuBehavior optionsMenuBehavior = optionsMenu.GetComponent<OptionsMenuBehavior>();
		optionsMenuBehavior.SetUp(false);
		
		this.RootBehavior.PushPanelController(optionsMenuBehavior ,PanelControllerTransitionType.Left);
	}

	public void DidTapLogInOutButton() {

		this.PlayButtonPressSound();

		if(CymeMexSettings.Instance.IsLoggedIn) {
			PushPanel("MainMenuPrefabs/AccountMenuPanel");
		} else {
			LogInMenuBehavior.GoToLogInMenu(RootBehavior, this);
		}
	}

	public void DidTapAboutButton() {
		if(LoadingScreenManager.IsLoading) {
			return;
		}

		this.PlayButtonPressSound();

		PushPanel("MainMenuPrefabs/AboutMenuPanel");
	}

	public void RefreshLoginButton() {
		UIButton loginButton = loginButtonMobile;
		if(CymeMexSettings.Instance.IsLoggedIn) {
			loginButton.GetComponentInChildren<UILabel>().text = "ACCOUNT";
		} else {
			loginButton.GetComponentInChildren<UILabel>().text = "LOGIN";
		}
	}

	/// <summary>
	/// Builds a three-level stack with this title panel at the bottom, the campaign menu in the
	/// middle, and a new IntroductionPanelControllerBehavior on a fresh GameObject on top. It
	/// replaces the root's stack in one step and then switches the menu camera into deck building
	/// mode.
	/// </summary>
	private void LoadTutorialIntro() {
		List<PanelControllerBehavior> behaviors = new List<PanelControllerBehavior>();
		behaviors.Add(this);
		
		GameObject campaignMenu = NGUIToolsExtras.AddChild(this.RootBehavior.AttachedObject, "MainMenuPrefabs/CampaignMenuPanel");
		behaviors.Add(campaignMenu.GetComponent<PanelControllerBehavior>());
		
		GameObject deckBuilderParent = new GameObject();
		deckBuilderParent.name = "TutorialDeckBuilderMenuPanel";
		IntroductionPanelControllerBehavior introductionTutorialBehavior = deckBuilderParent.AddComponent<IntroductionPanelControllerBehavior>();
		
		behaviors.Add(introductionTutorialBehavior);
		
		this.RootBehavior.ReplacePanelControllers(behaviors, PanelControllerTransitionType.Left);
		MainMenuCameraBehavior.Instance.EnterDeckBuildingMode();
	}
	
	public void DidTapQuitButton() {
		
	}
	

	public PlayOnlineMenuBehavior CreatePlayOnlinePanelController() {
		GameObject gameObject = NGUIToolsExtras.AddChild(RootBehavior.AttachedObject, "MainMenuPrefabs/PlayOnlineMenuPanel");
		PlayOnlineMenuBehavior panelController = (PlayOnlineMenuBehavior)gameObject.GetComponent<PanelControllerBehavior>();
		return panelController;
	}
	
	#region IAuthenticationFlowDelgate implementation
	
	/// <summary>
	/// Login and account creation both pop back to this panel, however many authentication panels
	/// were pushed. Cancellation pops only the top panel.
	/// </summary>
	public void OnLoginCompletion(PanelControllerBehavior authenticationPanelBehavior) {
		RootBehavior.PopToPanel(this, PanelControllerTransitionType.Right);
	}
	
	public void OnCreateAccountCompletion(PanelControllerBehavior authenticationPanelBehavior) {
		RootBehavior.PopToPanel(this, PanelControllerTransitionType.Right);
	}
	
	public void OnAuthenticationCancellation(PanelControllerBehavior authenticationPanelBehavior) {
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}
	
	#endregion

	/// <summary>
	/// Refreshed on every appearance so that returning from login or the account panel shows the
	/// current label, either ACCOUNT or LOGIN.
	/// </summary>
	public override void panelWillAppear(bool animated) {
		this.RefreshLoginButton();
	}
	
	/// <summary>
	/// Zeroing both alphas keeps the title backgrounds from showing behind later panels.
	/// </summary>
	public override void panelDidDisappear(bool animated) {
		this.grayscaleBackground.alpha = 0;
		this.coloredBackground.alpha = 0;
	}
}
