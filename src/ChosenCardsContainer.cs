/*
 * Keeps the player's chosen cards as an ordered list. Inserting at an index past Count throws.
 * RemoveCard removes only the first equal card and does nothing if none matches.
 */
using System.Collections.Generic;

using CymeMex.Models.v1;

public class ChosenCardsContainer
{
    public IList<ICard> cards;

    public ChosenCardsContainer()
    {
        this.cards = new List<ICard>();
    }

    public void AddCardAtIndex(ICard card, int idx)
    {
        this.cards.Insert(idx, card);
    }

    public void RemoveCard(ICard card)
    {
        this.cards.Remove(card);
    }

    public void RemoveCardAtIndex(int idx)
    {
        this.cards.RemoveAt(idx);
    }
}
