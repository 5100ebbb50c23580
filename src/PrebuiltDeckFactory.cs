/*
 * Builds prebuilt decks from a CSV text resource in which each row names a deck type followed by
 * its card types. The rows are parsed once into a static lookup, and each deck request turns a
 * type's list into new Card objects inside a Deck tagged with that type.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class PrebuiltDeckFactory
{
	private static Dictionary<PrebuiltDeckType, List<CardType>> cardTypeDictionary;

	/// <summary>
	/// Loaded on first access and then cached. A row whose first field isn't a PrebuiltDeckType
	/// name makes Enum.Parse throw, and a repeated deck type keeps the later row.
	/// </summary>
	private static Dictionary<PrebuiltDeckType, List<CardType>> CardTypeDictionary {
		get {
			if (cardTypeDictionary == null) {
				cardTypeDictionary = new Dictionary<PrebuiltDeckType, List<CardType>> ();
				var csv = Resources.Load("CSVs/PrebuiltDecks", typeof(TextAsset)) as TextAsset;
				// Rows are split on carriage return only, and the blank check below skips empty
				// pieces.
				var rows = csv.text.Split ('\r');
				foreach (var row in rows) {
					if (string.IsNullOrEmpty(row.Trim())) {
						continue;
					}
					var substrings = row.Split (',');
					var type = (PrebuiltDeckType)System.Enum.Parse(typeof(PrebuiltDeckType),substrings[0]);
					cardTypeDictionary [type] = GetCardsFromCsvRow (substrings);
				}
			}
			return cardTypeDictionary;
		}
	}

	#region Helpers

	public static List<CardType> GetCardsFromCsvRow(string[] substrings){
		var cards = new List<CardType> ();
		// Starts at 1 to skip the deck-type field, so a four-field row gives three card types in
		// order, with repeats kept.
		for (int i = 1; i < substrings.Length; i++) {
			var type = (CardType)System.Enum.Parse(typeof(CardType), substrings[i]);
			cards.Add (type);
		}
		return cards;
	}

	#endregion

	public static List<IFiniteDeck> GetAllDeckBuilderDecks ()
	{
		var list = new List<IFiniteDeck> ();
		foreach (PrebuiltDeckType type in PrebuiltDeckTypeExtensions.AllDeckBuilderDeckTypes()) {
			list.Add (DeckWithType (type));
		}
		return list;
	}

	public static List<IFiniteDeck> GetAllPlayablePrebuiltDecks ()
	{
		var list = new List<IFiniteDeck> ();
		foreach (PrebuiltDeckType type in PrebuiltDeckTypeExtensions.DeckTypesForAIType (AIType.NotAI)) {
			list.Add (DeckWithType (type));
		}
		return list;
	}

	public static IFiniteDeck DeckWithType (PrebuiltDeckType type)
	{
		IFiniteDeck deck;
		// Throws KeyNotFoundException for a type that has no CSV row.
		List<CardType> types = CardTypeDictionary [type];
		List<ICard> cards = new List<ICard> ();
		foreach (CardType cardType in types) {
			cards.Add (new Card (cardType));
		}
		deck = new Deck (PrebuiltDeckTypeExtensions.Name(type), cards);
		deck.PrebuiltType = type;
		return deck;
	}

	public static IFiniteDeck DefaultPlayerDeck ()
	{
		return DeckWithType (PrebuiltDeckType.LandArmy);
	}
}
