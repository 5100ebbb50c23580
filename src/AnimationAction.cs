/*
 * Describes one step of a timed sequence: its delay and duration as multipliers of the sequence's
 * total duration, plus the delegate that receives the resulting duration in seconds.
 */
using System;

public class AnimationAction {

	private float percentDelay;
	private float percentDuration;
	private Action<float> timedAction;

	public AnimationAction(float percentDelay, float percentDuration, Action<float> timedAction) {
		this.percentDelay = percentDelay;
		this.percentDuration = percentDuration;
		this.timedAction = timedAction;
	}

	public float PercentDelay { get { return this.percentDelay; } }
	public float PercentDuration { get { return this.percentDuration; } }
	public Action<float> TimedAction { get { return this.timedAction; } }

}
