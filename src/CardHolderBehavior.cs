/*
 * Keeps the card models a holder owns and their matching card behaviors in two parallel lists, and
 * animates every card to the spot its subclass computes. Adding or removing cards updates both
 * lists, calls the DidAdd or DidRemove hook, then runs RepositionCards. RepositionCards asks the
 * subclass for a transform per card and, once each move finishes, applies the subclass's draw
 * order and picks the visible face from the card's final tilt. Subclasses supply only layout and
 * depth through the two abstract methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using System.Collections.ObjectModel;

public abstract class CardHolderBehavior : MovableBehavior, ICardHolderBehavior
{
	List<ICard> allCards;
	List<CardBehavior> allCardBehaviors;

	protected CardHolderBehavior()
	{

	}

	/// <summary>
	/// The lists are created on first use rather than in the constructor, so every member that
	/// touches them calls this first.
	/// </summary>
	void InitializeIfNecessary()
	{
		if (allCards == null)
		{
			allCards = new List<ICard>();
		}

		if (allCardBehaviors == null)
		{
			allCardBehaviors = new List<CardBehavior>();
		}
	}

	public ReadOnlyCollection<ICard> AllCards
	{
		get
		{
			this.InitializeIfNecessary();
			// Callers get a read-only view over the live list, so it reflects later adds and
			// removes.
			return this.allCards.AsReadOnly();
		}
	}

	public ReadOnlyCollection<CardBehavior> AllCardBehaviors
	{
		get
		{
			this.InitializeIfNecessary();
			return this.allCardBehaviors.AsReadOnly();
		}
	}

	public abstract OrtusTransform OrtusTransformForCard(ICard card);
	
	public abstract GameConstants.DrawOrder CardDepthForCard(ICard card);

	public virtual void DidAddCardModels()
	{
		// no -op
	}

	public virtual void DidRemoveCardModels()
	{
		// no-op
	}

	public void AddCard(ICard card, float duration, bool shouldUpdateFaces = true)
	{
		this.AddCards(new List<ICard> { card }, duration, shouldUpdateFaces);
	}

	public void AddCards(List<ICard> cards, float duration = 0f, bool shouldUpdateFaces = true)
	{
		this.InitializeIfNecessary();
		// Draw orders during the move count down from Transitioning + (count - 1): for three cards
		// the first gets Transitioning+2 and the last gets Transitioning.
		int current = cards.Count-1;
		// Add the new cards
		foreach(var card in cards)
		{
			// A card already held is not added twice, but its behavior still gets a transitioning
			// draw order and the layout is rerun.
			if (this.allCards.Contains(card) == false)
			{
				this.allCards.Add(card);
			}

			var cardBehavior = (CardBehavior)(this.AddCardBehaviorForCard(card));
			if (this.allCardBehaviors.Contains(cardBehavior) == false)
			{
				this.allCardBehaviors.Add(cardBehavior);
			}
			
			cardBehavior.SetDrawOrder((int)GameConstants.DrawOrder.Transitioning+current);
			--current;
		}
		
		this.DidAddCardModels();
		this.RepositionCards(duration, shouldUpdateFaces);
	}

	public void RepositionCards(float duration, bool shouldUpdateFaces = true)
	{
		this.InitializeIfNecessary();

		foreach(var card in this.allCards)
		{
			var transformForCard = this.OrtusTransformForCard(card);
			var cardBehavior = (CardBehavior)(ModelBehaviorMapper.Instance.GetBehaviorForModel(card));
			// Captured per iteration so each completion callback acts on its own card.
			var cardCopy = card;

			cardBehavior.SetBothFacesEnabled();
			// Draw order and face are set only in the completion callback, so even a zero-duration
			// move relies on this callback to finish the card's state.
			cardBehavior.SetLocalPositionAndRotation(transformForCard, duration, () => {
				this.UpdateDrawOrderForCard(cardCopy);
				
				if (shouldUpdateFaces)
				{
					this.UpdateFacesForCard(cardCopy);
				}
				

			});
		}
	}

	void UpdateDrawOrderForCard(ICard card)
	{
		GameConstants.DrawOrder drawOrder = this.CardDepthForCard(card);
		CardBehavior behavior = (CardBehavior)(ModelBehaviorMapper.Instance.GetBehaviorForModel(card));
		behavior.SetDrawOrder((int)drawOrder);
	}

	void UpdateFacesForCard(ICard card)
	{
		var behavior = (CardBehavior)(ModelBehaviorMapper.Instance.GetBehaviorForModel(card));
		// Up to 90 degrees from world up counts as face up; anything tilted further shows the
		// back.
		var angle = Vector3.Angle(behavior.transform.up, (Vector3.up));

		if (angle <= 90)
		{
			behavior.SetFaceUpEnabled();
		}
		else
		{
			behavior.SetFaceDownEnabled();
		}
	}

	public void RemoveCard(ICard card, float duration = 0f)
	{
		this.RemoveCards(new List<ICard> { card }, duration);
	}

	public void RemoveCards(List<ICard> cards, float duration = 0f)
	{
		this.InitializeIfNecessary();

		foreach(var card in cards)
		{
			if (this.allCards.Contains(card))
			{
				this.allCards.Remove(card);
			}
			
			this.RemoveCardBehaviorForCard(card);
			// The behavior is looked up through the mapper after RemoveCardBehaviorForCard has
			// run, and it is dropped from the list only if present.
			var behavior = (CardBehavior)(ModelBehaviorMapper.Instance.GetBehaviorForModel(card));
			if (this.allCardBehaviors.Contains(behavior))
			{
				this.allCardBehaviors.Remove(behavior);
			}
		}

		this.DidRemoveCardModels();

		RepositionCards(duration);
	}

	public void BringCardsToTop(List<ICard> cards)
	{
		foreach(var card in cards)
		{
			if (this.allCards.Contains(card) == false)
			{
				throw new System.Exception("tried to bring card to top that was not in deck's card list: " + card.GUID);
			}

			// Each card is moved to index 0 in turn, so for [a, b] the result starts b, a, and the
			// last card given ends up first. A card or behavior that is not held throws before the
			// layout is rerun.
			this.allCards.Remove(card);
			this.allCards.Insert(0, card);

			CardBehavior cardBehavior = (CardBehavior)(ModelBehaviorMapper.Instance.GetBehaviorForModel(card));

			if (this.allCardBehaviors.Contains(cardBehavior) == false)
			{
				throw new System.Exception("tried to bring cardbehavior to top that was not in deck's cardbehavior list");
			}

			this.allCardBehaviors.Remove(cardBehavior);
			this.allCardBehaviors.Insert(0, cardBehavior);
		}

		this.RepositionCards(0, true);
	}
}
