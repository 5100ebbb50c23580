/*
 * Lays out a player's hand by handing the card list to an IHandLayoutDelegate. It can sort first
 * by card type and pushes selected cards forward. SetupNewCollection stores the sort flag,
 * delegate and base draw order, then adds the cards, applies face mode and enables both faces on
 * every card. The layout and depth queries dereference the delegate, and the selected list is
 * built in Awake. Both must exist before any repositioning. SelectCard and DeselectCard update the
 * highlight and the selection list, then reposition the whole hand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using CymeMex.Models.v1;

public class PlayerHandBehavior : PlayerCardCollectionBehavior
{
    private IHandLayoutDelegate layoutDelegate;
    private List<ICardBehavior> selectedCardBehaviors;
    private bool shouldSortCards;

    /// <summary>
    /// The sort flag, delegate and sort base are set before AddCards because repositioning calls
    /// the layout methods below, which need all three.
    /// </summary>
    public void SetupNewCollection(ReadOnlyCollection<ICard> cards, IHandLayoutDelegate layoutDelegate, bool isFaceUp, float duration, int sortOrder, bool sortCards = false)
    {
        this.shouldSortCards = sortCards;
        this.layoutDelegate = layoutDelegate;
        this.SortOrderBase = sortOrder;
        this.AddCards(new List<ICard>(cards), duration, true);
        this.SetFaceMode(isFaceUp, duration);
        this.SetBothFacesEnabled();
    }
    public void Awake()
    {
        this.selectedCardBehaviors = new List<ICardBehavior>();
    }


    /// <summary>
    /// Setting a delegate repositions at once with zero duration, so a layout change snaps into
    /// place.
    /// </summary>
    public IHandLayoutDelegate LayoutDelegate
    {
        get
        {
            return this.layoutDelegate;
        }
        set
        {
            this.layoutDelegate = value;
            this.RepositionCards(0, true);
        }
    }
    public override Vector3 RequiredSizeOfContainer()
    {
        return CardBehavior.CardSize;
    }
    /// <summary>
    /// Returns zero position, identity rotation and zero scale.
    /// </summary>
    public override OrtusTransform PlayableAreaTransformForCard(ICard card)
    {
        return new OrtusTransform(Vector3.zero, Quaternion.identity, Vector3.zero);
    }

    /// <summary>
    /// Orders by card type and breaks ties by each card's index in AllCards. If AllCards holds
    /// types B, A, B at indices 0, 1, 2, the result is A(1), B(0), B(2), so equal types keep their
    /// order.
    /// </summary>
    private void SortCardList(List<ICard> cards)
    {
        cards.Sort(delegate (ICard card1, ICard card2)
        {
            int result = card1.Type.CompareTo(card2.Type);
            if (result == 0)
            {
                result = this.AllCards.IndexOf(card1).CompareTo(this.AllCards.IndexOf(card2));
            }
            return result;
        });
    }

    /// <summary>
    /// Sorting a copy leaves AllCards unchanged, and the delegate gets the full list so each slot
    /// depends on the hand size. The card's slot is its index in that copy.
    /// </summary>
    public override OrtusTransform OrtusTransformForCard(ICard card)
    {
        List<ICard> cards = new List<ICard>(this.AllCards);
        if (this.shouldSortCards)
        {
            this.SortCardList(cards);
        }
        List<OrtusTransform> transformArray = this.LayoutDelegate.OrtusTransformForCards(this.transform, cards, this.IsFaceUp);
        int idx = cards.IndexOf(card);
        var transform = transformArray[idx];
        // The hand's cards must have CardBehaviors registered in ModelBehaviorMapper, since the
        // cast result is used to test selection.
        CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
        if (selectedCardBehaviors.Contains(cardBehavior))
        {
            // Vector3.back is (0, 0, -1); times CardSize.z and -0.33, it moves the card +0.33 card
            // depths along local z. The copy is rebuilt each call, so the shift does not build up.
            transform.Position += (Vector3.back * CardBehavior.CardSize.z) * -0.33f;
        }
        return transform;
    }
    /// <summary>
    /// Uses the same copied and optionally sorted list as OrtusTransformForCard, so position and
    /// draw order refer to the same slot.
    /// </summary>
    public override GameConstants.DrawOrder CardDepthForCard(ICard card)
    {
        List<ICard> cards = new List<ICard>(this.AllCards);
        if (this.shouldSortCards)
        {
            this.SortCardList(cards);
        }
        List<GameConstants.DrawOrder> depthArray = this.LayoutDelegate.CardDepthForCards(cards, this.SortOrderBase, this.IsFaceUp);
        int idx = cards.IndexOf(card);
        GameConstants.DrawOrder depth = depthArray[idx];
        return depth;
    }

    public void HighlightCollection(float duration)
    {
        foreach (CardBehavior cardBehavior in AllCardBehaviors)
        {
            cardBehavior.SetOutlinedRed(true, duration);
        }
    }

    public void UnhighlightCollection(float duration)
    {
        foreach (CardBehavior cardBehavior in AllCardBehaviors)
        {
            cardBehavior.SetOutlinedRed(false, duration);
        }
    }

    /// <summary>
    /// Without multiple selection the list is emptied first, so only this card stays in it. The
    /// whole hand is repositioned so the forward shift applies.
    /// </summary>
    public void SelectCard(ICardBehavior cardBehavior, float duration, bool allowMultipleSelection)
    {
        if (!allowMultipleSelection)
        {
            this.selectedCardBehaviors.Clear();
        }
        
        cardBehavior.SetHighlighted(true);
        this.selectedCardBehaviors.Add(cardBehavior);
        this.RepositionCards(duration, true);
    }

    public void DeselectCard(ICardBehavior cardBehavior, float duration)
    { 
        cardBehavior.SetHighlighted(false);
        this.selectedCardBehaviors.Remove(cardBehavior);
        this.RepositionCards(duration, true);
    }

    /// <summary>
    /// Only drops the behavior from the list; it neither clears the highlight nor repositions.
    /// </summary>
    public void RemoveFromSelected(ICardBehavior cardBehavior)
    {
        this.selectedCardBehaviors.Remove(cardBehavior);
    }

}
