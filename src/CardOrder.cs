/*
 * Fixes the order of the 15 card types, filled once by the static constructor in three groups of
 * five. A type's index here decides the order in which AvailableCardsContainerBehavior fills
 * stacks and its stack's row and column.
 */
using System.Collections.Generic;

using CymeMex.Models.v1;

public static class CardOrder
{
    public static List<CardType> CardTypeOrderList;

    static CardOrder()
    {
        var order = new List<CardType>();

        order.Add(CardType.Castle);
        order.Add(CardType.Land);
        order.Add(CardType.Marketplace);
        order.Add(CardType.Church);
        order.Add(CardType.Cathedral);

        order.Add(CardType.Prince);
        order.Add(CardType.Vassal);
        order.Add(CardType.Champion);
        order.Add(CardType.Monk);
        order.Add(CardType.Mercenary);

        order.Add(CardType.Treachery);
        order.Add(CardType.Intrigue);
        order.Add(CardType.Counter);
        order.Add(CardType.Banquet);
        order.Add(CardType.Banner);

        CardTypeOrderList = order;
    }
}
