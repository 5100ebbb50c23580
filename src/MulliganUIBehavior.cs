/*
 * Shows the mulligan overlay. ShowSelectionUI puts a tight, non-pulsing mask on each given card,
 * then fades in a dark occlusion sprite and the mulligan widget. HideSelectionUI fades the masks
 * out and runs the same fade in reverse. The flourish sprite is loaded from Resources at each
 * fade-in start and unloaded after a completed fade-out. The redraw and keep buttons forward to
 * the touch event manager as confirm and cancel taps.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MulliganUIBehavior : MonoBehaviour
{
	public SpriteRenderer occlusionSprite;
	public UIWidget mulliganWidget;
	public UI2DSprite mulliganFlourish;
	List<TutorialMaskBehavior> currentMasks;
	
	float fadeTweenDirection;
	float fadeTweenFactor;
	float fadeTweenDuration = 0.5f;
	Color fadeOnColor = new Color(0f, 0f, 0f, 0.4f);
	Color fadeOffColor = new Color(0f, 0f, 0f, 0f);
	
	public bool IsShowing {
		get {
			// This is true at any nonzero factor, including partway through a fade-out, so
			// ShowSelectionUI is ignored until a hide has fully finished.
			return fadeTweenFactor != 0f;
		}
	}
	
	public void ShowSelectionUI(List<CymeMex.Models.v1.ICard> cards) {
		if (!IsShowing) {
			currentMasks = new List<TutorialMaskBehavior>();
			CardBehavior tmpCard = null;
			for(int i=0; i<cards.Count; i++) {
				tmpCard = ModelBehaviorMapper.Instance.GetBehaviorForModel(cards[i]) as CardBehavior;
				currentMasks.Add(tmpCard.AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CardMask"));
			}

			for(var i=0; i<currentMasks.Count; i++) {
				// These are non-animated, tight-border masks: each starts at 0.9 of its scale and
				// fades in without pulsing.
				currentMasks[i].SetUp(false, true);
				currentMasks[i].FadeIn();;
			}

			FadeIn();
		}
	}
	
	public void HideSelectionUI() {
		if(currentMasks != null) {
			for(var i=0; i<currentMasks.Count; i++) {
				currentMasks[i].FadeOut();
			}
			
			// The masks destroy themselves when their fade-out ends, so only the references are
			// dropped here.
			currentMasks.Clear();
		}
		
		FadeOut();
	}
	
	void FadeIn() {
		StopCoroutine("AnimateFade");
		
		fadeTweenDirection = 1f;
		StartCoroutine("AnimateFade");
	}
	
	void FadeOut() {
		StopCoroutine("AnimateFade");
		
		fadeTweenDirection = -1f;
		StartCoroutine("AnimateFade");
	}
	
	IEnumerator AnimateFade() {
		if(fadeTweenDirection == 1f) {
			mulliganFlourish.sprite2D = Resources.Load("2DAssets/mulligan_flourish", typeof(Sprite)) as Sprite;
		}
		
		while ( (fadeTweenDirection == 1f && fadeTweenFactor < 1f) || (fadeTweenDirection == -1f && fadeTweenFactor > 0f) ) {
			fadeTweenFactor += (fadeTweenDirection * Time.deltaTime) / fadeTweenDuration;

			// The eased value is clamped because the raw factor can overshoot past 0 or 1 on the
			// last frame.
			float factor = OrtusMath.QuadEaseOut(fadeTweenFactor);
			factor = Mathf.Clamp01 (factor);

			occlusionSprite.color = Color.Lerp(fadeOffColor, fadeOnColor, factor);
			mulliganWidget.alpha = factor;

			yield return null;
		}
		
		// After the loop, the clamped factor is applied so the overlay ends exactly fully on or
		// fully off.
		fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);
		occlusionSprite.color = Color.Lerp(fadeOffColor, fadeOnColor, fadeTweenFactor);
		mulliganWidget.alpha = fadeTweenFactor;
		
		// This is reached only when a fade-out completes. A FadeIn during the fade stops the
		// coroutine first, so the sprite stays loaded.
		if(fadeTweenDirection == -1f) {
			Sprite spriteToDestroy = mulliganFlourish.sprite2D;
			mulliganFlourish.sprite2D = null;
			Resources.UnloadAsset(spriteToDestroy);
		}
	}

	public void DidPressRedrawButton() {
		// Redraw is reported as a confirm tap.
		TouchEventManager.Instance.DidTapConfirmButton();
	}

	public void DidPressKeepButton() {
		// Keep is reported as a cancel tap.
		TouchEventManager.Instance.DidTapCancelButton();
	}

	public static MulliganUIBehavior Instance {
		get {
			// FindObjectOfType searches the scene on every access and returns null when no
			// instance exists.
			return FindObjectOfType<MulliganUIBehavior>();
		}
	}
    
}
