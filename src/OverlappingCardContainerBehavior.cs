/*
 * Lays out cards in one overlapping row whose horizontal offsets come from a placement helper
 * capped at a maximum width, by default three card widths. Cards flip about x when face down. Draw
 * order counts down from -600 in either direction, depending on ShouldDrawRecentToLast.
 */
using UnityEngine;
using System;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class OverlappingCardContainerBehavior : PlayerCardCollectionBehavior
{
    protected OverlappingPlacementHelper placementHelper;
    /// <summary>
    /// Measured in card widths; SetMaxCardWidth keeps this value and the helper's MaxWidth, which
    /// is in world units, in step.
    /// </summary>
    private float kMaxCardWidth = 3.0f;

    public bool ShouldDrawRecentToLast = false;

    public OverlappingCardContainerBehavior()
    {
        // Field initializers run before this body, so the helper starts with a maximum of three
        // card widths.
        placementHelper = new OverlappingPlacementHelper(kMaxCardWidth * CardBehavior.CardSize.x, 0.3f, false);
    }

	public override Vector3 RequiredSizeOfContainer()
	{
        float totalWidth = placementHelper.TotalWidth(AllCards.Count);
		return new Vector3(totalWidth, CardBehavior.CardSize.y, CardBehavior.CardSize.z);
	}

	public override OrtusTransform PlayableAreaTransformForCard(ICard card)
	{
        float width = placementHelper.TotalWidth(AllCards.Count);
		// The drop hint is centred one card beyond the row's right edge.
		Vector3 pos = new Vector3(width*0.5f + (CardBehavior.CardSize.x * 0.5f), 0.0f, 0.0f);
		return new OrtusTransform(pos, Quaternion.identity, CardBehavior.CardSize);
	}

   	public override OrtusTransform OrtusTransformForCard(ICard card)
	{
        Quaternion rot = IsFaceUp ? Quaternion.identity : Quaternion.Euler(new Vector3(180.0f, 0.0f, 0.0f));

        int index = AllCards.IndexOf(card);

        Vector3 pos = new Vector3(placementHelper.XOffsetForCard(AllCards.Count, index), 0.0f, 0.0f);
		
		OrtusTransform transform = new OrtusTransform(pos, rot, Vector3.one);

		return transform;
	}

	public override GameConstants.DrawOrder CardDepthForCard(ICard card)
	{
		int cardIndex = this.AllCards.IndexOf(card);

        if (ShouldDrawRecentToLast)
        {
            // When true, later cards draw higher: with 3 cards, index 2 gets -601 and index 0 gets
            // -603. Otherwise index 0 gets -600 and later cards go lower.
            return (GameConstants.DrawOrder)(-600 - (AllCards.Count - cardIndex));
        }
        else
        {
            return (GameConstants.DrawOrder)(-600 - cardIndex);
        }
    }

    public void SetMaxCardWidth(float maxCardWidth)
    {
        this.kMaxCardWidth = maxCardWidth;
        placementHelper.MaxWidth = maxCardWidth * CardBehavior.CardSize.x;
    }
}
