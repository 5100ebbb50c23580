/*
 * Stacks emissary cards, always face down and one card height apart, drawn from a fixed sort base
 * of -400 so the most recently added card renders on top. Highlighting always shows the playable
 * area raised to the top of the stack and also marks every card as highlighted. Unhighlighting
 * reverses both, but only while that area is showing.
 */
using UnityEngine;

using System;
using CymeMex.Models.v1;

public class EmmissaryPileCollectionBehavior : PlayerCardCollectionBehavior, IDiscardPileCollectionBehavior
{
	public EmmissaryPileCollectionBehavior()
	{

	}

	public override Vector3 RequiredSizeOfContainer()
	{
		return new Vector3(CardBehavior.CardSize.x, CardBehavior.CardSize.y * this.AllCards.Count, CardBehavior.CardSize.z);
	}
	
	public override OrtusTransform PlayableAreaTransformForCard(ICard card)
	{
		return new OrtusTransform(Vector3.zero, Quaternion.identity, CardBehavior.CardSize * 1.5f);
	}
	
	public override OrtusTransform OrtusTransformForCard(ICard card)
	{
		int cardIndex = this.AllCards.IndexOf(card);
		Vector3 pos = new Vector3(0.0f, cardIndex * CardBehavior.CardSize.y, 0.0f);
		// Unlike the discard pile there is no face-up case: every card is flipped 180 degrees
		// about z.
		Quaternion rotation = Quaternion.Euler(new Vector3(0,0,180));
		
		return new OrtusTransform(pos, rotation, Vector3.one);
	}
	
	public override GameConstants.DrawOrder CardDepthForCard(ICard card)
	{
		int cardIndex = this.AllCards.IndexOf(card);

		// With 2 cards, index 0 gets -402 and index 1 gets -401, so every card draws below -400.
		return (GameConstants.DrawOrder)(-400 - (AllCards.Count - cardIndex));
	}
	
	/// <summary>
	/// Displays a hint that shows that the user is able to drop the card here (not necessarily meaning that they can).
	/// </summary>
	/// <param name="card">Card.</param>
	/// <param name="duration">Duration.</param>
	public void HighlightArea(ICard card, float duration)
	{
		this.ShowPlayableAreaForCard(card, duration);
		
		foreach (var modelCard in AllCards)
		{
			var behavior = (ICardBehavior)(ModelBehaviorMapper.Instance.GetBehaviorForModel(modelCard));
			
			if (behavior != null)
			{
				behavior.SetHighlighted(true);
			}
		}
	}

	public override void ShowPlayableAreaForCard(ICard card, float duration, CardIndicatorType indicatorType = CardIndicatorType.Default)
	{
		base.ShowPlayableAreaForCard(card, duration);

		Vector3 positionOne = playableAreaBehavior.transform.localPosition;
		// Raises the drop hint to the top of the stack, one card height per card.
		positionOne.y = this.AllCards.Count * CardBehavior.CardSize.y;
		// -399 sits above every card's order, which tops out at -401, so the hint draws over the
		// pile.
		playableAreaBehavior.sprFace.sortingOrder = -399;
		playableAreaBehavior.transform.localPosition = positionOne;
	}
	
	public void UnhighlightArea(ICard card, float duration)
	{
		// Card highlights are cleared only inside this branch, so they stay set if the area is not
		// showing.
		if (this.IsShowingPlayableArea)
		{
			this.HidePlayableAreaForCard(card, duration);

			foreach (var modelCard in AllCards)
			{
				var behavior = (ICardBehavior)(ModelBehaviorMapper.Instance.GetBehaviorForModel(modelCard));
				
				if (behavior != null)
				{
					behavior.SetHighlighted(false);
				}
			}
		}
	}
}
