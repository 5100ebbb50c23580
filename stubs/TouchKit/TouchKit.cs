// Stand-in for the TouchKit input plug-in: the recognizer registry and the recognizers the game uses. Built into the Game assembly (see src/Game.csproj). No touches arrive outside the engine, so nothing is recognized.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour
{
	static TouchKit shared;
	readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();

	public float runtimeDistanceModifier { get; set; } = 1f;

	// Made on first use, on an object kept across scene loads; it runs the recognizers' coroutines.
	public static TouchKit instance
	{
		get
		{
			if (shared == null)
			{
				GameObject go = new GameObject("TouchKit");
				DontDestroyOnLoad(go);
				shared = go.AddComponent<TouchKit>();
			}
			return shared;
		}
	}

	public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer) { instance.recognizers.Add(recognizer); }
	public static void removeAllGestureRecognizers() { if (shared != null) shared.recognizers.Clear(); }
}

public class TKTouch
{
	public Vector2 position;
	public TouchPhase phase;
}

public abstract class TKAbstractGestureRecognizer
{
	TKGestureRecognizerState currentState = TKGestureRecognizerState.Possible;
	protected List<TKTouch> _trackingTouches = new List<TKTouch>();

	// Becoming recognized fires the recognizer's event.
	public TKGestureRecognizerState state
	{
		get { return currentState; }
		set
		{
			currentState = value;
			if (value == TKGestureRecognizerState.Recognized || value == TKGestureRecognizerState.RecognizedAndStillRecognizing) fireRecognizedEvent();
		}
	}

	internal abstract bool touchesBegan(List<TKTouch> touches);
	internal virtual void touchesMoved(List<TKTouch> touches) { }
	internal virtual void touchesEnded(List<TKTouch> touches) { }
	internal abstract void fireRecognizedEvent();
}

public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
	readonly float minimumDistance, timeToSwipe;
	float startTime;

	public event Action<TKSwipeRecognizer> gestureRecognizedEvent;
	public Vector2 startPoint { get; private set; }
	public Vector2 endPoint { get; private set; }

	public TKSwipeRecognizer(float minimumDistanceCm, float timeToSwipe)
	{
		minimumDistance = minimumDistanceCm;
		this.timeToSwipe = timeToSwipe;
	}

	internal override bool touchesBegan(List<TKTouch> touches)
	{
		if (state != TKGestureRecognizerState.Possible || touches.Count == 0) return false;
		_trackingTouches.Add(touches[0]);
		startPoint = endPoint = touches[0].position;
		startTime = Time.time;
		state = TKGestureRecognizerState.Began;
		return false;
	}

	internal override void touchesMoved(List<TKTouch> touches) { if (_trackingTouches.Count > 0) endPoint = _trackingTouches[0].position; }

	// A lift far enough from the start, soon enough, is a swipe.
	internal override void touchesEnded(List<TKTouch> touches)
	{
		if (state == TKGestureRecognizerState.Began && _trackingTouches.Count > 0)
		{
			endPoint = _trackingTouches[0].position;
			bool swiped = Vector2.Distance(startPoint, endPoint) >= minimumDistance * TouchKit.instance.runtimeDistanceModifier && Time.time - startTime <= timeToSwipe;
			state = swiped ? TKGestureRecognizerState.Recognized : TKGestureRecognizerState.Failed;
		}
		_trackingTouches.Clear();
		state = TKGestureRecognizerState.Possible;
	}

	internal override void fireRecognizedEvent() { gestureRecognizedEvent?.Invoke(this); }
}
