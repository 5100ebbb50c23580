/*
 * Shows a panel that gives a deck's name and how many of its cards fall under each card type, and
 * fades it in and out. ShowDeckPreviewPanel creates the prefab under the main menu root, calls
 * SetUpWithDeck and then Show. SetUpWithDeck builds one count widget per entry of
 * CardOrder.CardTypeOrderList on its first call and fills in the counts. Tapping the background
 * fades the panel out through Hide, and a finished fade-out destroys the panel's game object. Both
 * fade directions share fadeTweenFactor, so reversing mid-fade carries on from the current alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CymeMex.Utilities.Shared;
using CymeMex.Models.v1;

public class DeckPreviewPanelBehavior : MonoBehaviour 
{
	
	#region Public Properties
	
	public UILabel deckNameLabel;
	public UIGrid cardGrid;
	
	#endregion
	
	#region Private Properties
	
	private List<InGameStatsCardWidgetBehavior> cardWidgets;
	
	private float fadeTweenDuration = 0.5f;
	
	/// <summary>
	/// +1 while fading in and -1 while fading out; it sets the sign of each frame's step in
	/// FadeAnimation.
	/// </summary>
	private float fadeTweenDirection;
	/// <summary>
	/// Linear fade progress from 0 to 1 before easing; it starts at 0, so a new panel is fully
	/// transparent once the first fade step runs.
	/// </summary>
	private float fadeTweenFactor;
	
	private UIPanel previewPanel;
	
	#endregion
	
	#region Unity Lifecycle

	public void Start()
	{
		previewPanel = GetComponent<UIPanel>();
	}
	
	/// <summary>
	/// Widgets are added in CardTypeOrderList order, so cardWidgets[i] stands for the i-th type,
	/// and SetUpWithDeck relies on that.
	/// </summary>
	private void SetUpGrid()
	{
		cardWidgets = new List<InGameStatsCardWidgetBehavior>();
		
		InGameStatsCardWidgetBehavior cardChild;
		
		foreach (CardType cardType in CardOrder.CardTypeOrderList)
		{
			cardChild = cardGrid.AddChildBehaviorWithResourceName<InGameStatsCardWidgetBehavior>("MainMenuPrefabs/InGameStatsCardWidget");
			
			cardChild.transform.localScale = Vector3.one;
			cardChild.cardSprite.sprite2D = Resources.Load<Sprite>(CardBehavior.GetFaceFilename(cardType, PlayerColor.Blue));
			cardChild.IsPreviewStyle = true;
			cardChild.SetCount(0);
			
			cardWidgets.Add(cardChild);
		}
	}
	
	#endregion
	
	#region Public Methods
	
	public void SetUpWithDeck(IFiniteDeck deck)
	{
		deckNameLabel.text = deck.Name;
		
		// The grid is built only once; later calls reuse the widgets and just overwrite the
		// counts.
		if (cardWidgets == null)
		{
			SetUpGrid();
		}
		
		for(int i = 0; i < cardWidgets.Count; i++)
		{
			// For example, a deck with three cards of the first listed type sets the first
			// widget's count to 3; types with no cards show 0.
			cardWidgets[i].SetCount(deck.Cards.Count(x => x.Type.Equals(CardOrder.CardTypeOrderList[i])));
		}
		
		cardGrid.Reposition();
	}
	
	public void DidTapBackground()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySound("confirmation");
		
		Hide();
	}
	
	#endregion
	
	#region Public Methods: Show / Hide
	
	public void Show()
	{
		// ShowDeckPreviewPanel calls Show right after Instantiate, before Start has run, and the
		// coroutine sets the alpha before its first yield, so the panel is fetched here as well.
		if (previewPanel == null)
		{
			previewPanel = GetComponent<UIPanel>();
		}
		
		// Stopping by name first leaves only one fade running; the string form must match the one
		// used to start it.
		StopCoroutine("FadeAnimation");
		fadeTweenDirection = 1f;
		StartCoroutine("FadeAnimation");
	}
	
	public void Hide()
	{
		StopCoroutine("FadeAnimation");
		fadeTweenDirection = -1f;
		StartCoroutine("FadeAnimation");
	}
	
	private IEnumerator FadeAnimation()
	{
		while ((fadeTweenDirection > 0f && fadeTweenFactor < 1f) || (fadeTweenDirection < 0f && fadeTweenFactor > 0f))
		{
			// Worked step: with a duration of 0.5 s and a 0.02 s frame, the factor moves 0.04 per
			// frame, so a full fade takes about 25 frames.
			fadeTweenFactor += fadeTweenDirection * Time.deltaTime / fadeTweenDuration;
			fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);
			
			float factor = fadeTweenFactor.QuadEaseOut();
			
			previewPanel.alpha = factor;

			yield return null;
		}
		
		// Snaps to the exact end value; this also runs when the loop never ran because the factor
		// was already at its target.
		previewPanel.alpha = (fadeTweenDirection > 0f) ? 1f : 0f;
		
		// Only a fade-out destroys the panel; Hide on a panel already at 0 skips the loop and
		// destroys it at once.
		if (fadeTweenDirection == -1f)
		{
			Destroy(gameObject);
		}
	}
	
	#endregion

	#region Static Methods
	
	public static void ShowDeckPreviewPanel(IFiniteDeck deckToShow)
	{
		Transform attachedTransform = FindObjectOfType<MainMenuRootBehavior>().transform;
		
		GameObject panel = Instantiate(Resources.Load("Prefabs/DeckPreviewPanel"), Vector3.zero, Quaternion.identity) as GameObject;
		// After re-parenting, the local scale and position are reset so the panel sits at the
		// root's origin at unit scale.
		panel.transform.parent = attachedTransform;
		panel.transform.localScale = Vector3.one;
		panel.transform.localPosition = Vector3.zero;
		
		DeckPreviewPanelBehavior deckPreviewBehavior = panel.GetComponent<DeckPreviewPanelBehavior>();
		
		deckPreviewBehavior.SetUpWithDeck(deckToShow);
		deckPreviewBehavior.Show();
	}
	
	#endregion
}
