/*
 * Places the held cards in one row across the center, spread by their order in AllCards over at
 * most five card widths, all at the same draw order.
 */
using System;
using System.Linq;
using CymeMex.Models.v1;
using UnityEngine;

public class PropertyHolderCenterAreaBehavior : CenterAreaBehavior
{
	private static readonly float kMaxSpoilsWidth = 5; // distance between 5 cards

	private OverlappingPlacementHelper spoilsPlacementHelper;
	
	public PropertyHolderCenterAreaBehavior()
	{
	}
	
	public void Awake()
	{
		spoilsPlacementHelper = new OverlappingPlacementHelper(kMaxSpoilsWidth * CardBehavior.CardSize.x, .2f, rowWrapping: false);
	}
	
	public override OrtusTransform OrtusTransformForCard(ICard card)
	{
		// IndexOf returns -1 for a card this area does not hold, and that value goes to the helper
		// unchanged.
		var index = AllCards.IndexOf(card);
		
		var xOffset = spoilsPlacementHelper.XOffsetForCard(AllCards.Count, index);
		
		Vector3 position = new Vector3(xOffset, 0, 0);
		Quaternion rotation = Quaternion.identity;

		return new OrtusTransform(position, rotation, Vector3.one);
	}
	
	public override GameConstants.DrawOrder CardDepthForCard(ICard card)
	{
		return GameConstants.DrawOrder.CenterArea;
	}
}
