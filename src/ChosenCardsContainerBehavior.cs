/*
 * Lays out twenty-four card stacks in a grid as the chosen side of a deck builder and tracks which
 * cards are chosen. A new card goes into the lowest-numbered empty stack. The chosen set is read
 * back as the top card of each non-empty stack, in stack order. A separate ChosenCardsContainer
 * model is updated alongside the stacks on every add and remove, and SortCards reorders that model
 * and then rebuilds the stacks from it. A deck can be saved only once every stack holds a card.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Models.v1;
using System;
using CymeMex.Utilities.Shared;
using DarkTonic.MasterAudio;

public class ChosenCardsContainerBehavior : MovableBehavior {
	/// <summary>
	/// Twenty-four stacks, which OrtusTransformForStackIndex places as four rows of six.
	/// </summary>
	private static int NumberOfPiles = 8*3;
	private static int StackNotFound = -1;

	DeckBuilderStackBehavior[] allStacks;

	/// <summary>
	/// Returns a fresh list on each read, so callers can change it without touching the stack
	/// array.
	/// </summary>
	public List<DeckBuilderStackBehavior> AllStacks {
		get {
			List<DeckBuilderStackBehavior> stackList = new List<DeckBuilderStackBehavior>();
			stackList.AddRange(allStacks);
			return stackList;
		}
	}
	
	/// <summary>
	/// Built anew on each read from the first card of each non-empty stack, in stack order. Empty
	/// stacks are skipped, so an index here need not match a stack index.
	/// </summary>
	public ReadOnlyCollection<ICard> SelectedCards {
		get {
			List<ICard> cardList = new List<ICard>();
			foreach (var stack in allStacks) {
				if (stack.allCards.Count > 0) {
					cardList.Add(stack.allCards[0]);
				}
			}
			return cardList.AsReadOnly();
		}
	}

	private ChosenCardsContainer cardsContainer;
	
	public void Awake() {
		SetUpStacks ();
	}
	
	public void SetUpStacks() {
		allStacks = new DeckBuilderStackBehavior[NumberOfPiles];
		
		for (int i = 0; i < NumberOfPiles; i++) {
			var newPile = new GameObject();
			newPile.transform.parent = transform;
					
			var newBehavior = newPile.AddComponent<DeckBuilderStackBehavior>();
			newBehavior.SetLocalPositionAndRotation(OrtusTransformForStackIndex(i), 0f);
			newBehavior.SetUpWithCardType(CardType.Tower, 0);
			newPile.name = "Pile #" + i;
			allStacks[i] = newBehavior;
			cardsContainer = new ChosenCardsContainer();
			
		}
	}
	
	/// <summary>
	/// Maps a stack index to a grid slot with six stacks per row. Index 7 gives rowIndex 1 and
	/// columnIndex 6 - 1 - 1 = 4, so x is one card width plus one and z is minus four times the
	/// card depth plus one. Index 0 lands at columnIndex 5, the far end of its row.
	/// </summary>
	OrtusTransform OrtusTransformForStackIndex(int i) {
		
		var rows = 4;
		var stacksPerRow = NumberOfPiles / rows;			
		var rowIndex = i / stacksPerRow;
		var columnIndex = stacksPerRow - (i % stacksPerRow) - 1;

		var x = rowIndex * (UIConstants.DECKBUILDER_CARD_SIZE.x + 1.0f);
		var y = 0f;
		var z = -columnIndex * (UIConstants.DECKBUILDER_CARD_SIZE.z + 1.0f);
		
		return new OrtusTransform(new Vector3(x, y, z), Quaternion.Euler(0, 0,0));
	}
	
	int FirstEmptyStackIndex() {	
		for (int i=0; i < NumberOfPiles ;i++) {
			var behavior = allStacks[i];
			if (behavior.allCards.Count == 0) {
				return i;
			}
		}
		return StackNotFound;
	}
	
	public bool CanAddCard(ICard card) {
		
		var stackIndex = FirstEmptyStackIndex();
		if ( stackIndex == StackNotFound) {
			
			return false;
		}
		
		return true;	
	}
	
	/// <summary>
	/// Expects an empty stack to exist, as CanAddCard reports. The model is given the same index
	/// that the card lands in.
	/// </summary>
	public void AddCard(ICard card, float duration = 0f, Action callback = null) {
		var stackIndex = FirstEmptyStackIndex();
		var stackBehavior = allStacks[stackIndex];
		cardsContainer.AddCardAtIndex(card, stackIndex);
		stackBehavior.AddCard(card, duration, callback);
	}
	
	public void RemoveCard(ICard card) {
		var stackBehavior = StackContainingCard(card);
		
		if (stackBehavior == null) {
			throw new System.Exception("could not find card");
		}
		cardsContainer.RemoveCard(card);
		stackBehavior.RemoveCard(card);
	}
	
	public bool CanRemoveCard(ICard card) {
		if (StackContainingCard(card) == null) {
			return false;
		}
		return true;
	}
	
	DeckBuilderStackBehavior StackContainingCard(ICard card) {
		foreach (DeckBuilderStackBehavior behavior in allStacks) {
			var pileCards = behavior.allCards;
			if (pileCards.Contains(card)) {
				return behavior;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Sorts fully once all stacks are filled and lazily otherwise. The stacks are rebuilt only if
	/// some position's card type changed, so an order that sorts to itself causes no movement or
	/// sound. A rebuild empties every stack holding exactly one card, then re-adds the sorted cards
	/// from stack 0 upward.
	/// </summary>
	public void SortCards(float duration) {
		bool sorted = false;
		
		if (cardsContainer.cards.Count >= 2) {
			var currentOrder = new List<ICard>();
			currentOrder.AddRange(cardsContainer.cards);
			if (IsFull()) {
				cardsContainer.cards = cardsContainer.cards.ToList().DeckBuilderSort();
			}
			else {
				cardsContainer.cards = cardsContainer.cards.ToList().DeckBuilderLazySort();
			}
			for (int i=0; i < currentOrder.Count; i++) {
				if (!currentOrder[i].Type.Equals(cardsContainer.cards[i].Type)) {
					sorted = true;
					break;
				}
			}
		}
		
		if (sorted) {
			foreach ( var stack in allStacks) {
				if (stack.allCards.Count == 1) {
					var card = stack.allCards[0];
					stack.RemoveCard(card);
					MasterAudio.PlaySound("cardWoosh");									
				}
			}
			
			for (int i=0; i < cardsContainer.cards.Count; i++) {
				allStacks[i].AddCard(cardsContainer.cards[i], duration, null);
			}
		}
	}
	
	public List<ICard> ChosenCards() {
		List<ICard> cards = new List<ICard>();
		foreach ( var stack in allStacks) {
			if (stack.allCards.Count > 0) {
				cards.Add(stack.allCards[0]);
			}
		}
		return cards;
	}
	
	public bool IsFull() {
		var stackIndex = FirstEmptyStackIndex();
		if ( stackIndex == StackNotFound) {
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Throws unless the deck is full, so every stack has a card to read at index 0.
	/// </summary>
	public void SaveDeckWithName(string name) {
		if (!IsFull()) {
			throw new System.Exception("trying to save unfinished deck");
		}
		List<ICard> cards = new List<ICard>();
		foreach ( var stack in allStacks) {
			cards.Add(stack.allCards[0]);
		}
		IFiniteDeck deck = new Deck(name, cards);
		DeckIOHelpers.SaveDeck(deck);
	}
}
