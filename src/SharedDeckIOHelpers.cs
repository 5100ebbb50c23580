/*
 * Builds a Deck from one comma-separated line: a name, an upload flag read with Boolean.Parse,
 * then NUM_CARDS_IN_FINITE_DECK CardType names read with Enum.Parse. A line of exactly the card
 * count has no header and becomes an unuploaded "Default" deck. Longer lines ignore trailing
 * fields, and other shorter lines throw.
 */
using System;
using CymeMex.Models.v1;

public static class SharedDeckIOHelpers
{
	public static IFiniteDeck DeckFromString(string line)
	{
		IFiniteDeck deck = new Deck();
		
		string[] split = line.Split(new char[]{','});
		
		int LENGTH_OF_HEADER = 2;
		int LENGTH_OF_LINE = ModelConstants.NUM_CARDS_IN_FINITE_DECK + LENGTH_OF_HEADER;
		int length = split.Length;
		bool isDefaultDeck = false;
		
		//A "default" deck will lack a name and "has been uploaded" info.
		if(length == LENGTH_OF_LINE - LENGTH_OF_HEADER)
			isDefaultDeck = true;
		
		if(length < LENGTH_OF_LINE && !isDefaultDeck)
			throw new Exception("trying to read a malformed deck");
		
		deck.Name = isDefaultDeck ? "Default" : split[0];
		deck.hasBeenUploadedToServer = isDefaultDeck ? false : Boolean.Parse(split[1]);
		
		int iter = isDefaultDeck ? 0 : 2;
		
		//Cards
		for(int i = iter; i < iter + ModelConstants.NUM_CARDS_IN_FINITE_DECK; i++)
		{
			CardType type = (CardType)Enum.Parse(typeof(CardType), split[i]);
			deck.AddCard(new Card(type));
		}
		
		return deck;
	}
}
