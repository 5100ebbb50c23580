/*
 * Holds one fief's cards: an anchor card, an optional lord and a list of property cards, under a
 * GUID that the single-argument constructor generates. Holdings and FieldableArmyCount read the
 * property list, and the archive constructor leaves that list unset until DecodeWithArchive fills
 * it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Models;
using CymeMex.Utilities.Shared;
using System;

namespace CymeMex.Models.v1 {
    [System.Serializable]
    public class Fief : IFief, IGloballyIdentifiable, IMinimizable, IModelArchivable {
        /// <summary>
        /// Property cards only; the anchor is kept apart and joined in by Holdings.
        /// </summary>
        List<ICard> properties;
        
        public Fief (ICard anchorCard): this (GUIDGenerator.NewGuid(), anchorCard) {
        }
        
        public Fief (string guid, ICard anchorCard) {
            this.GUID = guid;
        
            this.Anchor = anchorCard;
            
            this.properties = new List<ICard>();
        }

        /// <summary>
        /// Leaves the property list null, so DecodeWithArchive must run before Holdings, Properties
        /// or AddProperty.
        /// </summary>
        public Fief (ModelArchive archive) {
        }

        public string GUID { get; set; }

        public ICard Anchor { 
            get; set;
        }
        
        public ICard Lord {
            get;
            set;
        }

        public void EncodeWithArchive(ModelArchive archive){
            archive.EncodeStringForKey(@"g", this.GUID);

            archive.EncodeEncodableModelForKey(@"a", this.Anchor);
            archive.EncodeEncodableModelForKey(@"l", this.Lord);
            
            archive.EncodeListForKey<ICard>(@"p", this.properties);
        }

        public void DecodeWithArchive(ModelArchive archive){
            this.GUID = archive.DecodeStringForKey(@"g");
            
            this.Anchor = (ICard)archive.DecodeEncodableModelForKey(@"a");            
            this.Lord = (ICard)archive.DecodeEncodableModelForKey(@"l");
            
            this.properties = archive.DecodeListForKey<ICard>(@"p");
        }
        
        public void SetAnchor(ICard card)
        {
            this.Anchor = card;
        }
        
        /// <summary>
        /// Properties with the anchor appended last, or just Properties when there is no anchor;
        /// the combined case is a fresh copy, so it does not follow later changes.
        /// </summary>
        public ReadOnlyCollection<ICard> Holdings {
            get {
                if (this.Anchor == null) {
                    return Properties;
                }
                
                List<ICard> cards = new List<ICard>(this.properties);
                cards.Add(this.Anchor);
                
                return cards.AsReadOnly();
            }
        }
        
        public ReadOnlyCollection<ICard> Properties {
            get {
                return properties.AsReadOnly();
            }
        }
        
        /// <summary>
        /// Rejects null with ArgumentException; duplicates are allowed.
        /// </summary>
        public void AddProperty (ICard card) {
            if (card == null) {
                throw new System.ArgumentException ("Cannot add a null card");
            }
            properties.Add (card);
        }

        /// <summary>
        /// Removes the first equal card only; an absent card is ignored.
        /// </summary>
        public void RemoveProperty (ICard card) {
            properties.Remove(card);
        }
        
        public void SetLord (ICard card) {
            this.Lord = card;
        }
        
        /// <summary>
        /// Counts Land properties and doubles the count when any Marketplace is present; the anchor
        /// is not counted. Example: three Lands and a Marketplace give 6, three Lands alone give 3,
        /// and a Marketplace with no Land gives 0.
        /// </summary>
        public int FieldableArmyCount() {
            bool marketplaceFound = false;
            int landCount = 0;
            foreach (ICard card in this.Properties) {
                if (card.Type == CardType.Land) {
                    landCount ++;
                } else if (card.Type == CardType.Marketplace) {
                    marketplaceFound = true;
                }
            }
            return (marketplaceFound) ? landCount * 2 : landCount;
        }
    }
}
