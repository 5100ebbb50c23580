/*
 * Highlights and unhighlights the discard pile area for a given card over a duration.
 */
using CymeMex.Models.v1;
using UnityEngine;

public interface IDiscardPileCollectionBehavior
{
    void HighlightArea(ICard card, float duration);
    void UnhighlightArea(ICard card, float duration);
}
