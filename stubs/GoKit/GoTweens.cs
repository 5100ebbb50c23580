// Stand-in for the GoKit tween library: Go, tweens and flows; running tweens advance with the frame through a hidden driver behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	static GoDriver driver;

	public static GoTween to(object target, float duration, GoTweenConfig config) { return Start(new GoTween(target, duration, config), false); }
	public static GoTween from(object target, float duration, GoTweenConfig config) { return Start(new GoTween(target, duration, config), true); }

	static GoTween Start(GoTween tween, bool from)
	{
		if (from) tween.Bind(true);
		Track(tween);
		return tween;
	}

	internal static void Track(AbstractGoTween tween)
	{
		if (driver == null)
		{
			tweens.Clear(); // an earlier driver went with its scene (EngineLoop.Reset), and its tweens with it
			GameObject go = new GameObject("GoKit") { hideFlags = HideFlags.HideInHierarchy };
			UnityEngine.Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<GoDriver>();
		}
		if (!tweens.Contains(tween)) tweens.Add(tween);
	}

	internal static void Untrack(AbstractGoTween tween) { tweens.Remove(tween); }

	internal static void Advance(float deltaTime)
	{
		foreach (AbstractGoTween tween in tweens.ToArray())
			if (tweens.Contains(tween)) tween.Step(deltaTime);
	}
}

internal sealed class GoDriver : MonoBehaviour
{
	void Update() { Go.Advance(Time.deltaTime); }
}

// Time runs from 0 to totalDuration (duration x iterations; endless when iterations is -1). Each step applies the
// values, calls onUpdate, and at the end calls onComplete once. A ping-pong iteration runs backward every other time.
public abstract class AbstractGoTween
{
	protected float duration;
	protected int iterations = 1;
	protected GoLoopType loopType;
	protected Action<AbstractGoTween> onUpdateAction, onCompleteAction;

	public GoTweenState state { get; protected set; } = GoTweenState.Running;
	public float totalElapsedTime { get; protected set; }
	public bool autoRemoveOnComplete { get; set; } = true;
	public virtual float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; } }

	internal abstract bool Alive { get; }
	internal abstract void Bind(bool from);
	protected abstract void Seek(float time);

	public void play() { state = GoTweenState.Running; Go.Track(this); }
	public void pause() { state = GoTweenState.Paused; }
	public virtual void destroy() { state = GoTweenState.Destroyed; Go.Untrack(this); }

	public void restart(bool skipDelay = true)
	{
		Bind(false);
		totalElapsedTime = 0f;
		GoTo(0f);
		play();
	}

	// Jumps to the end (of the first iteration when endless) and finishes now.
	public void complete()
	{
		if (state == GoTweenState.Complete || state == GoTweenState.Destroyed) return;
		Bind(false);
		totalElapsedTime = iterations < 0 ? duration : totalDuration;
		GoTo(totalElapsedTime);
		Finish();
	}

	public IEnumerator waitForCompletion()
	{
		while (state != GoTweenState.Complete && state != GoTweenState.Destroyed) yield return null;
	}

	// A tween whose target was destroyed stops quietly.
	internal void Step(float deltaTime)
	{
		if (state != GoTweenState.Running) return;
		if (!Alive) { destroy(); return; }
		Bind(false);
		totalElapsedTime = Math.Min(totalElapsedTime + deltaTime, totalDuration);
		GoTo(totalElapsedTime);
		onUpdateAction?.Invoke(this);
		if (totalElapsedTime >= totalDuration) Finish();
	}

	internal void GoTo(float time)
	{
		if (duration <= 0f) { Seek(duration); return; }
		time = Math.Max(0f, Math.Min(time, totalDuration));
		int iteration = (int)(time / duration);
		float within = time - iteration * duration;
		if (iteration > 0 && within == 0f && time >= totalDuration) { iteration--; within = duration; } // the very end belongs to the last iteration
		Seek(loopType == GoLoopType.PingPong && iteration % 2 == 1 ? duration - within : within);
	}

	protected virtual void Finish()
	{
		state = GoTweenState.Complete;
		if (autoRemoveOnComplete) Go.Untrack(this);
		onCompleteAction?.Invoke(this);
	}
}

public class GoTween : AbstractGoTween
{
	readonly object target;
	readonly List<GoProperty> properties;
	readonly GoEaseType easeType;
	bool bound;

	// The config is copied: clearing or changing it afterwards leaves this tween as it was made.
	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		properties = new List<GoProperty>(config.properties);
		easeType = config.easeType;
		iterations = config.iterations;
		loopType = config.loopType;
		onUpdateAction = config.onUpdateAction;
		onCompleteAction = onComplete ?? config.onCompleteAction;
	}

	internal override bool Alive { get { return target != null && !(target is UnityEngine.Object o && o == null); } }

	internal override void Bind(bool from)
	{
		if (bound || !Alive) return;
		bound = true;
		foreach (GoProperty p in properties) p.Bind(target, from);
	}

	protected override void Seek(float time)
	{
		if (!Alive) return;
		float t = GoEasing.Ease(easeType, duration > 0f ? time / duration : 1f);
		foreach (GoProperty p in properties) p.Apply(t);
	}
}

public class GoTweenFlow : AbstractGoTween
{
	readonly List<KeyValuePair<float, AbstractGoTween>> items = new List<KeyValuePair<float, AbstractGoTween>>();

	// Made paused: play() starts it.
	public GoTweenFlow() : this(new GoTweenCollectionConfig()) { }
	public GoTweenFlow(GoTweenCollectionConfig config)
	{
		iterations = config.iterations;
		loopType = config.loopType;
		state = GoTweenState.Paused;
	}

	// The flow drives the tween from now on, starting startTime seconds into each of its iterations.
	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		Go.Untrack(tween);
		items.Add(new KeyValuePair<float, AbstractGoTween>(startTime, tween));
		duration = Math.Max(duration, startTime + tween.totalDuration);
		return this;
	}

	internal override bool Alive { get { return items.Exists(i => i.Value.Alive); } }

	internal override void Bind(bool from) { foreach (KeyValuePair<float, AbstractGoTween> i in items) i.Value.Bind(from); }

	protected override void Seek(float time) { foreach (KeyValuePair<float, AbstractGoTween> i in items) i.Value.GoTo(time - i.Key); }

	public override void destroy()
	{
		foreach (KeyValuePair<float, AbstractGoTween> i in items) i.Value.destroy();
		base.destroy();
	}
}

internal static class GoEasing
{
	internal static float Ease(GoEaseType type, float t)
	{
		const float halfPi = (float)(Math.PI / 2), back = 1.70158f * 1.525f;
		switch (type)
		{
			case GoEaseType.SineIn: return 1f - (float)Math.Cos(t * halfPi);
			case GoEaseType.SineOut: return (float)Math.Sin(t * halfPi);
			case GoEaseType.SineInOut: return 0.5f - 0.5f * (float)Math.Cos(t * Math.PI);
			case GoEaseType.QuadIn: return t * t;
			case GoEaseType.QuadOut: return t * (2f - t);
			case GoEaseType.QuadInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case GoEaseType.BackInOut:
				if (t < 0.5f) { float u = 2f * t; return 0.5f * u * u * ((back + 1f) * u - back); }
				else { float u = 2f * t - 2f; return 0.5f * (u * u * ((back + 1f) * u + back) + 2f); }
			default: return t;
		}
	}
}
