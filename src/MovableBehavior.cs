/*
 * Moves its GameObject's local position, rotation and scale to a target OrtusTransform, either at
 * once or over a duration in a coroutine with quadratic ease-in-out. It also offers a delayed
 * callback. Coroutines are started by string name with a parameter dictionary, so StopCoroutine by
 * the same name cancels a running animation or wait before a new one starts. A cancelled run never
 * invokes its callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovableBehavior : MonoBehaviour
{
	public MovableBehavior() {

	}

	/// <summary>
	/// Start values are captured once, so each frame interpolates from the original pose rather
	/// than the current one.
	/// </summary>
	IEnumerator Helper_AnimateToLocalPositionAndRotation(OrtusTransform ortusTransform, float duration, System.Action callback){
		Vector3 position = transform.localPosition;
        Quaternion rotation = transform.localRotation;
        Vector3 scale = transform.localScale;

        bool lerpPosition = true;
        bool lerpRotation = true;
        bool lerpScale = true;

        float t = 0.0f;
        while(t < 1) {
            // Each frame adds its share of the duration; for example, 0.5 s at 60 fps adds about
            // 0.033, so the move takes about 30 frames. The clamp makes the last frame land
            // exactly on 1.
            t += Time.deltaTime * (1 / duration);
            t = System.Math.Min(t, 1);

            /// ease-in, ease-out
            float delta = 0;
            // At t=0.25, delta=0.125, and at t=0.75, delta=0.875. Both branches give 0.5 at t=0.5,
            // so the curve has no jump.
            if (t < 0.5) {
                delta = t * t * 2;
            } else {
                delta = 1 - (1 - t) * (1 - t) * 2;
            }

            if (lerpPosition) {
                transform.localPosition = Vector3.Lerp(position, ortusTransform.Position, delta);
            }

            if (lerpRotation) {
                transform.localRotation = Quaternion.Slerp(rotation, ortusTransform.Rotation, delta);
            }

			if (lerpScale) {
				transform.localScale = Vector3.Lerp(scale, ortusTransform.Scale, delta);
			}

            yield return null;
        }

        // Snaps to the exact target to remove float residue, then fires the callback once.
        transform.localPosition = ortusTransform.Position;
        transform.localRotation = ortusTransform.Rotation;
		transform.localScale = ortusTransform.Scale;
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// String-based StartCoroutine passes only one object, so the arguments travel in a dictionary.
	/// A missing key throws KeyNotFoundException, and "duration" must hold a boxed float or the
	/// cast fails.
	/// </summary>
	public IEnumerator Helper_AnimateParameters(Dictionary<string, object> paramaters){
		OrtusTransform ortusTransform = (OrtusTransform)paramaters["transform"];
		float duration = (float)paramaters["duration"];
		System.Action callback = (System.Action)paramaters["callback"];
		return Helper_AnimateToLocalPositionAndRotation(ortusTransform, duration, callback);
	}

	void AnimateToLocalPositionAndRotation(OrtusTransform ortusTransform, float duration, System.Action callback){
		Dictionary<string, object> paramaterDict = new Dictionary<string, object>();
		paramaterDict["transform"] = ortusTransform;
		paramaterDict["duration"] = duration;
		paramaterDict["callback"] = callback;

		// Stopping by name halts any earlier animation started with this name on this behaviour,
		// and that run's callback is dropped.
		StopCoroutine("Helper_AnimateParameters");
        StartCoroutine("Helper_AnimateParameters", paramaterDict);
	}

	public void SetLocalPositionAndRotation(OrtusTransform ortusTransform, float duration, System.Action callback) {
		// A zero or negative duration applies the pose immediately and calls the callback
		// synchronously.
		if (duration > 0) {
            AnimateToLocalPositionAndRotation(ortusTransform, duration, callback);
        } else {
            transform.localPosition = ortusTransform.Position;
            transform.localRotation = ortusTransform.Rotation;
			transform.localScale = ortusTransform.Scale;
			if (callback != null) {
				callback();
			}
        }
	}

	public void SetLocalPositionAndRotation(OrtusTransform ortusTransform, float duration = 0f) {
		SetLocalPositionAndRotation(ortusTransform, duration, null);
	}

	public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation, float duration, System.Action callback) {
		// Keeps the current scale, so these overloads never resize the object, unlike
		// OrtusTransform constructors without scale, which default to 1.
		OrtusTransform ortusTransform = new OrtusTransform(localPosition, localRotation, transform.localScale);
		SetLocalPositionAndRotation(ortusTransform, duration, callback);
	}

	public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation, float duration = 0f) {
		SetLocalPositionAndRotation(localPosition, localRotation, duration, null);
	}

	public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation, bool animated, System.Action callback) {
		// These overloads always animate over a fixed 0.5 seconds.
		SetLocalPositionAndRotation(localPosition, localRotation, 0.5f, callback);
	}

	public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation, bool animated) {
		SetLocalPositionAndRotation(localPosition, localRotation, 0.5f, null);
	}

	public IEnumerator Helper_WaitAndCall(Dictionary<string, object> paramaters) {
		float duration = (float)paramaters["duration"];
		System.Action callback = (System.Action)paramaters["callback"];
		// WaitForSeconds uses scaled time, so a paused Time.timeScale delays the callback.
		yield return new WaitForSeconds(duration);
		if (callback != null) {
			callback();
		}
	}

	public void WaitAndCall(float duration, System.Action callback) {
		Dictionary<string, object> paramaterDict = new Dictionary<string, object>();
		paramaterDict["duration"] = duration;
		paramaterDict["callback"] = callback;

		// Only one wait can be pending per behaviour. A new call cancels the earlier wait and
		// drops its callback.
		StopCoroutine("Helper_WaitAndCall");
		StartCoroutine("Helper_WaitAndCall", paramaterDict);
	}
}
