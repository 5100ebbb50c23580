using System;
using UnityEngine;

/// <summary>
/// Class to help figure out how to overlap cards on a table
/// </summary>
public class OverlappingPlacementHelper
{
	/// <summary>
	/// maxWidth caps the row; maxCardBuffer is the preferred gap between cards.
	/// </summary>
	public OverlappingPlacementHelper(float maxWidth, float maxCardBuffer, bool rowWrapping)
	{
		MaxWidth = maxWidth;
		MaxCardBuffer = maxCardBuffer;
		Normalized = rowWrapping;
	}
	
	public float MaxWidth { get; set; }
	
	/// <summary>
	/// Maximum amount of space to allocate for the card. Can be overwritten if MaxWidth is required.
	/// </summary>
	public float MaxCardBuffer { get; set; }

	/// <summary>
	/// These numbers are spoofed. When false, numbers will be the card dimensions. 
	/// When true, will use 1 unit as a card
	/// </summary>
	public bool Normalized { get; set; }

	public float TotalWidth(int numberOfCards) 
	{
    	if (numberOfCards <= 0) {
      		return 0;
		}

		float cardWidth = Normalized ? numberOfCards : numberOfCards * CardBehavior.CardSize.x;
		float totalWidth = cardWidth + (numberOfCards - 1) * MaxCardBuffer; 
    	// Example, normalized: 4 cards with buffer 0.5 need 5.5; with MaxWidth 3 the row is capped
    	// at 3.
    	return Math.Min(totalWidth, MaxWidth);
	}

	public float SpacingForCards(int numberOfCards)
	{
		if (numberOfCards <= 1) {
			return 0;
		}
		
		float totalWidth = TotalWidth(numberOfCards);
		float cardWidth = Normalized ? numberOfCards : numberOfCards * CardBehavior.CardSize.x;

		// A negative result means overlap: 4 cards in width 3 give (3 − 4) / 3 ≈ −0.33.
		return (totalWidth - cardWidth) / (numberOfCards - 1);
	}

	public float XOffsetForCard(int numberOfCards, int index) 
	{
		float totalWidth = TotalWidth(numberOfCards);
    	float spacing = SpacingForCards(numberOfCards);

    	float cardWidth = Normalized ? 1 : CardBehavior.CardSize.x;

    	// Centers the row on zero; index 0 sits half a card in from the left edge.
    	float offset = -(totalWidth * 0.5f);
    	return offset + index * (cardWidth + spacing) + cardWidth * 0.5f;
	}

	public bool IsOverlapping(int numberOfCards) {
    	float spacing = SpacingForCards(numberOfCards);
    	// Overlap happens only when the width cap is tighter than the cards themselves.
    	return spacing < 0;
	}
}
