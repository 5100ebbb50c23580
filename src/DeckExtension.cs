using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;


public static class DeckExtension
{

	/// <summary>
	/// Checks that the deck holds at least as many cards of each type as the list names; a type
	/// listed twice needs two matching cards, which is why matched cards are removed from a copy.
	/// </summary>
	public static bool DoesDeckContainCards(this IFiniteDeck deck, List<CardType> cardTypes) {
		// Work on a copy so removing matched cards never touches the deck itself.
		List<ICard> tempCards = new List<ICard>();
		tempCards.AddRange(deck.Cards);

		bool containsAll = true;
		for (int i = 0; i < cardTypes.Count; i++) {
			ICard tempCard = tempCards.FirstCardOfType(cardTypes[i]);
			if (tempCard != null) {
				tempCards.Remove(tempCard);
			} else {
				containsAll = false;
				break;
			}
		}
		return containsAll;
	}

	/// <summary>
	/// Equal when both are null, or when the names and prebuilt types match; card contents are not
	/// compared.
	/// </summary>
	public static bool AreDecksShallowlyEqual(IFiniteDeck deck1, IFiniteDeck deck2) {
		// so both decks are null...they kind of exist if we want them to, so they're technically equal
		if (deck1 == null && deck2 == null) {
			return true;
		}
		if (deck1 == null && deck2 != null) {
			return false;
		}
		if (deck1 != null && deck2 == null) {
			return false;
		}

		// different names...different deck!
		if (!deck1.Name.Equals(deck2.Name)) {
			return false;
		}

		// one deck is prebuilt and the other is not
		if (deck1.PrebuiltType != deck2.PrebuiltType) {
			return false;
		}

		// these decks are arguably the same
		return true;
	}

	/// <summary>
	/// Equal when shallowly equal and every card type appears the same number of times in both
	/// decks; card order and identity beyond type are ignored.
	/// </summary>
	public static bool AreDecksDeeplyEqual(this IFiniteDeck deck1, IFiniteDeck deck2) {

		// if they aren't at least shallowly equal, we're done
		if (!AreDecksShallowlyEqual(deck1, deck2)) {
			return false;
		}

		Dictionary<CardType, int> deckOneDictionary = CardTypeCount(deck1);
		Dictionary<CardType, int> deckTwoDictionary = CardTypeCount(deck2);

		// gotta have the same card types in the deck to be deeply equal
		if (deckOneDictionary.Count != deckTwoDictionary.Count) {
			return false;
		}

		// this is ugly but fast, basically here we're saying the keys and counts of cards are the same
		// so if both of those things is true, we're saying the decks are equal
		foreach (KeyValuePair<CardType, int> kvp in deckOneDictionary) {
			// hey, that card type is not contained in the second deck!
			if (!deckTwoDictionary.ContainsKey(kvp.Key)) {
				return false;
			}

			// ok, the card type is contained in the second deck, what about the number of those cards?
			// if the number of the cards is not the same, we're done here
			if (kvp.Value != deckTwoDictionary[kvp.Key]) {
				return false;
			}
		}
		// well we're still here, so our fast checks indicate we're probably deeply equal
		return true;
	}

	/// <summary>
	/// Builds a pool holding up to six of each deck card type minus the copies already in the deck,
	/// then draws the starting towers from it without replacement; a deck with 2 Vassals leaves 4
	/// Vassals in the pool.
	/// </summary>
	public static List<CardType> GetTournamentModeTowers(this IFiniteDeck deck) {
		// build a dictionary of the cards contained in the deck
		Dictionary<CardType, int> deckDictionary = CardTypeCount(deck);
		

		// create a list of all the towers we can give the user
		List<CardType> deckCardTypes = CardTypeExtensions.DeckCardTypeList;
		List<CardType> towerList = new List<CardType>();
		foreach (CardType cardType in deckCardTypes) {
			// If the deck holds more than six of a type this goes negative and that type is simply
			// left out of the pool.
			int numCardTypesInList = 6;
			// if we already have cards of a specific type, 
			// we don't want to add more than the maximum
			// number of cards, so remove the difference of
			// current cards and the maximum number (currently 6)
			if (deckDictionary.ContainsKey(cardType)) {
				numCardTypesInList -= deckDictionary[cardType];
			}
			for (int i = 0; i < numCardTypesInList; i++) {
				towerList.Add(cardType);
			}
		}

		// finally grab the random starting towers
		List<CardType> startingTowers = new List<CardType>();
		// PopRandom has no empty check, so the pool must hold at least this many entries.
		for (int i = 0; i < ModelConstants.NUM_TOURNAMENT_STARTING_TOWERS; i++) {
			startingTowers.Add(towerList.PopRandom());
		}

		return startingTowers;
	}

