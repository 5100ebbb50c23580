/*
 * Controls the tutorial overlay. It dims the screen with an occlusion sprite, places masks over
 * focus objects of many kinds, and passes instruction text and positions to two sub-panels. It
 * records the focus objects so the focused cards can be reported. Taps on the background or panel
 * are routed either to the introduction panel or to the current tutorial interaction state. Start
 * creates the lists, so it must run before any focus call. FadeOut removes the dimming, the masks
 * and the sub-panels together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class TutorialUIBehavior : MonoBehaviour
{
	
	public SpriteRenderer occlusionSprite;
	public TutorialPanelBehavior tutorialPanel;
	
	List<TutorialMaskBehavior> currentMasks;
	/// <summary>
	/// These are kept separately from currentMasks because one focus object can produce several
	/// masks, or none.
	/// </summary>
	List<object> focusObjects;
	
	float fadeTweenDirection;
	float fadeTweenFactor;
	float fadeTweenDuration = 0.5f;
	Color fadeOnColor = new Color(0f, 0f, 0f, 0.6f);
	Color fadeOffColor = new Color(0f, 0f, 0f, 0f);
	
	public void Start() {
		currentMasks = new List<TutorialMaskBehavior>();
		focusObjects = new List<object>();
	}
	
	#region PUBLIC METHODS
	public void SetActionInstructionsPosition(TutorialSubPanelPosition anchor) {
		tutorialPanel.subActionPanel.SetPosition(anchor);
	}
	
	public void SetActionInstructions(string message) {
		tutorialPanel.subActionPanel.SetLabel(message);
	}
	
	public void ShowActionInstructions() {
		tutorialPanel.subActionPanel.Show();
		FadeIn();
	}
	
	public void SetSequentialInfoPosition(TutorialSubPanelPosition anchor) {
		tutorialPanel.sequentialPanel.SetPosition(anchor);
	}
	
	public void SetSequentialInfo(string message) {
		tutorialPanel.sequentialPanel.SetLabel(message);
	}
	
	public void ShowSequentialInfo() {
		tutorialPanel.sequentialPanel.Show();
		FadeIn();
		// Enabling the collider lets the dim background take taps. DidTapTutorialMask turns it off
		// again once it hands a tap to a sequential state.
		occlusionSprite.GetComponent<Collider>().enabled = true;
	}
	
	/// <summary>
	/// Identical to ShowSequentialInfo except that the screen is not dimmed.
	/// </summary>
	public void ShowSequentialInfoWithoutBackground() {
		tutorialPanel.sequentialPanel.Show();
		occlusionSprite.GetComponent<Collider>().enabled = true;
	}
	
	public void StartSequentialCountdown(float seconds) {
		// The countdown is started by name so StopSequentialCountdown can stop it. Starting twice
		// runs two countdowns, and stopping by name stops both.
		StartCoroutine("SequentialAutoContinue", seconds);
	}
	
	public void StopSequentialCountdown() {
		StopCoroutine("SequentialAutoContinue");
	}
	
	IEnumerator SequentialAutoContinue(float seconds) {
		yield return new WaitForSeconds(seconds);
		
		// When time runs out, it behaves exactly as if the background had been tapped.
		DidTapTutorialMask();
	}
	
	public void SetFocusObject(object focusBehavior, bool isAnimated = true) {
		List<object> tmp = new List<object>();
		tmp.Add(focusBehavior);
		
		SetFocusObjects(tmp, isAnimated);
	}
	
	public void SetFocusObjects(List<object> focusBehaviors, bool isAnimated = true) {
		// Old masks fade out and destroy themselves before the new set is built.
		ClearMasks();
		
		focusObjects.Clear();
		foreach(object focusBehavior in focusBehaviors) {
			CreateMaskForBehavior(focusBehavior);
			
			// The object is recorded even when no mask could be made for it.
			focusObjects.Add(focusBehavior);
		}
		
		// SetUp runs after all masks exist. It leaves isTightBorder false, so each mask shrinks in
		// from 1.1x to 0.9x of its prefab scale.
		foreach(TutorialMaskBehavior mask in currentMasks) {
			mask.SetUp(isAnimated);
			mask.FadeIn();
		}
	}

	public void ClearFocusObjects() {
		ClearMasks();
		focusObjects.Clear();
	}

	public List<ICard> GetFocusCards() {
		List<CymeMex.Models.v1.ICard> cards = new List<CymeMex.Models.v1.ICard>();
		foreach (var focusBehavior in focusObjects) {
			// Only cards, tower containers and army leaders contribute. Other masked kinds, such
			// as a player hand or a fief, add no cards here.
			if (focusBehavior is CardBehavior) {
				cards.Add ((focusBehavior as CardBehavior).CardModel);
			} else if (focusBehavior is TowerContainerBehavior || focusBehavior is ArmyLeaderBehavior) {
				cards.AddRange ((focusBehavior as CardHolderBehavior).AllCards);
			}
		}
		return cards;
	}
	#endregion
	
	#region PRIVATE METHODS
	void CreateMaskForBehavior(object focusBehavior)
	{
		if (focusBehavior is CardBehavior) {
			currentMasks.Add((focusBehavior as CardBehavior).AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CardMask"));
		} else if (focusBehavior is PlayableAreaBehavior) {
			currentMasks.Add((focusBehavior as PlayableAreaBehavior).AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CardMask"));
		} else if (focusBehavior is FiefBehavior) {
			// A fief masks only the cards whose type is a property type.
			foreach(CardBehavior card in (focusBehavior as FiefBehavior).AllCardBehaviorsWithFilter(
				b => b.CardModel.Type.IsPropertyType())) {

				currentMasks.Add(card.AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CardMask"));
			}
		} else if (focusBehavior is TowerContainerBehavior || focusBehavior is PlayerHandBehavior || focusBehavior is ArmyLeaderBehavior) {
			foreach(CardBehavior card in (focusBehavior as CardHolderBehavior).AllCardBehaviors) {
				currentMasks.Add(card.AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CardMask"));
			}
		} else if (focusBehavior is FiniteDeckBehavior) {
			// A deck masks only its first card behavior.
			currentMasks.Add((focusBehavior as FiniteDeckBehavior).AllCardBehaviors[0].AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CardMask"));
		} else if (focusBehavior is EmmissaryPileCollectionBehavior) {
			currentMasks.Add((focusBehavior as EmmissaryPileCollectionBehavior).PlayableAreaBehavior.AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CardMask"));
		} else if (focusBehavior is UIButton) {
			UIButton tmpButton = focusBehavior as UIButton;
			
			// A child label takes precedence over a sprite. The mask is scaled to the label's or
			// sprite's width and height. A button with neither gets no mask and no warning.
			if(tmpButton.gameObject.GetComponentInChildren<UILabel>() != null) {
				UILabel tmpLabel = tmpButton.gameObject.GetComponentInChildren<UILabel>();
				TutorialMaskBehavior tmpMask = (focusBehavior as UIButton).AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/LabelMask");
				tmpMask.transform.localScale = new Vector3(tmpLabel.width, tmpLabel.height, 1f);
				currentMasks.Add(tmpMask);
			} else if(tmpButton.gameObject.GetComponentInChildren<UISprite>() != null) {
				UISprite tmpSprite = tmpButton.gameObject.GetComponentInChildren<UISprite>();
				TutorialMaskBehavior tmpMask = (focusBehavior as UIButton).AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/ButtonMask");
				tmpMask.transform.localScale = new Vector3(tmpSprite.width, tmpSprite.height, 1f);
				currentMasks.Add(tmpMask);
			}
		} else if (focusBehavior is PlayerBehavior) {
			currentMasks.Add((focusBehavior as PlayerBehavior).AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/PlayerMask"));
		} else if (focusBehavior is TargetAreaBehavior) {
			currentMasks.Add((focusBehavior as TargetAreaBehavior).AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CenterMask"));
		} else if (focusBehavior is DeckBuilderStackBehavior) {
			DeckBuilderStackBehavior stackBehavior = (focusBehavior as DeckBuilderStackBehavior);

			// Masks go on the first card (i = 0) and the last card (i = 1). A one-card stack gets
			// two masks on the same card.
			for (int i=0; i<2; i++) {
				CardBehavior tinyBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(
					(i == 0 ? stackBehavior.allCards[0] : stackBehavior.allCards.GetLast())) as CardBehavior;
				TutorialMaskBehavior mask = tinyBehavior.AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CardMask");
				mask.transform.localScale = Vector3.one;

				currentMasks.Add(mask);
			}
		} else {
			// Unknown kinds get no mask, but the caller still records them as focus objects.
			LogHelper.LogWarning("Unhandled tutorial highlight behavior - " + focusBehavior.GetType());
		}
	}
	
	void ClearMasks() {
		foreach(TutorialMaskBehavior mask in currentMasks) {
			// A mask may already be destroyed along with its parent, so Unity's null check skips
			// it.
			if (mask != null)
				mask.FadeOut();
		}
		currentMasks.Clear();
	}
	#endregion
	
	#region FADE ANIMATIONS
	public void FadeIn() {
		StopCoroutine("AnimateFade");
		
		fadeTweenDirection = 1f;
		StartCoroutine("AnimateFade");
	}
	
	public void FadeOut() {
		StopCoroutine("AnimateFade");
		
		fadeTweenDirection = -1f;
		StartCoroutine("AnimateFade");
		
		// FadeOut also clears masks and hides both sub-panels. The recorded focus objects and the
		// header panel are left as they are.
		ClearMasks();
		tutorialPanel.subActionPanel.Hide();
		tutorialPanel.sequentialPanel.Hide();
	}
	
	IEnumerator AnimateFade() {
		while ( (fadeTweenDirection == 1f && fadeTweenFactor < 1f) || (fadeTweenDirection == -1f && fadeTweenFactor > 0f) ) {
			fadeTweenFactor += (fadeTweenDirection * Time.deltaTime) / fadeTweenDuration;

			float factor = OrtusMath.QuadEaseOut(fadeTweenFactor);
			factor = Mathf.Clamp01 (factor);

			occlusionSprite.color = Color.Lerp(fadeOffColor, fadeOnColor, factor);

			yield return null;
		}
		
		// The clamped factor is applied so the dimming ends exactly on or off after any overshoot.
		occlusionSprite.color = Color.Lerp(fadeOffColor, fadeOnColor, Mathf.Clamp01(fadeTweenFactor));
	}
	#endregion
	
	#region UserInteractions
	public void DidTapTutorialMask() {
		// The introduction panel takes priority; the interaction state is consulted only when no
		// introduction panel exists.
		if(IntroductionPanelControllerBehavior.Instance != null) {
			IntroductionPanelControllerBehavior.Instance.DidTapTutorialUIBackground();
		} else if(UserInteractionBehaviour.Instance != null) {
			IUserInteractionState currentState = UserInteractionBehaviour.Instance.CurrentState;
			if(currentState is TutorialSequentialUserInteractionState) {
				// The collider is switched off before the state is told, so further background
				// taps are ignored until ShowSequentialInfo enables it again.
				occlusionSprite.GetComponent<Collider>().enabled = false;
				(currentState as TutorialSequentialUserInteractionState).DidTapTutorialMask();
			}
		}
	}
	
	public void DidTapTutorialPanel()
	{
		// Panel taps are ignored while the intro sequence camera is active.
		if(IntroSequenceBehavior.Instance != null && IntroSequenceBehavior.Instance.introCamera.enabled) {
			return;
		}
		
		IUserInteractionState currentState = UserInteractionBehaviour.Instance.CurrentState;
		if(currentState is TutorialInterstitialUserInteractionState) {
			(currentState as TutorialInterstitialUserInteractionState).DidTapTutorialPanel();
		}
	}
	#endregion
	
	#region PUBLIC HEADER PANEL METHODS
	/// <summary>
	/// Shows the message in the panel with the pointing border.
	/// </summary>
	public void SetTutorialBoxText(string message) {
		// The empty header puts the message in the large label, and true selects the arrow border.
		ShowHeaderPanel(string.Empty, message, true);
	}

	public void SetPromptTapToContinue(bool isPrompting) {
		// Only the label's alpha changes; its text stays as set in the panel's Start.
		tutorialPanel.continueLabel.alpha = isPrompting ? 1f : 0f;
	}

	public void ShowHeaderPanel(string headerMessage, string contentMessage, bool isHeader) {
		tutorialPanel.ShowHeaderPanel(headerMessage, contentMessage, isHeader);
	}
	
	public void HideHeaderPanel() {
		tutorialPanel.HideHeaderPanel();
	}
	#endregion

	public static TutorialUIBehavior Instance {
		get {
			// FindObjectOfType searches the scene on every access and returns null when no
			// instance exists.
			return FindObjectOfType<TutorialUIBehavior>();
		}
	}
}

/// <summary>
/// Each value selects a fixed local offset in TutorialSubPanelBehavior.SetPosition, from y -250 at
/// Bottom up to y 270 at Top.
/// </summary>
public enum TutorialSubPanelPosition {
	Bottom, // Bottom of the tutorial panel
	Fiefs, // Right above the Fiefs row
	Towers, // Right above the Towers row
	Center, // Middle of the screen
	Top // Top of the screen
}
