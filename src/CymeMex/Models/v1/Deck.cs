/*
 * A finite, GUID-identified card pile whose index 0 is the top card. Constructors given a card
 * list require exactly ModelConstants.NUM_CARDS_IN_FINITE_DECK cards and claim each one for this
 * deck. Cards are added at the end, popped from the front, and reordered in place with the deck's
 * own OrtusRandom, so shuffles follow that generator's state. The archive methods persist
 * identity, color, name, prebuilt type, cards and generator, and Equals and GetHashCode compare by
 * GUID when both decks have one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	public class Deck : IDeck, IFiniteDeck, IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CymeMex.Models.v1.Deck"/> class.
		/// </summary>
		public Deck ()
		{
			// The parameterless constructor gives no GUID, so such a deck falls back to reference
			// equality in Equals and GetHashCode.
			cards = new List<ICard>();
			RandomGenerator = new OrtusRandom();
		}
		
		public Deck(List<ICard> cards)
			: this("CustomDeck", cards)
		{
		}
		
		public Deck(string name, List<ICard> cards)
			: this()
		{
			GUID = GUIDGenerator.NewGuid();
			
			RandomGenerator = new OrtusRandom();
			Name = name;
			
			// The count is checked before any card is claimed or added, so a wrong-sized list
			// leaves the cards untouched.
			if (cards.Count != ModelConstants.NUM_CARDS_IN_FINITE_DECK) {
				throw new Exception("Incorrect number of cards in deck");
			}
			
			foreach(ICard card in cards) {
				card.Deck = this;
			}
			
			AddCards(cards);
		}
		
		public Deck(ModelArchive archive) {}
		
		/// <summary>
		/// Gets or sets the deterministic random generator.
		///	used for shuffling the cards
		/// </summary>
		/// <value>The random generator.</value>
		public OrtusRandom RandomGenerator { get; internal set; }
		
		/// <summary>
		/// Gets or sets the GUID.
		/// </summary>
		/// <value>The GUI.</value>
		public string GUID { get; set; }
		
		public PlayerColor DeckColor { get; set; }
		
		public string Name { get; set; }
		
		public PrebuiltDeckType PrebuiltType { get; set; }

        /// <summary>
        /// Neither this flag nor lastSavedDate is written by EncodeWithArchive; DeckIOHelpers
        /// stores the flag in its CSV text and sets the date from the file's write time.
        /// </summary>
        public Boolean hasBeenUploadedToServer { get; set; }

        public DateTime lastSavedDate { get; set; }
        
        
        public void EncodeWithArchive(ModelArchive archive) {
			archive.EncodeStringForKey("g", GUID);
			archive.EncodeStringForKey("d", DeckColor.ToString());
			archive.EncodeStringForKey("n", Name);
			archive.EncodeStringForKey("t", PrebuiltType.ToString());
			archive.EncodeListForKey<ICard>("c", cards);
			archive.EncodeEncodableModelForKey("r", RandomGenerator);

		}
		
		public void DecodeWithArchive(ModelArchive archive) {
			GUID = archive.DecodeStringForKey("g");
			DeckColor = (PlayerColor)Enum.Parse(typeof(PlayerColor), archive.DecodeStringForKey("d"));
			Name = archive.DecodeStringForKey("n");
			PrebuiltType = (PrebuiltDeckType)Enum.Parse(typeof(PrebuiltDeckType), archive.DecodeStringForKey("t"));
			RandomGenerator =(OrtusRandom) archive.DecodeEncodableModelForKey("r");
			cards = archive.DecodeListForKey<ICard>("c");
		}
		#region IFiniteDeck implementation
		protected List<ICard> cards;
		
		public ReadOnlyCollection<ICard> Cards {
			get { return cards.AsReadOnly(); }
		}

		public int NumberOfCardsRemaining ()
		{
			return cards.Count;
		}

		public ICard PopCard ()
		{
			if (cards.Count == 0)
			{
				throw new Exception ("tried to pop top card when there aren't any");
			}
			
			ICard card = cards [0];
			cards.Remove (card);
			
			return card;
		}

		public void AddCard (ICard card)
		{
			if (card == null) {
				throw new ArgumentException("Can't add a null card");
			}
			
			card.Deck = this;
			cards.Add (card);
		}

		/// <summary>
		/// All cards are checked and claimed before AddRange runs, so a null throws with nothing
		/// added, though cards ahead of it already point at this deck.
		/// </summary>
		public void AddCards (ICollection<ICard> cards)
		{
			foreach (ICard card in cards) {
				if (card == null) {
					throw new ArgumentException("Can't add a null card");
				}
				card.Deck = this;
			}
			
			this.cards.AddRange (cards);
		}
		

		public void RemoveCard (ICard card)
		{
			cards.Remove (card);
		}
		

		public void RemoveAllCards ()
		{
			cards.Clear ();
		}
		

		public void ShuffleCards ()
		{
			cards.Shuffle (RandomGenerator);
		}
		
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			Deck d = obj as Deck;
			if (d == null)
				return false;
			
			// When either GUID is null, base.Equals compares references.
			if (GUID != null && d.GUID != null)
			{
				return GUID.Equals(d.GUID);
			}
			return base.Equals(obj);
		}
		
		public bool Equals(Deck d)
		{
			if(d == null)
				return false;
		
			if (GUID != null && d.GUID != null)
			{
				return GUID.Equals(d.GUID);
			}
			return base.Equals(d);
		}
		
		public override int GetHashCode()
		{
			if (GUID != null)
			{
				return GUID.GetHashCode();
			}
			return base.GetHashCode();
		}
		
		#endregion
	}
}
