/*
 * Stacks discarded cards in one pile, each card raised one card height above the previous one and
 * flipped when the pile is face down. Draw order follows the facing so the visible end of the pile
 * renders on top. Highlighting shows the drop area when the pile is empty, or outlines the
 * existing cards otherwise.
 */
using UnityEngine;

using System;
using CymeMex.Models.v1;

public class DiscardPileCollectionBehavior : PlayerCardCollectionBehavior, IDiscardPileCollectionBehavior
{
	public DiscardPileCollectionBehavior()
	{

	}

	public override Vector3 RequiredSizeOfContainer()
	{
		// Only the height grows, by one card height per card, matching the stacking offset.
		return new Vector3(CardBehavior.CardSize.x, CardBehavior.CardSize.y * this.AllCards.Count, CardBehavior.CardSize.z);
	}
	
	public override OrtusTransform PlayableAreaTransformForCard(ICard card)
	{
		// The drop hint sits at the pile origin at one and a half times card size.
		return new OrtusTransform(Vector3.zero, Quaternion.identity, CardBehavior.CardSize * 1.5f);
	}
	
	public override OrtusTransform OrtusTransformForCard(ICard card)
	{
		int cardIndex = this.AllCards.IndexOf(card);
		Vector3 pos = new Vector3(0.0f, cardIndex * CardBehavior.CardSize.y, 0.0f);
		// Face-down cards are rotated 180 degrees about the z axis.
		Quaternion rotation = this.IsFaceUp ? Quaternion.identity : Quaternion.Euler(new Vector3(0,0,180));

		return new OrtusTransform(pos, rotation, Vector3.one);
	}
	
	public override GameConstants.DrawOrder CardDepthForCard(ICard card)
	{
		int cardIndex = this.AllCards.IndexOf(card);

		if (this.IsFaceUp)
		{
			// Face up, later cards draw higher: with 3 cards, index 0 gets SortOrderBase-3 and
			// index 2 gets SortOrderBase-1. Face down the order reverses, with index 0 getting
			// SortOrderBase.
			return (GameConstants.DrawOrder)(SortOrderBase - (AllCards.Count - cardIndex));
		}
		else
		{
			return (GameConstants.DrawOrder)(SortOrderBase - cardIndex);
		}
	}

	/// <summary>
	/// Displays a hint that shows that the user is able to drop the card here (not necessarily meaning that they can).
	/// </summary>
	/// <param name="card">Card.</param>
	/// <param name="duration">Duration.</param>
	public void HighlightArea(ICard card, float duration)
	{
		if (AllCards.Count == 0)
		{
			this.ShowPlayableAreaForCard(card, duration);
		}
		else
		{
			foreach (var modelCard in AllCards)
			{
				var behavior = (ICardBehavior)(ModelBehaviorMapper.Instance.GetBehaviorForModel(modelCard));

				if (behavior != null)
				{
					behavior.SetOutlinedRed(true, duration);
				}
			}
		}
	}

	public void UnhighlightArea(ICard card, float duration)
	{
		// Which undo path runs depends on whether the playable area is showing, mirroring the
		// empty versus non-empty choice made when highlighting.
		if (this.IsShowingPlayableArea)
		{
			this.HidePlayableAreaForCard(card, duration);
		}
		else
		{
			foreach (var modelCard in AllCards)
			{
				var behavior = (ICardBehavior)(ModelBehaviorMapper.Instance.GetBehaviorForModel(modelCard));

				if (behavior != null)
				{
					behavior.SetOutlinedRed(false, duration);
				}
			}
		}
	}
}
