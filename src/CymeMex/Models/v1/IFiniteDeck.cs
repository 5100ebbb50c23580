/*
 * Extends a deck with a color, a name, a prebuilt type, an upload flag and a last saved date. Its
 * card list is read-only, so changes go through the add, remove, remove-all and shuffle calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
	public interface IFiniteDeck : IDeck
	{
		PlayerColor DeckColor { get; set; }

		string Name { get; set; }

		PrebuiltDeckType PrebuiltType {get; set;}
		
		int NumberOfCardsRemaining();
		
		ReadOnlyCollection<ICard> Cards { get; }
		
		bool hasBeenUploadedToServer { get; set; }
		
		DateTime lastSavedDate { get; set; }
		
		void AddCard(ICard card);
		
		void AddCards(ICollection<ICard> cards);
		
		void RemoveCard(ICard card);
		
		void RemoveAllCards();

		void ShuffleCards();

	}
}
