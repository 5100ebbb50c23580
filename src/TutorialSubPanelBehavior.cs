/*
 * A movable sub-panel of tutorial text. SetLabel swaps text by fading the label out, replacing the
 * text at zero and fading back in, or replaces it at once when the panel is nearly invisible.
 * SetPosition maps an anchor to a fixed local offset and either jumps there or tweens there. The
 * text and position animations are separate named coroutines, each restarted by its own setter.
 */
using UnityEngine;
using System.Collections;

public class TutorialSubPanelBehavior : WidgetFadeBehavior
{
	public UILabel subpanelLabel;
	public UIWidget subpanelWidget;
	
	float textTweenFactor;
	Vector3 textStartPosition;
	Vector3 textEndPosition;
	
	/// <summary>
	/// These offsets change only y, in the panel parent's local units.
	/// </summary>
	Vector3 bottomWidgetAnchor = new Vector3(0f, -250f);
	Vector3 fiefsWidgetAnchor = new Vector3(0f, -20f);
	Vector3 towersWidgetAnchor = new Vector3(0f, 80f);
	Vector3 centerWidgetAnchor = new Vector3(0f, 180f);
	Vector3 topWidgetAnchor = new Vector3(0f, 270f);
	
	float textFadeDuration = 0.5f;
	/// <summary>
	/// This persists across calls, so a new fade-out starts from whatever alpha the last one left.
	/// </summary>
	float textFadeFactor = 1f;
	float textFadeDirection = -1f;
	string textNewString = string.Empty;
	
	float textTweenDuration = 0.5f;
	
	public override void Show() {
		FadeIn(subpanelWidget);
	}
	
	public override void Hide() {
		FadeOut(subpanelWidget);
	}
	
	public void SetLabel(string message) {
		StopCoroutine("TextFadeAnimation");
		// When the text is unchanged, the direction is set upward, so a fade-out that was
		// interrupted climbs back to full alpha without changing the text.
		if(!message.Equals(subpanelLabel.text)) {
			// At 0.05 alpha or less the panel is treated as hidden, and the text is swapped
			// without animation.
			if(subpanelWidget.alpha <= 0.05f) {
				subpanelLabel.alpha = 1f;
				subpanelLabel.text = message;
			} else {
				textNewString = message;
				
				textFadeDirection = -1f;
				StartCoroutine("TextFadeAnimation");
			}
		} else {
			textNewString = message;
			textFadeDirection = 1f;
			StartCoroutine("TextFadeAnimation");
		}
	}
	
	IEnumerator TextFadeAnimation() {
		// The loop keeps running while fading out, and while fading in until the factor reaches 1.
		while(textFadeFactor < 1f || textFadeDirection < 0f) {
			
			// The duration is halved per direction, so fade-out and fade-in take 0.25 s each, 0.5
			// s in total.
			textFadeFactor += (textFadeDirection * Time.deltaTime) / (textFadeDuration / 2f);
			
			// Reaching zero is the swap point: the new text is set while invisible and the
			// direction flips to fade back in.
			if(textFadeFactor <= 0f) {
				textFadeFactor = 0f;
				subpanelLabel.text = textNewString;
				textFadeDirection = 1f;
			}
			subpanelLabel.alpha = OrtusMath.QuadEaseOut(textFadeFactor);
			
			yield return null;
		}
		
		subpanelLabel.alpha = 1f;
	}
	
	public void SetPosition(TutorialSubPanelPosition anchor) {
		StopCoroutine("TextTweenAnimation");
		// An anchor matching none of these keeps the previous end position.
		if(anchor == TutorialSubPanelPosition.Bottom) {
			textEndPosition = bottomWidgetAnchor;
		} else if(anchor == TutorialSubPanelPosition.Fiefs) {
			textEndPosition = fiefsWidgetAnchor;
		} else if(anchor == TutorialSubPanelPosition.Towers) {
			textEndPosition = towersWidgetAnchor;
		} else if(anchor == TutorialSubPanelPosition.Center) {
			textEndPosition = centerWidgetAnchor;
		} else if(anchor == TutorialSubPanelPosition.Top) {
			textEndPosition = topWidgetAnchor;
		}
		
		if(subpanelWidget.alpha <= 0.05f) {
			subpanelWidget.transform.localPosition = textEndPosition;
		} else {
			// The tween starts from the current position, so an interrupted move continues
			// smoothly toward the new anchor.
			textStartPosition = subpanelWidget.transform.localPosition;
			textTweenFactor = 0f;
			StartCoroutine("TextTweenAnimation");
		}
		
	}
	
	IEnumerator TextTweenAnimation() {
		while(textTweenFactor < 1f) {
			
			Vector3 currentPosition = Vector3.Lerp(textStartPosition, textEndPosition, OrtusMath.QuadEaseOut(textTweenFactor));
			subpanelWidget.transform.localPosition = currentPosition;
			
			// The factor advances after it is applied, so the last frame can stop short of 1. The
			// snap after the loop lands exactly on the anchor.
			textTweenFactor += Time.deltaTime / (textTweenDuration);
			
			yield return null;
		}
		
		subpanelWidget.transform.localPosition = textEndPosition;
	}
	
}
