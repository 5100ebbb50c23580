/*
 * A card collection for one fief with highlight and unhighlight calls for the whole fief, its
 * anchor card, lord card and property cards; property cards have two highlight modes but one
 * unhighlight.
 */
using CymeMex.Models.v1;
using UnityEngine;

public interface IFiefBehavior : ICardCollectionBehavior, ICardHolderBehavior
{
    void HighlightFief(float duration);
    void UnhighlightFief(float duration);

    void HighlightAnchorCard(float duration);
    void UnhighlightAnchorCard(float duration);

    void HighlightLordCard(float duration);
    void UnhighlightLordCard(float duration);

    void HighlightPropertyCards(float duration);
    void HighlightPropertyCardsAsWhole(float duration);
    void UnhighlightPropertyCards(float duration);
}
