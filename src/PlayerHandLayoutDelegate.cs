/*
 * Layout rules for a player's hand as an IHandLayoutDelegate. Face up, cards spread over five card
 * widths and are turned about y in proportion to their x offset. Face down, they spread over three
 * card widths with no rotation. Draw order comes from a fixed DisplayedHand base when face up and
 * from the caller's base when face down, dropping by one per card in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CymeMex.Models.v1;

public class PlayerHandLayoutDelegate : IHandLayoutDelegate
{
    /// <summary>
    /// Spread width in card widths for the face-up and face-down layouts.
    /// </summary>
    public static readonly float kFaceUpMaxCards = 5f;
    public static readonly float kFaceDownMaxCards = 3f;

    public List<OrtusTransform> OrtusTransformForCards(Transform parentTransform, List<ICard> cards, bool isFaceUp)
    {
        if (isFaceUp)
        {
            return this.CardPositionsAndRotations(cards, kFaceUpMaxCards, false);
        }
        return this.CardPositionsAndRotations(cards, kFaceDownMaxCards, true);
    }

    /// <summary>
    /// OverlappingPlacementHelper gives each card's x offset for the given count and index. When
    /// not lined up straight, the y angle in degrees is five times that offset, so cards further
    /// out turn more.
    /// </summary>
    private List<OrtusTransform> CardPositionsAndRotations(List<ICard> cards, float maxCardsWide, bool lineUpStraight)
    {
        List<OrtusTransform> positions = new List<OrtusTransform>();
        var placementHelper = new OverlappingPlacementHelper(maxCardsWide * CardBehavior.CardSize.x, 0f, false);
        for (int idx = 0; idx < cards.Count; idx++)
        {
            float xOffset = placementHelper.XOffsetForCard(cards.Count, idx);

            Quaternion rotation = lineUpStraight ? Quaternion.identity : Quaternion.Euler(0f, xOffset * 5f, 0f);
            Vector3 position = new Vector3(xOffset, 0f, 0f);
            OrtusTransform transform = new OrtusTransform(position, rotation);
            positions.Add(transform);
        }
        return positions;
    }
    /// <summary>
    /// Index 0 gets the base value and each later card one less, so with base B the first three
    /// cards get B, B-1, B-2. Face down, army and non-army cards both get sortOrderBase minus the
    /// index.
    /// </summary>
    public List<GameConstants.DrawOrder> CardDepthForCards(List<ICard> cards, int sortOrderBase, bool isFaceUp)
    {
        List<GameConstants.DrawOrder> depths = new List<GameConstants.DrawOrder>();
        for (int idx = 0; idx < cards.Count; idx++)
        {
            ICard card = cards[idx];
            if (isFaceUp)
            {
                depths.Add((GameConstants.DrawOrder)((int)GameConstants.DrawOrder.DisplayedHand - idx)); //Always on top
            }
            else
            {
                if (CardTypeExtensions.IsArmyCardType(card.Type) == true)
                {
                    depths.Add((GameConstants.DrawOrder)(sortOrderBase - idx));    // Float at base depth for army cards
                }
                else
                {
                    depths.Add((GameConstants.DrawOrder)(sortOrderBase - (idx)));
                }
            }
        }
        return depths;
    }

}
