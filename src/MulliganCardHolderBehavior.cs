/*
 * Lays out the mulligan hand along an arc in front of the camera. A placement helper gives each
 * card a horizontal offset, which is mapped onto a circle of radius 25 whose top passes through a
 * fixed point. The arc is recomputed for the whole hand on every query, and each later card gets
 * one lower draw order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MulliganCardHolderBehavior : CardHolderBehavior
{
	private OverlappingPlacementHelper cardPlacementHelper;
	
	public void Start()
	{
		cardPlacementHelper = new OverlappingPlacementHelper(6f * CardBehavior.CardSize.x, 0.1f * CardBehavior.CardSize.x, false);
	}
	
	private List<OrtusTransform> ShowCardTransformPairs(int numberOfCards)
	{
		List<OrtusTransform> transforms = new List<OrtusTransform>();
		
		if (numberOfCards > 0)
		{
			Quaternion baseRotation = Quaternion.Euler(270f, 0, 0);
			
			Vector3 topLeftPoint = new Vector3(0f, -0.8f, 5.9f);
			
			float radius = 25f;
			Vector3 arcCenter = topLeftPoint + Vector3.down * radius;
			
			for (int i = 0; i < numberOfCards; i++)
			{
				// The offset is treated as arc length, so angle = offset / radius. Example: an
				// offset of 2.5 gives 0.1 rad, placing the card at x ≈ 2.50, y ≈ -0.93.
				float angle = cardPlacementHelper.XOffsetForCard(numberOfCards, i) / radius;
				
				Vector3 position = new Vector3(radius * Mathf.Sin(angle) + arcCenter.x, radius * Mathf.Cos(angle) + arcCenter.y, arcCenter.z);
				Quaternion rotation = baseRotation * Quaternion.Euler(0f, angle * 180f / Mathf.PI, 0f);
				transforms.Add(new OrtusTransform(position, rotation));
			}
		}
		
		return transforms;
	}
	
	public override OrtusTransform OrtusTransformForCard(CymeMex.Models.v1.ICard card)
	{
		// A card not in AllCards gives -1 here, and indexing the list then throws.
		int idx = AllCards.IndexOf(card);
		List<OrtusTransform> transforms = ShowCardTransformPairs(AllCards.Count);
		return transforms[idx];
	}
	
	public override GameConstants.DrawOrder CardDepthForCard(CymeMex.Models.v1.ICard card)
	{
		int idx = AllCards.IndexOf(card);
		return (GameConstants.DrawOrder)((int)GameConstants.DrawOrder.ShownToCamera - idx);
	}
	
	public void RemoveAllCards(float duration)
	{
		// Passes a copy, so the list handed over is not AllCards itself.
		RemoveCards(new List<CymeMex.Models.v1.ICard>(AllCards), duration);
	}
}
