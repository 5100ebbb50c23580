/*
 * A floating card-name label whose background and text fade together. FadeIn and FadeOut restart
 * one shared coroutine with opposite directions, so the latest call wins. A finished fade-out
 * destroys the label's GameObject.
 */
using UnityEngine;
using System.Collections;

public class CardLabelBehavior : MonoBehaviour {
	
	public SpriteRenderer backgroundSprite;
	public TextMesh textLabel;
	
	float fadeTweenDirection;
	float fadeTweenFactor;
	float fadeTweenDuration = 0.5f;
	
	public void SetUp(string cardName) {
		textLabel.text = cardName;
	}
	
	public void FadeIn() {
		StopCoroutine("AnimateFade");
		
		fadeTweenDirection = 1f;
		StartCoroutine("AnimateFade");
	}
	
	public void FadeOut() {
		StopCoroutine("AnimateFade");
		
		fadeTweenDirection = -1f;
		StartCoroutine("AnimateFade");
	}
	
	IEnumerator AnimateFade() {
		// The factor is not clamped, so it can overshoot slightly, for example 0.98 + 0.033 =
		// 1.013, before the loop ends.
		while ( (fadeTweenDirection == 1f && fadeTweenFactor < 1f) || (fadeTweenDirection == -1f && fadeTweenFactor > 0f) ) {
			// At a 0.5 s duration and 60 fps, each frame moves the factor by about 0.033.
			fadeTweenFactor += (fadeTweenDirection * Time.deltaTime) / fadeTweenDuration;
			
			backgroundSprite.color = new Color(1f, 1f, 1f, fadeTweenFactor);
			textLabel.color = new Color(1f, 1f, 1f, fadeTweenFactor);
			
			yield return null;
		}
		
		// The object is destroyed only when a fade-out reaches zero; an interrupted fade-out
		// leaves it alive.
		if (fadeTweenDirection == -1f && fadeTweenFactor <= 0f) {
			Destroy(gameObject);
		}
	}
}
