/*
 * Extends the card holder with a group ID, face up/down state, filtered queries over cards or
 * their behaviors, and a per-card playable area that can be shown and hidden.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;

public interface ICardCollectionBehavior : ICardHolderBehavior
{
    object GroupID { get; set; }
    bool IsFaceUp { get; }
    void SetFaceMode(bool isFaceUp, float duration);
    List<ICard> AllCardsWithFilter(Func<ICard, bool> filter);
    List<ICardBehavior> AllCardBehaviorsWithFilter(Func<ICardBehavior, bool> filter);
    bool IsShowingPlayableArea { get; }
    void ShowPlayableAreaForCard(ICard card, float duration, CardIndicatorType indicatorType = CardIndicatorType.Default);
    void HidePlayableAreaForCard(ICard card, float duration);
}
