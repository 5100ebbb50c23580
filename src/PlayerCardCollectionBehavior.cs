/*
 * Shared base for player-owned card groups such as hands and tower rows, layered on
 * CardHolderBehavior. A one-time GroupID links the group to a model object through
 * ModelBehaviorMapper, and OnDestroy removes that link. The base keeps a face-up flag, which
 * subclasses read during layout; SetFaceMode changes it and repositions the cards. It also shows
 * at most one playable-area marker at a time, created from the "CardSingleSided" prefab and placed
 * by the subclass's PlayableAreaTransformForCard. It offers filtered copies of the card and
 * behavior lists.
 */
using UnityEngine;
using System;
using CymeMex.Models.v1;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

public abstract class PlayerCardCollectionBehavior : CardHolderBehavior, ICardCollectionBehavior
{
    /// <summary>
    /// Key under which this collection is registered in ModelBehaviorMapper; null means it was
    /// never registered.
    /// </summary>
    private object groupID;
    private bool isShowingPlayableArea;
    private bool isFaceUp = true;
    protected PlayableAreaBehavior playableAreaBehavior;
    public PlayableAreaBehavior PlayableAreaBehavior { get { return this.playableAreaBehavior; } }


    /// <summary>
    /// Starting draw order that subclasses pass to their layout delegates.
    /// </summary>
    public int SortOrderBase { get; set; }
    public bool IsFaceUp { get { return this.isFaceUp; } }
    public bool IsShowingPlayableArea { get { return this.isShowingPlayableArea; } internal set { this.isShowingPlayableArea = value; } }
    /// <summary>
    /// Can be assigned only once; a second assignment throws, even with the same value. Each
    /// assignment also registers this behavior as the one for that key.
    /// </summary>
    public object GroupID
    {
        get { return this.groupID; }
        set
        {
            if (this.groupID != null)
            {
                throw new System.Exception("GroupID of object is already set.");
            }
            this.groupID = value;
            ModelBehaviorMapper.Instance.SetBehaviorForModel(value, this);
        }
    }


    /// <summary>
    /// Returns a new list holding the matching cards in their AllCards order; the stored collection
    /// is not changed.
    /// </summary>
    public List<ICard> AllCardsWithFilter(Func<ICard, bool> filter)
    {
        var array = new List<ICard>();
        foreach (var item in this.AllCards)
        {
            if (filter(item))
            {
                array.Add(item);
            }
        }
        return array;
    }

    public List<ICardBehavior> AllCardBehaviorsWithFilter(Func<ICardBehavior, bool> filter)
    {
        var array = new List<ICardBehavior>();
        foreach (var item in this.AllCardBehaviors)
        {
            if (filter(item))
            {
                array.Add(item);
            }
        }
        return array;
    }

    /// <summary>
    /// Looks up each card's behavior through ModelBehaviorMapper, so every card must already have a
    /// CardBehavior registered.
    /// </summary>
    public void SetBothFacesEnabled()
    {
        foreach (var item in this.AllCards)
        {
            (ModelBehaviorMapper.Instance.GetBehaviorForModel(item) as CardBehavior).SetBothFacesEnabled();
        }
    }

    /// <summary>
    /// Removes the mapping only when a GroupID was set, matching the registration done in the
    /// GroupID setter.
    /// </summary>
    public void OnDestroy()
    {
        if (this.groupID != null)
        {
            ModelBehaviorMapper.Instance.RemoveBehaviorForModel(this.groupID);
        }
    }


    /// <summary>
    /// The flag is stored before repositioning, because the layout reads IsFaceUp to choose
    /// positions.
    /// </summary>
    public void SetFaceMode(bool isFaceUp, float duration)
    {
        this.isFaceUp = isFaceUp;
        this.RepositionCards(duration, true);
    }

    /// <summary>
    /// Does nothing while a marker is already shown, so a second call, even for another card, keeps
    /// the first marker. The marker takes its colour from the card's deck when that deck is an
    /// IFiniteDeck, and PlayerColor.Unselected otherwise.
    /// </summary>
    public virtual void ShowPlayableAreaForCard(ICard card, float duration, CardIndicatorType indicatorType = CardIndicatorType.Default)
    {

        if (!this.isShowingPlayableArea)
        {
            this.isShowingPlayableArea = true;
            var playableAreaObject = (GameObject)Instantiate(Resources.Load("CardSingleSided"), Vector3.zero, Quaternion.identity);
            this.playableAreaBehavior = playableAreaObject.GetComponent<PlayableAreaBehavior>();
            // Parenting comes before setting local position, rotation and scale, so those values
            // apply in this collection's space.
            this.playableAreaBehavior.transform.parent = this.transform;
            this.playableAreaBehavior.Behavior = this;
            OrtusTransform cardTransform = this.PlayableAreaTransformForCard(card);
            this.playableAreaBehavior.transform.localPosition = cardTransform.Position;
            this.playableAreaBehavior.transform.localRotation = cardTransform.Rotation;
            this.playableAreaBehavior.transform.localScale = Vector3.one;
            if (indicatorType != CardIndicatorType.Default)
            {
                this.playableAreaBehavior.SetIcon(indicatorType);
            }
            if (card.Deck is IFiniteDeck)
            {
                this.playableAreaBehavior.SetCard(card.Type, (card.Deck as IFiniteDeck).DeckColor);
            }
            else
            {
                this.playableAreaBehavior.SetCard(card.Type, PlayerColor.Unselected);
            }
        }
    }

    /// <summary>
    /// Ignores its arguments; it destroys whichever marker is shown, if any, and clears the
    /// reference so a new one can be created.
    /// </summary>
    public void HidePlayableAreaForCard(ICard card, float duration)
    {
        if (this.isShowingPlayableArea)
        {
            this.isShowingPlayableArea = false;
            Destroy(this.playableAreaBehavior.gameObject);
            this.playableAreaBehavior = null;
        }
    }



    /// <summary>
    /// Subclasses give their container size and the local transform for the playable-area marker.
    /// </summary>
    public abstract Vector3 RequiredSizeOfContainer();
    public abstract OrtusTransform PlayableAreaTransformForCard(ICard card);
}
