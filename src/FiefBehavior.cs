/*
 * Lays out a fief: the anchor card in the leftmost slot, property cards in a row to its right, and
 * the lord in the anchor's column shifted forward along z, with the whole row centred on the
 * container. The fief model behind GroupID decides which card is the anchor or the lord, while
 * card types decide which cards count as properties. Draw order falls from FiefRow across the
 * anchor, then the properties, then the lord. The highlight helpers outline the whole fief or one
 * card category, and one variant gives the property row left, middle and right materials so it
 * highlights as a single strip.
 */
using UnityEngine;
using System;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class FiefBehavior : PlayerCardCollectionBehavior, IFiefBehavior
{
	public FiefBehavior()
	{

	}

	public override Vector3 RequiredSizeOfContainer()
	{
		// The width counts the properties plus one slot if any anchor is present.
		int propertyCount = this.AllCardBehaviorsWithFilter(behavior => behavior.CardModel.Type.IsPropertyType()).Count;
		bool hasAnchor = this.AllCardBehaviorsWithFilter(behavior => behavior.CardModel.Type.IsFiefAnchorCardType()).Count > 0;

		if (hasAnchor)
		{
			++propertyCount;
		}

		bool hasLord = this.AllCardBehaviorsWithFilter(behavior => behavior.CardModel.Type.IsLordCardType()).Count > 0;
		// A lord needs a second row, so the depth doubles.
		int rowCount = hasLord ? 2 : 1;

		return new Vector3(CardBehavior.CardSize.x * propertyCount, 
		                   CardBehavior.CardSize.y, 
		                   CardBehavior.CardSize.z * rowCount);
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
			if (card.Type.IsFiefAnchorCardType())
			{
				// Anchor and lord are hinted at the leftmost slot, with the lord pushed forward by
				// 0.35 card depths; anything else is hinted centred one card beyond the right
				// edge.
				pos = new Vector3(-(playableAreaSize.x * 0.5f) + (CardBehavior.CardSize.x * 0.5f),
				                  0.0f,
				                  0.0f);
			}
			else if (card.Type.IsLordCardType())
			{
				pos = new Vector3(-(playableAreaSize.x * 0.5f) + (CardBehavior.CardSize.x * 0.5f),
				                  0.0f,
				                  CardBehavior.CardSize.z * 0.35f);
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
		var allProperties = AllCardsWithFilter(x => x.Type.IsPropertyType());
		
		int numberOfCardsToBeEven = allProperties.Count + 1; // add 1 for the anchor
		// Offsets are in card widths and always reserve a slot for the anchor. With 2 properties
		// there are 3 slots and offsetX = -1, so the anchor and lord sit at -w and the properties
		// start at 0.
		float offsetX = -(((numberOfCardsToBeEven)-1) / 2.0f);
		// GroupID is cast to the fief model, so a GroupID that is not an IFief throws here.
		IFief fief = (IFief)(this.GroupID);

		if (fief.Anchor != null && fief.Anchor.Equals(card))
		{
			Vector3 pos = new Vector3(CardBehavior.CardSize.x * offsetX, 0, 0);
			return new OrtusTransform(pos, Quaternion.identity, Vector3.one);
		}
		else if (fief.Lord != null && fief.Lord.Equals(card))
		{
			// The lord shares the anchor's x, is lowered by 0.02 and is pushed forward 0.35 card
			// depths.
			Vector3 pos = new Vector3(CardBehavior.CardSize.x * offsetX, -0.02f, CardBehavior.CardSize.z * 0.35f);
			return new OrtusTransform(pos, Quaternion.identity, Vector3.one);
		}
		else
		{
			// Skips the anchor slot; property i then lands at (offsetX + i) card widths, which
			// gives 0 and w for two properties.
			offsetX += 1;

			if (allProperties.Contains(card))
			{
				int propertyIndex = allProperties.IndexOf(card);

				Vector3 pos = new Vector3(CardBehavior.CardSize.x * (offsetX + propertyIndex), 0, 0);
				return new OrtusTransform(pos, Quaternion.identity, Vector3.one);
			}
			else
			{
				LogHelper.LogWarning("should only get here if fief has been destroyed");
				// Cards that match no role are placed at the origin.
				return new OrtusTransform(Vector3.zero, Quaternion.identity, Vector3.one);
			}
		}
	}

	public override GameConstants.DrawOrder CardDepthForCard(ICard card)
	{
		GameConstants.DrawOrder drawOrder = GameConstants.DrawOrder.FiefRow;
		var allProperties = AllCardsWithFilter(x => x.Type.IsPropertyType());
		IFief fief = (IFief)(this.GroupID);

		// With 2 properties the anchor gets FiefRow, the properties get FiefRow-1 and FiefRow-2,
		// and the lord gets FiefRow-3, so the lord always draws below every property.
		if (fief.Anchor != null && fief.Anchor.Equals(card))
		{
			return drawOrder;
		}
		else if (allProperties.Contains(card))
		{
			int propertyIndex = allProperties.IndexOf(card);
			return (GameConstants.DrawOrder)((int)drawOrder - (propertyIndex+1));
		}
		else if (fief.Lord != null && fief.Lord.Equals(card))
		{
			return (GameConstants.DrawOrder)((int)drawOrder - (allProperties.Count+1));
		}
		else
		{
			// Cards that match no role fall back to the Default draw order.
			LogHelper.LogError("didn't expect to get here in FiefBehavior either");
			return GameConstants.DrawOrder.Default;
		}
	}

	public void HighlightFief(float duration)
	{
		foreach (var child in this.AllCardBehaviors)
		{
			child.SetOutlinedRed(true, duration);
		}
	}

	public void UnhighlightFief(float duration)
	{
		foreach(var child in this.AllCardBehaviors)
		{
			child.SetOutlinedRed(false, duration);
		}
	}

	public void HighlightAnchorCard(float duration)
	{
		foreach(var card in this.AllCardBehaviorsWithFilter(b => b.CardModel.Type.IsFiefAnchorCardType()))
		{
			card.SetOutlinedRed(true, duration);
		}
	}

	public void UnhighlightAnchorCard(float duration)
	{
		foreach(var card in this.AllCardBehaviorsWithFilter(b => b.CardModel.Type.IsFiefAnchorCardType()))
		{
			card.SetOutlinedRed(false, duration);
		}
	}

	public void HighlightLordCard(float duration)
	{
		foreach(var card in this.AllCardBehaviorsWithFilter(b => b.CardModel.Type.IsLordCardType()))
		{
			card.SetOutlinedRed(true, duration);
		}
	}

	public void UnhighlightLordCard(float duration)
	{
		foreach(var card in this.AllCardBehaviorsWithFilter(b => b.CardModel.Type.IsLordCardType()))
		{
			card.SetOutlinedRed(false, duration);
		}
	}

	public void HighlightPropertyCards(float duration)
	{
		foreach(var card in this.AllCardBehaviorsWithFilter(b => b.CardModel.Type.IsPropertyType()))
		{
			card.SetOutlinedRed(true, duration);
		}
	}

	public void HighlightPropertyCardsAsWhole(float duration)
	{
		var cards = this.AllCardBehaviorsWithFilter(b => b.CardModel.Type.IsPropertyType());
		for (int i = 0; i < cards.Count; i++)
		{
			CardMaterialType material;
			// Material depends on position: a single card is Full; otherwise the first is Left,
			// the last is Right, and all cards between are Middle, so four cards give Left,
			// Middle, Middle, Right.
			if (cards.Count == 1)
			{
				material = CardMaterialType.Full;
			}
			else if (i == 0 && cards.Count > 1)
			{
				material = CardMaterialType.Left;
			}
			else if (i == cards.Count - 1 && cards.Count > 1)
			{
				material = CardMaterialType.Right;
			}
			else
			{
				material = CardMaterialType.Middle;
			}


			// Applies red selection visuals with no indicator.
			cards[i].SetSelectionVisuals(true, duration, Color.red, material, CardIndicatorType.None);
		}
	}

	public void UnhighlightPropertyCards(float duration)
	{
		foreach(var card in this.AllCardBehaviorsWithFilter(b => b.CardModel.Type.IsPropertyType()))
		{
			card.SetOutlinedRed(false, duration);
		}
	}
}
