/*
 * Lays out army-leader cards in one horizontal row centred on the container, with any anchor-type
 * card moved to the leftmost slot. OrderedCards supplies that order to both the position method
 * and the draw-order method, so the anchor also gets the highest draw order in the row.
 */
using UnityEngine;
using System;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class ArmyLeaderBehavior : PlayerCardCollectionBehavior
{
	public ArmyLeaderBehavior()
	{

	}

	/// <summary>
	/// Width grows by one card width per card; height and depth stay at one card.
	/// </summary>
	public override Vector3 RequiredSizeOfContainer()
	{
		return new Vector3(AllCards.Count * CardBehavior.CardSize.x, CardBehavior.CardSize.y, CardBehavior.CardSize.z);
	}

	public override OrtusTransform PlayableAreaTransformForCard(ICard card)
	{
		Vector3 playableAreaSize = RequiredSizeOfContainer();

		Vector3 pos;

		if (AllCards.Count == 0)
		{
			pos = Vector3.zero;
		}
		else
		{
			// Anchor cards are hinted at the leftmost slot; any other card is hinted centred one
			// card beyond the row's right edge, where it would be appended.
			if (card.Type.IsArmyLeaderAnchorType())
			{
				pos = new Vector3(-(playableAreaSize.x * 0.5f) + (CardBehavior.CardSize.x * 0.5f),
				                  0.0f,
				                  0.0f);
			}
			else
			{
				pos = new Vector3((playableAreaSize.x * 0.5f) + (CardBehavior.CardSize.x * 0.5f),
				                  0.0f,
				                  0.0f);
			}
		}

		return new OrtusTransform(pos, Quaternion.identity, CardBehavior.CardSize);
	}

	public override OrtusTransform OrtusTransformForCard(ICard card)
	{
		var allCards = OrderedCards();

		float totalWidth = allCards.Count * CardBehavior.CardSize.x;

		// Centre of the first slot. With 3 cards of width w, totalWidth is 3w and the offset is
		// -1.5w + 0.5w = -w, so indices 0, 1 and 2 land at -w, 0 and w.
		float offsetX = -(totalWidth * 0.5f) + (CardBehavior.CardSize.x * 0.5f);

		int cardIndex = allCards.IndexOf(card);
		if (cardIndex == -1)
		{
			LogHelper.LogError("couldn't find supplied card in mercenary or king behavior");
		}

		offsetX += (CardBehavior.CardSize.x * cardIndex);
		
		var transform = new OrtusTransform(new Vector3(offsetX, 0, 0), Quaternion.identity, Vector3.one);
		
		return transform;
	}

	public override GameConstants.DrawOrder CardDepthForCard(ICard card)
	{
		int cardIndex = OrderedCards().IndexOf(card);
		// Index 0 (the anchor, when present) gets KingMercRow, and each later card is one step
		// lower.
		return (GameConstants.DrawOrder)((int)GameConstants.DrawOrder.KingMercRow - cardIndex);
	}

	private System.Collections.Generic.List<ICard> OrderedCards()
	{
		var orderedCards = new System.Collections.Generic.List<ICard>(AllCards);
		// Working on a copy of AllCards leaves the holder's stored order untouched; only the first
		// anchor card found is moved to the front.
		var anchorCard = SafeLinq.FirstOrDefault(orderedCards, x => x.Type.IsArmyLeaderAnchorType());

		if (anchorCard != null)
		{
			orderedCards.Remove(anchorCard);
			orderedCards.Insert(0, anchorCard);
		}

		return orderedCards;
	}
}
