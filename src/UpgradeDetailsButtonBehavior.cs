/*
 * Each press reverses a two-second cross-fade between two detail panels and their backgrounds. The
 * press restarts the coroutine, so only one animation runs at a time. tweenFactor moves between 0
 * and 1 and is split into thirds: details one and back one fade out, then back two fades in, then
 * details two fades in.
 */
using System.Collections;

public class UpgradeDetailsButtonBehavior : UnityEngine.MonoBehaviour 
{
	public string category;
	public UIWidget details1;
	public UIWidget details2;
	public UITexture back1;
	public UITexture back2;
	private float tweenFactor;
	/// <summary>
	/// Starts at -1, so the first press flips it to 1 and plays the animation forward.
	/// </summary>
	private float tweenDirection = -1;
	private float tweenDuration = 2;
	
	public void DidPressDetailsButton()
	{
		if (tweenDirection == 1.0f) {
			tweenDirection = -1;
		}
		else {
			tweenDirection = 1;
		}
		// Stopping by name only affects coroutines that were started by name, which is why both
		// calls use the string form.
		StopCoroutine ("DetailsAnimation");
		StartCoroutine ("DetailsAnimation");
	}
	
	private IEnumerator DetailsAnimation ()
	{
		while((tweenDirection == 1.0f && tweenFactor < 1.0f) || (tweenDirection == -1.0f && tweenFactor > 0.0f)) {
			// At 60 fps, deltaTime is about 0.0167, so each step is about 0.0083 and a full sweep
			// takes about 2 s. The clamp keeps the value in [0,1] so the loop condition ends the
			// animation.
			tweenFactor += tweenDirection*UnityEngine.Time.deltaTime/tweenDuration;
			tweenFactor = UnityEngine.Mathf.Clamp01(tweenFactor);
			float factor = 0;
			if(tweenFactor < 0.33f) { 
				factor = OrtusMath.QuadEaseIn(UnityEngine.Mathf.Clamp01(1.0f - tweenFactor*3.0f));
				details1.alpha = factor;
				back1.alpha = factor;
				if(back1.drawCall != null)
					back1.drawCall.dynamicMaterial.SetFloat("_Progress",factor);
				details2.alpha = 0;
				back2.alpha = 0;
			}
			else if(tweenFactor < 0.67f) {
				factor = OrtusMath.QuadEaseOut(UnityEngine.Mathf.Clamp01((tweenFactor - 0.33f)*3.0f));
				back2.alpha = factor;
				if(back2.drawCall != null)
					back2.drawCall.dynamicMaterial.SetFloat("_Progress",factor);
				details1.alpha = 0;
				back1.alpha = 0;
			}
			else {
				factor = UnityEngine.Mathf.Clamp01((tweenFactor - 0.67f)*3.0f);
				details2.alpha = factor;
				back2.alpha = 1;
				back1.alpha = 0;
				details1.alpha = 0;
			}
			yield return null;
		}
	}
}
