/*
 * Schedules delegates to run at a future Time.time and calls each once when that time is reached.
 * The sequence methods turn AnimationAction multipliers or UntimedAnimationAction durations into
 * absolute start times and put them on a pending list. Update moves the pending list into the live
 * list before scanning it, so actions added from inside a running action are picked up on the next
 * frame. Each delegate receives its own duration as argument, and an optional callback runs with
 * zero duration at the end of the sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationActionManagerBehavior : MonoBehaviour {
	private List<ScheduledAction> scheduledAnimationActions;
	private List<ScheduledAction> actionsToSchedule;
	public static AnimationActionManagerBehavior Instance { get { return MonoBehaviourExtension.GetSingletonInstanceWithTag<AnimationActionManagerBehavior>("AnimationActionManager"); } }

	public void AddTimedActionSequence(float totalDuration, params AnimationAction[] list) {
		AddTimedActionSequence(totalDuration, null, list);
	}

	public void AddTimedActionSequence(float totalDuration, Action callback) {
		AddTimedActionSequence(totalDuration, callback, new AnimationAction[]{});
	}

	public void AddTimedActionSequence(float totalDuration, Action callback, params AnimationAction[] list) {
		float currentTime = Time.time;

		foreach (AnimationAction a in list) {
			// Example: with totalDuration 2, PercentDelay 0.25 starts the action 0.5 seconds from
			// now, and PercentDuration 0.5 passes it a duration of 1.
			float delayEndTime = (currentTime + (totalDuration * a.PercentDelay));
			float actionDuration = totalDuration * a.PercentDuration;

			ScheduledAction action = new ScheduledAction() { 
				action = a.TimedAction, startTime = delayEndTime, duration = actionDuration };

			actionsToSchedule.Add(action);
		}

		if (callback != null) {
			ScheduledAction callbackScheduledAction = new ScheduledAction() {
				action = delegate(float duration) { callback(); }, startTime = currentTime + totalDuration, duration = 0};

			actionsToSchedule.Add(callbackScheduledAction);
		}
	}

	public void AddActionSequence(Action callback, params UntimedAnimationAction[] list) {
		float currentTime = Time.time;
		float accruedTime = 0;

		foreach (UntimedAnimationAction a in list) {
			ScheduledAction action = new ScheduledAction() { 
				action = a.timedAction, startTime = currentTime + accruedTime, duration = a.duration };

			// Actions run back to back: durations 1 and 2 start at now and now+1, and the callback
			// starts at now+3.
			accruedTime += action.duration;
			actionsToSchedule.Add(action);
		}

		if (callback != null) {
			ScheduledAction callbackScheduledAction = new ScheduledAction() {
				action = delegate(float duration) { callback (); }, startTime = currentTime + accruedTime, duration = 0};

			actionsToSchedule.Add(callbackScheduledAction);
		}
	}

	/// <summary>
	/// Both lists exist only after Awake, so scheduling before it would dereference null.
	/// </summary>
	public void Awake() {
		scheduledAnimationActions = new List<ScheduledAction> ();
		actionsToSchedule = new List<ScheduledAction> ();
	}


	public void Update() {
		SynchronizeSchedule ();
		List<ScheduledAction> executedActions = new List<ScheduledAction>();

		foreach (ScheduledAction action in scheduledAnimationActions) {
			// An action is called only once, in the first frame whose time reaches its start; it
			// is not called again over its duration, so the delegate must animate over the
			// duration it is given.
			if (Time.time >= action.startTime) {
				try {
					action.action (action.duration);
				} catch (Exception e) {
					// A throwing action disables the component so Update stops running, then
					// rethrows; the rest of this frame's actions are skipped.
					enabled = false;
					throw e;
				}
				executedActions.Add(action);
			}
		}

		// Executed actions are removed after the loop because the list cannot change while foreach
		// enumerates it.
		scheduledAnimationActions.RemoveAll( delegate(ScheduledAction action) {
			return executedActions.Contains(action);
		});
	}

	private void SynchronizeSchedule() {
		scheduledAnimationActions.AddRange(actionsToSchedule);
		actionsToSchedule.Clear ();
	}
}
