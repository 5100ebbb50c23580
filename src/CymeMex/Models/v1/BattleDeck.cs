/*
 * Supplies battle cards without running out by wrapping a finite deck of 24 battle cards that is
 * refilled and reshuffled whenever it empties. Each draw takes the wrapped deck's top card and
 * returns a new Card of the same type owned by this deck. Only the GUID and the wrapped deck are
 * archived.
 */
using System;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	public class BattleDeck : IDeck, IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		Deck wrappedDeck;

		/// <summary>
		/// Initializes a new instance of the <see cref="CymeMex.Models.v1.BattleDeck"/> class.
		/// </summary>
		public BattleDeck()
		{
			GUID = GUIDGenerator.NewGuid();
			
			wrappedDeck = DeckFactory.DeckWithType(DeckType.WrappedBattleDeck);
			wrappedDeck.ShuffleCards();
		}
		
		/// <summary>
		/// The archive constructor assigns nothing, so GUID and wrappedDeck stay null until
		/// DecodeWithArchive sets them.
		/// </summary>
		public BattleDeck(ModelArchive archive) {}
		
		/// <summary>
		/// Gets or sets the GUID.
		/// </summary>
		/// <value>The GUI.</value>
		public string GUID { get; set; }
		
		/// <summary>
		/// Any read of this property throws; shuffling uses the wrapped deck's own generator
		/// instead.
		/// </summary>
		public OrtusRandom RandomGenerator { 
			get { 
				throw new Exception("Tried to access the Deprecated Random Generator of Battle Deck");
			} 
		}

        public ReadOnlyCollection<ICard> Cards
        {
            get { return wrappedDeck.Cards; }
        }
        
        public void EncodeWithArchive(ModelArchive archive) {
			archive.EncodeStringForKey("g", GUID);
            archive.EncodeEncodableModelForKey("d", wrappedDeck);

        }
        
        public void DecodeWithArchive(ModelArchive archive) {
			GUID = archive.DecodeStringForKey("g");
            wrappedDeck = (Deck)archive.DecodeEncodableModelForKey("d");

        }

        /// <summary>
        /// Draw a new card from the deck, creating it if needed
        /// </summary>
        /// <returns>The card.</returns>
        public ICard PopCard()
        {
            // Refilling adds a fresh list of 24 battle cards and reshuffles it, so a draw never
            // fails on an empty deck.
            if (wrappedDeck.NumberOfCardsRemaining() <= 0) {
				wrappedDeck.AddCards(DeckFactory.WrappedBattleDeckList());
				wrappedDeck.ShuffleCards();
			}
			ICard card = wrappedDeck.Cards[0];
			wrappedDeck.RemoveCard(card);

			// The id joins this deck's GUID with the current Index of the wrapped deck's
			// generator, and only the drawn card's type is carried over.
			return new Card(GUID + "_c_" + wrappedDeck.RandomGenerator.Index, card.Type, this);
        }

		public ICard RemoveCardOfType(CardType cardType)
		{
			// If no card has the type, null is returned and the deck is left unchanged.
			ICard card = wrappedDeck.Cards.FirstOrDefault(x => x.Type == cardType);
			wrappedDeck.RemoveCard (card);
			return card;
		}
    }
}