	public static Dictionary<CardType, int> CardTypeCount(this IFiniteDeck deck) {
		// count how many of each card type there is in the deck
		Dictionary<CardType, int> deckContents = new Dictionary<CardType, int>();
		foreach (ICard card in deck.Cards) {
			if (deckContents.ContainsKey(card.Type)) {
				deckContents[card.Type]++;
			} else {
				deckContents[card.Type] = 1;
			}
		}
		return deckContents;
	}

	public static bool IsRushDeck(this IFiniteDeck deck)
	{
		// Rush means at least 4 Vassals, at least 5 Champions, fewer than 3 Banners and fewer than
		// 3 Castles.
		Dictionary<CardType,int> cardCounts = deck.CardTypeCount();
		
		//At LEAST 4 Vassals
		if(cardCounts.ContainsKey(CardType.Vassal) && cardCounts[CardType.Vassal] >= 4)
		{
			//Ok, any Champions then?
			if(cardCounts.ContainsKey(CardType.Champion) && cardCounts[CardType.Champion] >= 5)
			{			
				//Are they staffed up with banners?
				if(!cardCounts.ContainsKey(CardType.Banner) || (cardCounts.ContainsKey(CardType.Banner) && cardCounts[CardType.Banner] < 3))
				{
					//Arent castles a good part of the deck.
					if(!cardCounts.ContainsKey(CardType.Castle) || (cardCounts.ContainsKey(CardType.Castle) && cardCounts[CardType.Castle] < 3))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Groups card lists by type, sorts the lists, then reassembles.
	/// </summary>
	/// <param name="cards">List of cards</param>
	/// <returns>Cards sorted by card type, the type of the last card always displayed last</returns>
	public static IList<ICard> DeckBuilderLazySort(this List<ICard> cards)
	{
		// An empty list has no last card, so there is nothing to sort.
		if (cards.Count == 0)
		{
			return new List<ICard>();
		}
		var lastCardType = cards.GetLast().Type;
		var cardTypes = new List<CardType>();
		var cardsByType = new List<List<ICard>>();

		foreach (ICard card in cards)
		{
			if (!cardTypes.Contains(card.Type))
			{
				cardTypes.Add(card.Type);
				cardsByType.Add(new List<ICard>(cards.Where(tempCard => tempCard.Type == card.Type)));
			}
		}
		
		// Groups stay in the order their type first appeared, except the group holding the last
		// card's type, which always goes to the end.
		cardsByType.Sort((cardList1, cardList2) => 
		{
			// the type of the last card always moves to the end of the list
			if (cardList1[0].Type.Equals(lastCardType))
			{
				return 1;
			}
			if (cardList2[0].Type.Equals(lastCardType))
			{
				return -1;
			}
			return cardTypes.IndexOf(cardList1[0].Type).CompareTo(cardTypes.IndexOf(cardList2[0].Type));
		});

		var sortedCards = new List<ICard>();
		for(int i = 0; i < cardsByType.Count; ++i)
		{
			sortedCards.AddRange(cardsByType[i]);
		}

		return sortedCards;
	}
	
	/// <summary>
	/// Start by sorting the cards into lists by type, the largest group of
	/// units at the front so we can fill up rows, create the rows, and add
	/// any stragglers to the end.	
	/// </summary>
	/// <param name="cards">Cards.</param>
	public static IList<ICard> DeckBuilderSort(this List<ICard> cards)
	{
		// Groups are built in first-seen type order, one list per type.
		List<CardType> cardTypes = new List<CardType>();
		List<List<ICard>> cardsByType = new List<List<ICard>>();
		foreach (ICard card in cards)
		{
			if (!cardTypes.Contains(card.Type))
			{
				cardTypes.Add(card.Type);
				cardsByType.Add(new List<ICard>(cards.Where(tempCard => tempCard.Type == card.Type)));
			}
		}
		
		// Largest groups first so full rows of six fill early; equal sizes keep first-seen order.
		cardsByType.Sort((cardList1, cardList2) => 
		{
			int comparisonResult = cardList2.Count.CompareTo(cardList1.Count);
			if (comparisonResult == 0)
			{
				comparisonResult = cardTypes.IndexOf(cardList1[0].Type).CompareTo(cardTypes.IndexOf(cardList2[0].Type));
			}
			return comparisonResult;
		});

		List<ICard> cardRow = new List<ICard>();
		List<ICard> sortedCards = new List<ICard>();

		for(int i = 0; i < cardsByType.Count; ++i)
		{
			// A group of exactly six is a complete row by itself.
			if (cardsByType[i].Count == 6)
			{
				cardRow.AddRange(cardsByType[i]);
			}
			else
			{
				DeckBuilderFillRemaining(cardRow, cardsByType, i);
			}
			
			if (cardRow.Count == 6)
			{
				sortedCards.AddRange(cardRow);
				// The group that made a row is removed and the index stepped back so the next
				// group is not skipped.
				cardsByType.RemoveAt(i--);
			}

			cardRow.Clear();
		}

		// Only a 24-card deck gets a second pass that splits larger leftover groups to finish rows
		// of six.
		if (cards.Count == ModelConstants.NUM_CARDS_IN_FINITE_DECK)
		{
			for (int i = 0; i < cardsByType.Count; ++i)
			{
				cardRow.AddRange(cardsByType[i]);
				cardsByType.RemoveAt(i--);

				// Cards still needed to finish this row; the loop takes them from the first later
				// group, from the back, big enough to give them.
				int difference = 6 - cardRow.Count;
				for (int j = cardsByType.Count - 1; j > i; --j)
				{
					if (cardsByType[j].Count >= difference)
					{
						cardRow.AddRange(cardsByType[j].GetRange(0, difference));
						cardsByType[j].RemoveRange(0, difference);
						break;
					}
				}

				if (cardRow.Count == 6)
				{
					sortedCards.AddRange(cardRow);
					cardRow.Clear();
				}
			}
		}

		// Whatever did not make a full row is appended in group order.
		for (int i = 0; i < cardsByType.Count; ++i)
		{
			sortedCards.AddRange(cardsByType[i]);
		}

		return sortedCards;
	}

	/// <summary>
	/// Tries to complete a row of six by adding whole later groups, recursing on groups that still
	/// leave room; only when six is reached is the row copied back and a group removed from the
	/// list.
	/// </summary>
	private static void DeckBuilderFillRemaining(List<ICard> cardRowList, List<List<ICard>> sortedCardListList, int startIndex)
	{
		// Works on a copy so a failed attempt leaves the caller's row unchanged.
		List<ICard> tempRow = SafeLinq.ToList(cardRowList);
		tempRow.AddRange(sortedCardListList[startIndex]);
		
		int i = startIndex + 1;
		for (; i < sortedCardListList.Count; ++i)
		{
			// exact match, add and done
			if (tempRow.Count + sortedCardListList[i].Count == 6)
			{
				tempRow.AddRange(sortedCardListList[i]);
				break;
			}
			// not a match, add what will fit and move on
			else if (tempRow.Count + sortedCardListList[i].Count < 6)
			{
				DeckBuilderFillRemaining(tempRow, sortedCardListList, i);
				if (tempRow.Count == 6)
				{
					break;
				}
			}
		}

		if (tempRow.Count == 6)
		{
			// Removes the group at the index where the search stopped.
			sortedCardListList.RemoveAt(i);
			cardRowList.Clear();
			cardRowList.AddRange(tempRow);
		}
	}
}
