/*
 * In-game pause panel that fades and sways its two background images when it starts, and turns
 * button taps into match-controller and panel-stack calls. Start styles the options button,
 * records the coloured background's resting position and then runs the fade coroutine, which
 * depends on that position. Every tap handler returns early while a loading screen is active, so
 * taps during loading do nothing. Resume pops this panel, and Options pushes a newly created
 * options panel on top of it.
 */
using System.Collections;
using UnityEngine;

public class InGameMenuBehavior : PanelControllerBehavior
{
	public UIButton forfeitButton;
	
	public UIButton mainMenuButton;
	
	public UIButton resumeButton;
	
	public UIButton optionsButton;
	
	public UITexture coloredBackground;
	
	public UITexture grayscaleBackground;
	
	private Vector3 startingPosition;
	
	/// <summary>
	/// Seconds for the fade factor to advance by 1; the grayscale fade uses half the rate, so the
	/// whole coroutine lasts about 10 seconds.
	/// </summary>
	private float fadeTweenDuration = 5f;
	
	/// <summary>
	/// Seconds for one full left-right-left swing of the coloured background.
	/// </summary>
	private float positionTweenDuration = 8f;
	
	public bool CanPlayerForfeit { get; set; }

	public void Start()
	{
		StyleButtons();

		// Must be captured before the coroutine starts, because FadeBackgrounds derives its swing
		// endpoints from it.
		startingPosition = coloredBackground.transform.localPosition;
		StartCoroutine(FadeBackgrounds());
	}

	private IEnumerator FadeBackgrounds()
	{
		// The swing spans 3 units either side of the resting x position.
		Vector3 start = startingPosition - (3 * Vector3.right);
		Vector3 end = startingPosition + (3 * Vector3.right);
		float posTweenFactor = 0f;
		float fadeTweenFactor = 0f;

		while (fadeTweenFactor < 1f)
		{	
			coloredBackground.alpha = 1f - OrtusMath.QuadEaseOut(fadeTweenFactor);
			// Dividing by 2 makes the grayscale image fade at half the speed; at fadeTweenFactor 1
			// it has only reached the eased value for 0.5.
			grayscaleBackground.alpha = 1f - OrtusMath.QuadEaseOut(fadeTweenFactor / 2);
			fadeTweenFactor += Time.deltaTime / fadeTweenDuration;
			// The sine term maps the factor into 0..1 and starts at 0.5, so the image begins at
			// its resting position; at posTweenFactor 0.25 (2 seconds) it reaches the right end.
			coloredBackground.transform.localPosition = Vector3.Lerp(start, end, 0.5f + Mathf.Sin(posTweenFactor * Mathf.PI * 2) * 0.5f);
			posTweenFactor += Time.deltaTime / positionTweenDuration;
			
			yield return null;
		}

		// Second phase carries on only the grayscale fade, from factor 1 to 2; the coloured image
		// stops moving here.
		while (fadeTweenFactor < 2f)
		{	
			grayscaleBackground.alpha = 1f - OrtusMath.QuadEaseOut(fadeTweenFactor / 2);
			fadeTweenFactor += Time.deltaTime / fadeTweenDuration;			
			
			yield return null;
		}
	}	

	public void StyleButtons()
	{
		UIButtonOrtusExtension.ApplyNewButtonStyle(optionsButton, NewButtonStyle.NarrowTextButtonStyle(), optionsButton.GetComponentInChildren<UILabel>().gameObject);
	}
	
	public void DisableForfeit()
	{	
		forfeitButton.isEnabled = false;
		// Refreshes the button colour so the disabled look shows straight after disabling.
		forfeitButton.UpdateColor(true);		
	}

	public void DidTapForfeit()
	{		
		if (LoadingScreenManager.IsLoading)
		{
			return;
		}

		PlayButtonPressSound();
		MatchControllerBehavior.Instance.ForfeitMatch(true);
	}
	
	public void DidTapMainMenu()
	{		
		if (LoadingScreenManager.IsLoading)
		{
			return;
		}

		PlayButtonPressSound();
		MatchControllerBehavior.Instance.DidTapReturnToMainMenuButton(false);
	}
	
	public void DidTapResume()
	{		
		if (LoadingScreenManager.IsLoading)
		{
			return;
		}

		PlayButtonPressSound();
		// Pops this panel before the match controller hides the popup menu.
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
		MatchControllerBehavior.Instance.HidePopupMenu();
	}
		
	public void DidTapOptions()
	{
		if (LoadingScreenManager.IsLoading)
		{
			return;
		}

		PlayButtonPressSound();

		// Instantiates the options panel prefab under the root object and sets it up before
		// pushing it onto the panel stack.
		GameObject optionsMenuPanel = NGUIToolsExtras.AddChild(RootBehavior.AttachedObject, "MainMenuPrefabs/OptionsMenuPanel");
		OptionsMenuBehavior optionsMenuBehavior = optionsMenuPanel.GetComponent<OptionsMenuBehavior>();
		optionsMenuBehavior.SetUp(true);

		RootBehavior.PushPanelController(optionsMenuBehavior, PanelControllerTransitionType.Left);
	}
	
	public override void DidPressAndroidBackButton()
	{
		DidTapResume();
	}
}
