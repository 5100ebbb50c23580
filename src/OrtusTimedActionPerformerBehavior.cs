/*
 * A hidden GameObject counts down by frame time and invokes a callback once the count reaches
 * zero, then normally destroys itself. Both factories build the same object, but only
 * TimerWithCallbackInSeconds returns the component, so callers can adjust destroyOnTimeout or the
 * time left.
 */
using UnityEngine;

public class OrtusTimedActionPerformerBehavior : MonoBehaviour
{    
	public System.Action callback;
	public double timeLeftInSeconds;
	public bool destroyOnTimeout = true;

	public static void PerformCallbackInSeconds(System.Action callback, float secondsUntilCallback) {
		GameObject timerGameObject = new GameObject("InGameTimerBehavior");
		timerGameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
        OrtusTimedActionPerformerBehavior timerBehavior = timerGameObject.AddComponent<OrtusTimedActionPerformerBehavior>();
        timerBehavior.callback = callback;
        timerBehavior.timeLeftInSeconds = secondsUntilCallback;
	}

	public static OrtusTimedActionPerformerBehavior TimerWithCallbackInSeconds(System.Action callback, float secondsUntilCallback) {
		GameObject timerGameObject = new GameObject("InGameTimerBehavior");
		timerGameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
        OrtusTimedActionPerformerBehavior timerBehavior = timerGameObject.AddComponent<OrtusTimedActionPerformerBehavior>();
        timerBehavior.callback = callback;
        timerBehavior.timeLeftInSeconds = secondsUntilCallback;
        return timerBehavior;
	}

	public void Update()
	{
		// A zero delay fires on the first Update. When destroyOnTimeout is false, the time stays
		// at or below zero, so the callback runs every frame.
		timeLeftInSeconds -= Time.deltaTime;
		if (timeLeftInSeconds <= 0) {
			if (callback != null) {
				callback();
			}
			if (destroyOnTimeout) {
				Destroy(gameObject);
			}
		}
	}
}
