/*
 * Shows and hides a progress overlay by fading contentWidget's alpha with NGUI TweenAlpha, while
 * Update spins animatingSprite as long as IsShowingHUD is true. IsShowingHUD turns on as soon as a
 * show call starts and turns off only when the fade-out finishes, so the sprite keeps spinning
 * through the fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OrtusProgressHUD : MonoBehaviour 
{
	#region Members

	const float AnimationDuration = 0.25f;

	float braidTweenFactor = 0.0f;
	float braidTweenDuration = 15f;


	public bool IsShowingHUD { get; internal set; }


	public UIPanel contentPanel;
	public UIWidget contentWidget;

	public UILabel messageLabel;

	public Transform animatingSprite;

	#endregion


	#region Properties

	public static OrtusProgressHUD Instance
	{
		get
		{
			return MonoBehaviourExtension.GetSingletonInstanceWithTag<OrtusProgressHUD>("OrtusProgressHUD"); 
		}
	}

	#endregion


	#region Lifecycle

	#region Unity Lifecycle

	public void Start()
	{
		contentPanel.depth = 1002;
		messageLabel.ApplyLabelStyle(LabelStyle.ProgressHUDStyle(), UILabel.Effect.Outline);
	}

	#endregion

	#endregion


	#region Public Methods

	public void ShowProgressHUD(string title)
	{
		IsShowingHUD = true;

		messageLabel.text = title;

		contentPanel.gameObject.SetActive(true);

		TweenAlpha tweenAlpha = TweenAlpha.Begin(contentWidget.gameObject, AnimationDuration, 1);

		tweenAlpha.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

		EventDelegate.Set(tweenAlpha.onFinished, FinishPanelPresentation);
	}

	public void ShowProgressHUDAfterDelay(string title, float delay)
	{
		IsShowingHUD = true;

		messageLabel.text = title;

		contentPanel.gameObject.SetActive(true);

		// Started by method name so HideProgressHUD can stop it by the same name. The panel
		// becomes active at once, but its fade-in waits for the delay.
		StartCoroutine("WaitForDelay", delay);
	}

	IEnumerator WaitForDelay(float delay)
	{
		float time = 0f;
		while(time < delay)
		{
			time += Time.deltaTime;
			yield return null;
		}

		TweenAlpha tweenAlpha = TweenAlpha.Begin(contentWidget.gameObject, AnimationDuration, 1);
		tweenAlpha.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		EventDelegate.Set(tweenAlpha.onFinished, FinishPanelPresentation);
	}

	public void HideProgressHUD()
	{
		// Cancels a pending delayed show, so a hide that arrives before the delay ends prevents
		// the later fade-in.
		StopCoroutine("WaitForDelay");

		TweenAlpha tweenAlpha = TweenAlpha.Begin(contentWidget.gameObject, AnimationDuration, 0);

		tweenAlpha.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

		EventDelegate.Set(tweenAlpha.onFinished, FinishPanelDismissal);
	}

	public void Update()
	{
		if (IsShowingHUD)
		{
			//spin the cymemex sprite
			animatingSprite.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -360.0f * braidTweenFactor);

			// The factor grows by 1/15 per second, so one full turn takes 15 seconds. Subtracting
			// 1 at 1.0 keeps the factor in [0, 1) and carries over the overshoot.
			braidTweenFactor += Time.deltaTime / braidTweenDuration;
			if(braidTweenFactor >= 1.0f)
			{
				braidTweenFactor--;
			}
		}
	}

	#endregion


	#region Private Methods

	void FinishPanelPresentation()
	{}

	void FinishPanelDismissal()
	{
		contentPanel.gameObject.SetActive(false);
		IsShowingHUD = false;
	}


	#endregion
}
