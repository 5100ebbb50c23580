/*
 * Timer callbacks: the current player's time elapsing, show and hide transitions, and updates of
 * the seconds remaining.
 */
using UnityEngine;

public interface ITimerDelegate {
	void CurrentPlayerTimerElapsed();
	void TimerDidStartShowing();
	void TimerDidFinishHiding();
}

public interface ITimerUpdateDelegate {

	void UpdateTimeLeft(double seconds);
}
