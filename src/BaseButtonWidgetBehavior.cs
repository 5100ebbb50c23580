/*
 * Base for NGUI button widgets. A subclass fills allButtons, and the public pairs then set every
 * listed button's isEnabled and tween this object's alpha to 1 or 0 over the given duration on an
 * ease-in-out curve. allButtons must be assigned before any enable or disable call runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseButtonWidgetBehavior : MonoBehaviour
{
	protected const float showTime = 0.2f;
	protected const float fadeTime = 0.2f;

	protected List<UIButton> allButtons;

	#region MethodsCalledByOthers

	public void DisableButtonsAndHide(float duration)
	{
		DisableButtons();
		Hide(duration);
	}

	public void EnableButtonsAndShow(float duration)
	{
		EnableButtons();
		Show(duration);
	}

	#endregion

	protected void EnableButtons()
	{
		foreach(UIButton button in allButtons)
		{
			button.isEnabled = true;
		}
	}

	protected void DisableButtons()
	{
		foreach(UIButton button in allButtons)
		{
			button.isEnabled = false;
		}
	}

	protected void Show(float duration)
	{
		TweenAlpha twn = TweenAlpha.Begin(this.gameObject, duration, 1f);
		twn.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	}

	protected void Hide(float duration)
	{
		TweenAlpha twn = TweenAlpha.Begin(this.gameObject, duration, 0f);
		twn.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	}
}
