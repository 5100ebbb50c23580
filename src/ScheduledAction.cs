/*
 * Pairs an action that takes a float with a start time and a duration for scheduling.
 */
using System;

internal struct ScheduledAction {
	public Action<float> action;
	public float startTime;
	public float duration;
}
