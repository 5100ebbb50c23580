/*
 * Base contract for anything holding cards: read-only views of cards and their behaviors, animated
 * add and remove, raising cards to the top, and per-card transform and draw depth lookups.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using System.Collections.ObjectModel;

public interface ICardHolderBehavior
{
    ReadOnlyCollection<ICard> AllCards { get; }
    ReadOnlyCollection<CardBehavior> AllCardBehaviors { get; }
    void AddCard(ICard card, float duration, bool shouldUpdateFaces = true);
    void AddCards(List<ICard> cards, float duration, bool shouldUpdateFaces = true);
    void RemoveCard(ICard card, float duration);
    void RemoveCards(List<ICard> cards, float duration);
    void BringCardsToTop(List<ICard> cards);
    OrtusTransform OrtusTransformForCard(ICard card);
    GameConstants.DrawOrder CardDepthForCard(ICard card);
}
