/*
 * Lays out a row of tower cards along an arc as an IHandLayoutDelegate. A single
 * OverlappingPlacementHelper sized to eight card widths gives each card's offset, and
 * ArcPlacementHelper turns that offset into a position and rotation relative to the parent
 * transform. Face-down layout reuses the face-up arc and flips each card 180° about z. Draw order
 * is the caller's base minus the card index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CymeMex.Models.v1;

public class PlayerTowersLayoutDelegate : IHandLayoutDelegate
{
    OverlappingPlacementHelper placementHelper;

    /// <summary>
    /// Built once per delegate, so every call shares the eight-card-width spread.
    /// </summary>
    public PlayerTowersLayoutDelegate()
    {
        placementHelper = new OverlappingPlacementHelper(8f * CardBehavior.CardSize.x, 0.2f, false);
    }


    public List<OrtusTransform> OrtusTransformForCards(Transform parentTransform, List<ICard> cards, bool isFaceUp)
    {
        if (isFaceUp)
        {
            return this.CardFaceUpPositionsAndRotations(parentTransform, cards);
        }
        return this.CardFaceDownPositionsAndRotations(parentTransform, cards);
    }

    private List<OrtusTransform> CardFaceUpPositionsAndRotations(Transform parentTransform, List<ICard> cards)
    {
        List<OrtusTransform> positions = new List<OrtusTransform>();
        for (int idx = 0; idx < cards.Count; idx++)
        {
            float xOffset = placementHelper.XOffsetForCard(cards.Count, idx);

            // The x offset is passed as an arc length, so cards follow the curve around the parent
            // transform rather than a straight line.
            OrtusTransform transform = ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(parentTransform, xOffset);
            positions.Add(transform);
        }
        return positions;
    }

    /// <summary>
    /// Rotation is assigned through the foreach variable, which compiles only when OrtusTransform
    /// is a reference type. The list elements themselves are flipped and returned.
    /// </summary>
    private List<OrtusTransform> CardFaceDownPositionsAndRotations(Transform parentTransform, List<ICard> cards)
    {
        List<OrtusTransform> transforms = this.CardFaceUpPositionsAndRotations(parentTransform, cards);

        foreach (OrtusTransform transform in transforms)
        {
            transform.Rotation = transform.Rotation * Quaternion.Euler(0f, 0, 180f);
        }

        return transforms;
    }

    /// <summary>
    /// isFaceUp is not used; the first card gets sortOrderBase, and each later card one less.
    /// </summary>
    public List<GameConstants.DrawOrder> CardDepthForCards(List<ICard> cards, int sortOrderBase, bool isFaceUp)
    {
        List<GameConstants.DrawOrder> depths = new List<GameConstants.DrawOrder>();
        for (int idx = 0; idx < cards.Count; idx++)
        {
            depths.Add((GameConstants.DrawOrder)(sortOrderBase - idx));
        }
        return depths;
    }

}
