/*
 * Recognizes two fingers held down without moving for minimumPressDuration seconds. The first two
 * Began touches are tracked, their start points stored, and a timer coroutine started on TouchKit.
 * When the timer runs out with the state still Began, the gesture becomes recognized. Moving
 * either finger past allowableMovement, or lifting any finger, fails the gesture, and
 * gestureCompleteEvent fires if it had already been recognized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrtusTwoFingerLongPressRecognizer : TKAbstractGestureRecognizer
{
	private Vector2[] _beginLocations;
	private bool _waiting;

	public float minimumPressDuration = 2f;
	public float allowableMovement = 10f;

    public event Action<OrtusTwoFingerLongPressRecognizer> gestureRecognizedEvent;
    public event Action<OrtusTwoFingerLongPressRecognizer> gestureCompleteEvent;
	
	public OrtusTwoFingerLongPressRecognizer()
	{
		_beginLocations = new Vector2[2];
	}

	public OrtusTwoFingerLongPressRecognizer(float minimumPressDuration, float allowableMovement)
	{
		_beginLocations = new Vector2[2];

		this.minimumPressDuration = minimumPressDuration;
		// Only this constructor scales the movement allowance by TouchKit's runtime distance
		// modifier; the parameterless one keeps the raw default.
		this.allowableMovement = allowableMovement * TouchKit.instance.runtimeDistanceModifier;
	}
	
	private IEnumerator beginGesture()
	{
		float endTime = Time.time + minimumPressDuration;
		
		// The wait ends early when a move or a lifted finger clears _waiting.
		while (_waiting && Time.time < endTime)
		{
			yield return null;
		}
		
		if (Time.time >= endTime && state == TKGestureRecognizerState.Began)
		{
			state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
		}
		
		_waiting = false;
	}

	internal override void fireRecognizedEvent()
	{
		if (gestureRecognizedEvent != null)
		{
			gestureRecognizedEvent(this);
		}
	}

	internal override bool touchesBegan(List<TKTouch> touches)
	{
		if (!_waiting && state == TKGestureRecognizerState.Possible)
		{
			for (int i = 0; i < touches.Count; i++)
			{
				if (touches[i].phase == TouchPhase.Began)
				{
					_trackingTouches.Add(touches[i]);
					if (_trackingTouches.Count == 2)
					{
						break;
					}
				}
			}
			
			if (_trackingTouches.Count == 2)
			{
				_beginLocations[0] = _trackingTouches[0].position;
				_beginLocations[1] = _trackingTouches[1].position;
				_waiting = true;	
				TouchKit.instance.StartCoroutine (beginGesture());
				state = TKGestureRecognizerState.Began;
			}
		}
		// Always returns false.
		return false;
	}

	internal override void touchesMoved(List<TKTouch> touches)
	{
		if (state == TKGestureRecognizerState.Began ||
			state == TKGestureRecognizerState.RecognizedAndStillRecognizing)
		{
			for (int i = 0; i < _beginLocations.Length; i++)
			{
				// Touches are matched to start points by list position, so this assumes the first
				// two entries are the tracked fingers.
				float distance = Vector2.Distance(touches[i].position, _beginLocations[i]);
				if (distance > allowableMovement)
				{
					if (state == TKGestureRecognizerState.RecognizedAndStillRecognizing && gestureCompleteEvent != null)
					{
						gestureCompleteEvent(this);
					}
					// Once failed, the state check stops the second finger from firing the
					// complete event again.
					state = TKGestureRecognizerState.Failed;
					_waiting = false;
				}
			}
		}
	}
	
	internal override void touchesEnded(List<TKTouch> touches)
	{
		if (state == TKGestureRecognizerState.RecognizedAndStillRecognizing)
		{
			if (gestureCompleteEvent != null)
			{
				gestureCompleteEvent(this);
			}
		}
		// Any touch ending resets to Failed, whether or not the press was ever recognized.
		state = TKGestureRecognizerState.Failed;
		_waiting = false;
	}
}
