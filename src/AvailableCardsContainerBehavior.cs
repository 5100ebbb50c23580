/*
 * Builds and manages the pool of cards a player can pick from while building a deck. It keeps one
 * stack per card type in a dictionary keyed by type. Awake fills every type in CardOrder with six
 * cards from a single blue deck, then turns each card face up through its mapped behavior. A new
 * stack is placed on a grid from its type's index in that order, with five rows per column. Cards
 * come back through CanAddCard and AddCard, capped at six per stack. They leave through
 * CanRemoveCard and RemoveCard, which allow only the top, last-listed card to go.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class AvailableCardsContainerBehavior : MovableBehavior
{
    /// <summary>
    /// Upper bound on cards per stack. It is used both to fill stacks at start-up and to refuse
    /// adds in CanAddCard.
    /// </summary>
    private static int MaxCardsPerStack = 6;

    private Dictionary<CardType, DeckBuilderStackBehavior> allStacks;

    public List<DeckBuilderStackBehavior> AllStacks
    {
        get
        {
            // Builds a new list on each call, in the dictionary's enumeration order, so changing
            // the list does not change the stacks.
            return allStacks.Values.ToList();
        }
    }

    public AvailableCardsContainerBehavior()
        : base()
    {
    }

    public void Awake()
    {
        // Stacks must exist before faces are set, since UpdateCardFaces walks the stacks' cards.
        this.SetUpStacks();
        this.UpdateCardFaces();
    }

    public void SetUpStacks()
    {
        var allColorDeck = new Deck();
        allColorDeck.DeckColor = PlayerColor.Blue;

        this.allStacks = new Dictionary<CardType, DeckBuilderStackBehavior>();

        foreach (var cardType in CardOrder.CardTypeOrderList)
        {
            for (var i = 0; i < MaxCardsPerStack; i++)
            {
                // For each type, the first AddCard creates the stack, which makes one card of its
                // own, and the other five add cards, so each stack starts with six cards.
                this.AddCard(new Card(cardType, allColorDeck), 0f);
            }
        }
    }

    private void UpdateCardFaces()
    {
        var cardsWithStacks = allStacks.Values;

        foreach (var stack in cardsWithStacks)
        {
            foreach (var card in stack.allCards)
            {
                // Each card must map to a CardBehavior, because the result of the as cast is used
                // without a null check.
                var cb = ModelBehaviorMapper.Instance
                    .GetBehaviorForModel(card) as CardBehavior;

                cb.SetFaceUpEnabled();
            }
        }
    }

    /// <summary>
    /// True when the type has no stack yet, since AddCard would then create one, or when its stack
    /// holds fewer than six cards; a stack of six returns false.
    /// </summary>
    public bool CanAddCard(ICard card)
    {
        DeckBuilderStackBehavior stack;
        this.allStacks.TryGetValue(card.Type, out stack);

        if (stack != null && stack.allCards.Count >= AvailableCardsContainerBehavior.MaxCardsPerStack)
        {
            return false;
        }

        return true;
    }

    public void AddCard(ICard card, float duration = 0f, Action callback = null)
    {
        DeckBuilderStackBehavior stack;
        this.allStacks.TryGetValue(card.Type, out stack);

        // A missing stack is created with one new card of its type; the card passed in is not
        // added to it, and the callback is never called.
        if (stack == null)
        {
            stack = new GameObject {
                transform = { parent = this.transform }
            }.AddComponent<DeckBuilderStackBehavior>();

            // Example: Champion is index 7, so row = 4 - 7 % 5 = 2, posx = 1 *
            // (DECKBUILDER_CARD_SIZE.x + 1) and posz = -2 * (DECKBUILDER_CARD_SIZE.z + 1). Each
            // group of five types fills one column, and the first type of a group lands on row 4,
            // farthest along negative z.
            var cardTypeIndex = CardOrder.CardTypeOrderList.IndexOf(card.Type);
            var row = 4 - (cardTypeIndex % 5);
            var posx = (cardTypeIndex / 5) * (UIConstants.DECKBUILDER_CARD_SIZE.x + 1);
            var posy = 0;
            var posz = -row * (UIConstants.DECKBUILDER_CARD_SIZE.z + 1);

            stack.SetLocalPositionAndRotation(
                new Vector3(posx, posy, posz),
                Quaternion.Euler(0f, 0f, 0f), 0f
                );

            stack.SetUpWithCardType(card.Type, 1);

            // Gives a readable GameObject name, for example "Stack # 7 (Champion)".
            stack.name = "Stack # " + cardTypeIndex + " (" + card.Type + ")";

            // Once stored, later calls for this type take the existing-stack branch.
            this.allStacks[card.Type] = stack;
        }
        else
        {
            stack.AddCard(card, duration, callback);
        }
    }

    /// <summary>
    /// Throws unless the card is the top of its type's stack, so callers should check CanRemoveCard
    /// first.
    /// </summary>
    public void RemoveCard(ICard card)
    {
        if (!this.CanRemoveCard(card))
        {
            throw new Exception("trying to remove card that isn't here!");
        }

        var stack = this.allStacks[card.Type];
        stack.RemoveCard(card);
    }

    public bool CanRemoveCard(ICard card)
    {
        // Indexes the dictionary directly, so a type with no stack throws KeyNotFoundException
        // instead of returning false.
        var stack = this.allStacks[card.Type];

        var dstack = stack.allCards;

        if (!dstack.Contains(card))
        {
            return false;
        }

        // A card that is in the stack but not last returns false, which limits removal to the top
        // card.
        if (!dstack[dstack.Count - 1].Equals(card))
        {
            return false;
        }

        return true;
    }

    public ICard TopCardOfType(CardType type)
    {
        var stack = this.allStacks[type];
        if (stack.allCards.Count == 0)
        {
            throw new Exception(
                "no more cards of type " + type + " left in available cards pile!"
            );
        }

        // The last list element is the top card, the same one CanRemoveCard accepts.
        return stack.allCards[stack.allCards.Count - 1];
    }
}
