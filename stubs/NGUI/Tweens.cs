// Stand-in for the NGUI UI toolkit: UITweener and the tweens the game begins (TweenAlpha, TweenPosition); they advance with the frame.
using System.Collections.Generic;
using UnityEngine;

// An enabled tweener plays: each Update moves tweenFactor by Time.deltaTime / duration toward 1 (forward) or 0 (reverse)
// and applies the value; at the end the factor is exactly 1 or 0, the tweener disables itself and then runs onFinished
// once (so a callback may play it again). Not abstract here, so that a blank placeholder can stand for an
// editor-assigned tweener of unknown kind: it then only counts its factor.
public class UITweener : MonoBehaviour
{
	float factor;
	bool forward = true;

	public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public float duration = 1f;

	public float tweenFactor { get { return factor; } set { factor = Mathf.Clamp01(value); } }

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	void Play(bool playForward)
	{
		forward = playForward;
		enabled = true;
	}

	// Called by Begin: the value so far is the new start, and the tween plays forward from 0. A duration of 0 applies
	// the end value at once; onFinished still waits for the next Update.
	internal void Restart(float newDuration)
	{
		duration = newDuration;
		forward = true;
		factor = newDuration > 0f ? 0f : 1f;
		Sample();
		enabled = true;
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		factor = Mathf.Clamp01(factor + (forward ? step : -step));
		Sample();
		if (factor == (forward ? 1f : 0f))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	void Sample() { OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor); }

	protected virtual void OnUpdate(float value) { }

	// The ends are exact: a finished fade leaves alpha at exactly the value asked for.
	protected static float Mix(float from, float to, float f) { return f >= 1f ? to : f <= 0f ? from : from + (to - from) * f; }
	protected static Vector3 Mix(Vector3 from, Vector3 to, float f) { return f >= 1f ? to : f <= 0f ? from : from + (to - from) * f; }
}

public class TweenAlpha : UITweener
{
	UIRect target;
	public float from = 1f;
	public float to = 1f;

	// The widget or panel on the same object (on a blank placeholder, a widget is added as the prefab would hold one).
	UIRect Target { get { return target != null ? target : (target = (UIRect)gameObject.FindComponent(typeof(UIRect)) ?? gameObject.GetComponent<UIWidget>()); } }

	public float value
	{
		get { return Target != null ? Target.alpha : to; }
		set { if (Target != null) Target.alpha = value; }
	}

	protected override void OnUpdate(float f) { value = Mix(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tween.from = tween.value;
		tween.to = alpha;
		tween.Restart(duration);
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float f) { value = Mix(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		tween.from = tween.value;
		tween.to = pos;
		tween.Restart(duration);
		return tween;
	}
}
