/*
 * A highlight mask that fades its child sprites and NGUI sprites in, optionally pulses scale and
 * alpha, then fades out and destroys itself. SetUp must run before any fade, because it caches the
 * child sprites and the two target scales. FadeIn and FadeOut restart one coroutine, so a FadeOut
 * also ends an endless pulse.
 */
using UnityEngine;
using System.Collections;

public class TutorialMaskBehavior : MonoBehaviour
{
	float fadeTweenDirection;
	float fadeTweenFactor;
	float fadeTweenDuration = 0.75f;
	float pulseTweenDuration = 3f;
	Vector3 originalScale;
	Vector3 largeScale;
	SpriteRenderer[] sprites;
	UISprite[] nguiSprites;
	bool shouldAnimate;
	bool isTightBorder;
	
	public void SetUp(bool isAnimated, bool isTightBorder = false) {
		shouldAnimate = isAnimated;
		this.isTightBorder = isTightBorder;
		
		// Both scales derive from the current scale: a scale of 1 gives 0.9 and 1.1. Calling SetUp
		// again compounds from whatever scale is then set.
		originalScale = transform.localScale * 0.9f;
		largeScale = transform.localScale * 1.1f;
		
		// A tight border starts at the small scale and skips the shrink-in animation.
		if(this.isTightBorder) {
			transform.localScale = originalScale;
		}
		
		sprites = GetComponentsInChildren<SpriteRenderer>();
		nguiSprites = GetComponentsInChildren<UISprite>();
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
	
	void ColorSprites(float alpha) {
		Color fadeColor = new Color(1f, 1f, 1f, alpha);
		foreach(SpriteRenderer sprite in sprites) {
			sprite.color = fadeColor;
		}
		foreach(UISprite sprite in nguiSprites) {
			sprite.alpha = alpha;
		}
	}
	
	IEnumerator AnimateFade() {
		while ( (fadeTweenDirection == 1f && fadeTweenFactor < 1f) || (fadeTweenDirection == -1f && fadeTweenFactor > 0f) ) {
			fadeTweenFactor += (fadeTweenDirection * Time.deltaTime) / fadeTweenDuration;
			
			ColorSprites(fadeTweenFactor);
			
			if(fadeTweenDirection == 1f && !isTightBorder) {
				// The input runs from 0.5 to 1, so the mask shrinks from 1.1x toward 0.9x along
				// the second half of the ease curve.
				transform.localScale = Vector3.Lerp(largeScale, originalScale, OrtusMath.QuadEaseOut((fadeTweenFactor * 0.5f) + 0.5f));
			}
			
			yield return null;
		}
		
		if(fadeTweenDirection == 1f) {
			float tweenFactor = 0f;
			// The pulse loop never ends by itself; only StopCoroutine from FadeOut or FadeIn, or
			// destroying the object, ends it.
			while(shouldAnimate) {
				// One full cosine period takes pulseTweenDuration, so one pulse lasts 3 s.
				tweenFactor += (Mathf.PI*2f) * Time.deltaTime / pulseTweenDuration;
				
				float factor = Mathf.Cos (tweenFactor);
				// Alpha swings between 0.6 and 1.0. Scale sits at originalScale when the cosine is
				// 1 and at largeScale when it is -1. A later fade-out starts from this pulsed
				// alpha.
				fadeTweenFactor = (factor * 0.2f) + 0.8f;
				transform.localScale = Vector3.Lerp(largeScale, originalScale, (factor + 1f)/2f);
				
				ColorSprites(fadeTweenFactor);
				
				yield return null;
			}
		} else if(fadeTweenDirection == -1f && fadeTweenFactor <= 0f) {
			Destroy(gameObject);
		}
	}
	
}
