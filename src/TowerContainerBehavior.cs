/*
 * Holds a player's towers, sorting them into permanent and temporary towers for layout. Temporary
 * towers are kept in a separate list and always laid out after the permanent ones, with one empty
 * slot between the two groups. Both the position and the draw-order queries build that same
 * ordered list and pass it to the layout delegate. SetupNewCollection must run first, since it
 * creates the temporary list those queries read. ConsolidateTowers clears the list, and its cards
 * then count as permanent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;


public class TowerContainerBehavior : PlayerCardCollectionBehavior
{
    private IHandLayoutDelegate layoutDelegate;
    private List<ICard> temporaryTowers;

    /// <summary>
    /// Exposes the live list, not a copy.
    /// </summary>
    public List<ICard> TemporaryTowers { get { return this.temporaryTowers; } }

    /// <summary>
    /// Creates a fresh temporary list each time, dropping any temporary towers that were marked
    /// before.
    /// </summary>
    public void SetupNewCollection(ReadOnlyCollection<ICard> cards, IHandLayoutDelegate layoutDelegate, bool isFaceUp, float duration, int sortOrder)
    {
        this.temporaryTowers = new List<ICard>();


        this.layoutDelegate = layoutDelegate;
        this.SortOrderBase = sortOrder;
        this.AddCards(new List<ICard>(cards), duration, true);
        this.SetFaceMode(isFaceUp, duration);
    }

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
    public override OrtusTransform PlayableAreaTransformForCard(ICard card)
    {
        return new OrtusTransform(Vector3.zero, Quaternion.identity, Vector3.zero);
    }
    /// <summary>
    /// With 3 permanent and 2 temporary towers, the list is P0, P1, P2, null, T0, T1. The null
    /// keeps a one-slot gap, so the delegate spaces six positions. With no permanent towers there
    /// is no gap, and with no temporary towers the list is only the permanent cards.
    /// </summary>
    public override OrtusTransform OrtusTransformForCard(ICard card)
    {
        var cards = new List<ICard>(AllCards.Except(this.temporaryTowers));
        if(this.temporaryTowers.Count > 0)
        {
            if(this.AllCards.Count > this.temporaryTowers.Count)
            {
                cards.Add(null);
            }
            cards.AddRange(this.temporaryTowers);

        }



        List<OrtusTransform> transforms = this.LayoutDelegate.OrtusTransformForCards(this.transform, cards, this.IsFaceUp);
        int idx = cards.IndexOf(card);
        var transform = transforms[idx];
        return transform;
    }

    /// <summary>
    /// Builds the same list as OrtusTransformForCard, so a card's depth and position use the same
    /// index, counting the gap slot.
    /// </summary>
    public override GameConstants.DrawOrder CardDepthForCard(ICard card)
    {
        var cards = new List<ICard>(AllCards.Except(this.temporaryTowers));
        if(this.temporaryTowers.Count > 0)
        {
            if(this.AllCards.Count > this.temporaryTowers.Count)
            {
                cards.Add(null);
            }
            cards.AddRange(this.temporaryTowers);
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
    /// Cards join the temporary list before AddCards so that any repositioning it triggers already
    /// places them after the gap.
    /// </summary>
    public void AddTemporaryTowers(List<ICard> cards, float duration)
    {
        this.temporaryTowers.AddRange(cards);
        this.AddCards(cards, duration, true);
    }

    /// <summary>
    /// Cards leave the temporary list before RemoveCards, so the gap goes away once no temporary
    /// towers remain.
    /// </summary>
    public void RemoveTemporaryTowers(List<ICard> cards, float duration)
    {
        foreach (ICard card in cards)
        {
            this.temporaryTowers.Remove(card);
        }
        this.RemoveCards(cards, duration);
    }

    /// <summary>
    /// Only empties the list; it does not reposition, so the gap stays on screen until the next
    /// layout.
    /// </summary>
    public void ConsolidateTowers()
    {
        this.temporaryTowers.Clear();
    }
}
