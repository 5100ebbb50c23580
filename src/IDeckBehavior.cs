/*
 * Card holder bound to an IDeck, rebuilt by SetupNewDeck and queried before dealing.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;

public interface IDeckBehavior : ICardHolderBehavior
{
    IDeck DeckModel { get; }
    void SetupNewDeck(IDeck deck, float duration);
    List<CardBehavior> WillDealCards(List<ICard> cards);
}
