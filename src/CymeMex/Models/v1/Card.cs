/*
 * A game card identified by a GUID, holding its CardType and the deck it belongs to. Equality and
 * hashing go by GUID when it is set and fall back to reference identity otherwise, so a card
 * decoded from an archive compares equal to one with the same GUID. The archive stores the type by
 * enum name and the deck as a nested model.
 */
using System;
using CymeMex.Utilities.Shared;



namespace CymeMex.Models.v1
{
    [Serializable]
    public class Card : ICard
    {
        private CardType cardType;
        /// <summary>
        /// Both shorter constructors end in the three-argument one; only they generate a fresh
        /// GUID.
        /// </summary>
        public Card (CardType type) : this(type, null)
        {
        }

        public Card (CardType type, IDeck deck) : this(GUIDGenerator.NewGuid(), type, deck)
        {
        }

        public Card (string guid, CardType type, IDeck deck)
        {
            GUID = guid;
            this.cardType = type;
            this.Deck = deck;
        }

        public Card (ModelArchive archive) {
        }

        #region ICard implementation

        public IDeck Deck { get; set; }

        #endregion

        #region IGloballyIdentifiable implementation

        public string GUID { get; set; }

        #endregion

        public CardType Type {
            get {
                return cardType;
            }
            set {
                this.cardType = value;
            }
        }

        #region IModelArchivable implementation
        public void EncodeWithArchive (ModelArchive archive)
        {
            archive.EncodeStringForKey ("g", GUID);
            // Stored as the enum member name; DecodeWithArchive parses it back with Enum.Parse,
            // which throws if that name no longer exists in CardType.
            archive.EncodeStringForKey ("c", Type.ToString ());
            archive.EncodeEncodableModelForKey ("d", Deck);
        }

        public void DecodeWithArchive (ModelArchive archive)
        {
            GUID = archive.DecodeStringForKey ("g");
            
            cardType = (CardType)Enum.Parse (typeof(CardType), archive.DecodeStringForKey ("c"));
            Deck = (IDeck)archive.DecodeEncodableModelForKey ("d");

        }

        #endregion
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            
            Card c = obj as Card;
            
            if (c == null)
            {
                return false;
            }

            // Two cards with GUIDs are equal when the GUIDs match; if either GUID is null,
            // object's Equals falls back to reference identity.
            if (this.GUID != null && c.GUID != null)
            {
                return this.GUID.Equals(c.GUID);
            }
            else
            {
                return base.Equals(obj);
            }

        }

        /// <summary>
        /// Typed overload with the same rule as Equals(object), chosen when the argument is
        /// statically a Card.
        /// </summary>
        public bool Equals(Card c)
        {
            if (c == null)
            {
                return false;
            }
               
            if (this.GUID != null && c.GUID != null)
            {
                return this.GUID.Equals(c.GUID);
            }
            else
            {
                return base.Equals(c);
            }
        }

        public override int GetHashCode()
        {
            // Hashes the GUID when present, so cards equal by GUID land in the same bucket of a
            // dictionary or set.
            if (this.GUID != null)
            {
                return this.GUID.GetHashCode();
            }
            else
            {
                return base.GetHashCode();
            }
        }
        public override string ToString()
        {
            // Prints only the type, so two cards of one type read alike in messages such as the
            // not-found error in CardOriginPair.
            return Type.ToString();
        }
    }
}
