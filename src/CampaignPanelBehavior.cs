/*
 * Owns the campaign map's two fades: the map content and its background each have their own tween
 * state and coroutine, so they run independently. Show lays out the level markers from the saved
 * tutorial progress before fading the content in. HideBackground can destroy the whole panel once
 * the background has faded out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampaignPanelBehavior : MonoBehaviour {

	/// <summary>
	/// Looked up on every access, so it yields null when no panel exists in the scene; the
	/// controller uses that to decide whether to create one.
	/// </summary>
	public static CampaignPanelBehavior Instance { 
		get { 
			return GameObject.FindObjectOfType<CampaignPanelBehavior>();
		} 
	}
	public CampaignMapWidgetBehavior campaignMap;
	public UIWidget mapContent;
	public UIWidget mapBackground;
	
	
	private float fadeTweenDuration = 0.5f;
	/// <summary>
	/// Progress runs from 0 (hidden) to 1 (shown) and persists between fades, so reversing
	/// direction mid-fade continues from the current alpha instead of jumping.
	/// </summary>
	private float fadeTweenFactor = 0f;
	private float fadeTweenDirection = 1f; // 1 fade in, -1 fade out
	
	private float fadeBackgroundTweenDuration = 0.5f;
	private float fadeBackgroundTweenFactor = 0f;
	private float fadeBackgroundTweenDirection = 1f; // 1 fade in, -1 fade out
	private bool cleanUpAfterFade = false;
	
    public void DidTapLevelButton(int levelIndex){
        CampaignPanelControllerBehavior.Instance.DidPressLevelButton(levelIndex);
    }
	
	public void Show(){
		campaignMap.SetUpContent(CymeMexSettings.Instance.TutorialCurrentLevel, CymeMexSettings.Instance.TutorialShouldShowProgress);
		this.FadeIn();
	}
	
	public void Hide(){
		this.FadeOut();
	}

	public void FadeIn()
	{
		// The running fade is stopped first so that only one coroutine writes the factor.
		this.StopCoroutine("FadeAnimation");
		this.fadeTweenDirection = 1f;
		this.StartCoroutine("FadeAnimation");
	}
	
	public void FadeOut()
	{
		this.StopCoroutine("FadeAnimation");
		this.fadeTweenDirection = -1f;
		this.StartCoroutine("FadeAnimation");
	}
	
	private IEnumerator FadeAnimation()
	{
		// Runs until the factor reaches the end it is heading for; with a 0.5 second duration a
		// full fade takes about 30 frames at 60 frames per second.
		while ((this.fadeTweenDirection == 1f && this.fadeTweenFactor < 1f) || (this.fadeTweenDirection == -1f && this.fadeTweenFactor > 0f))
		{
            this.mapContent.alpha = OrtusMath.QuadEaseOut(this.fadeTweenFactor);
			this.fadeTweenFactor += this.fadeTweenDirection * Time.deltaTime / this.fadeTweenDuration;
			this.fadeTweenFactor = Mathf.Clamp01(this.fadeTweenFactor);
            yield return null;
		}
		// The last pass of the loop writes the value from before the final step, so the end alpha
		// is set here.
		this.mapContent.alpha = Mathf.Clamp01(this.fadeTweenFactor);
	}
	
	public void ShowBackground()
	{
		this.FadeInBackground();
	}
	
	public void HideBackground(bool doCleanUpAfterFade)
	{
		this.cleanUpAfterFade = doCleanUpAfterFade;
		this.FadeOutBackground();
	}

	public void FadeInBackground()
	{
		this.StopCoroutine("FadeBackgroundAnimation");
		this.fadeBackgroundTweenDirection = 1f;
		this.StartCoroutine("FadeBackgroundAnimation");
	}
	
	public void FadeOutBackground()
	{
		this.StopCoroutine("FadeBackgroundAnimation");
		this.fadeBackgroundTweenDirection = -1f;
		this.StartCoroutine("FadeBackgroundAnimation");
	}
	
	private IEnumerator FadeBackgroundAnimation()
	{
		while ((this.fadeBackgroundTweenDirection == 1f && this.fadeBackgroundTweenFactor < 1f) || (this.fadeBackgroundTweenDirection == -1f && this.fadeBackgroundTweenFactor > 0f))
		{
			this.mapBackground.alpha = OrtusMath.QuadEaseOut(this.fadeBackgroundTweenFactor);
			this.fadeBackgroundTweenFactor += this.fadeBackgroundTweenDirection * Time.deltaTime / this.fadeBackgroundTweenDuration;
			this.fadeBackgroundTweenFactor = Mathf.Clamp01(this.fadeBackgroundTweenFactor);
			yield return null;
		}
		this.mapBackground.alpha = Mathf.Clamp01(this.fadeBackgroundTweenFactor);
		// Destruction happens only when an outward fade runs to completion, so a FadeInBackground
		// that interrupts it keeps the panel alive.
		if(this.fadeBackgroundTweenDirection == -1f && this.cleanUpAfterFade){
			this.cleanUpAfterFade = false;
			// if our animation has fully played out, and we are supposed to clean up after ourselves, then clean up.
			Object.Destroy(this.gameObject);
		}
	}

}
