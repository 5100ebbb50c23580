/*
 * Keeps a list of banner cards under a generated GUID, lets callers add non-null cards and remove
 * present ones, and archives both under "g" and "c". The ModelArchive constructor leaves the list
 * null until DecodeWithArchive fills it.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class BannersContainer : IBannersContainer
    {
        #region CoreElements

        private List<ICard> bannerCards;

        #endregion

        #region Instantiation

        public BannersContainer(List<ICard> cards)
        {
            GUID = GUIDGenerator.NewGuid();
            // The caller's list is stored by reference, not copied, so later changes through
            // either reference show in both.
            bannerCards = cards;
        }

        #endregion

        #region IModelArchivable implementation

        public BannersContainer(ModelArchive archive)
        {
        }

        #endregion

        #region IGloballyIdentifiable implementation

        public string GUID { get; set; }

        #endregion

        #region IModelArchivable implementation

        public void EncodeWithArchive(ModelArchive archive)
        {
            archive.EncodeStringForKey("g", GUID);
            archive.EncodeListForKey<ICard>("c", bannerCards);
        }

        public void DecodeWithArchive(ModelArchive archive)
        {
            GUID = archive.DecodeStringForKey("g");
            bannerCards = archive.DecodeListForKey<ICard>("c");
        }

        #endregion

        #region IBannersContainer implementation

        public ReadOnlyCollection<ICard> BannerCards
        {
            get
            {
                return bannerCards.AsReadOnly();
            }
        }

        public void AddBanner(ICard card)
        {
            if (card == null)
            {
                throw new ArgumentException("Can't add a null card");
            }
            bannerCards.Add(card);
        }

        public void RemoveBanner(ICard card)
        {
            // Membership uses Equals, so for Card an instance with the same GUID counts as
            // present.
            if (!bannerCards.Contains(card))
            {
                throw new Exception("tried to remove a card that wasn't there");
            }

            bannerCards.Remove(card);
        }

        #endregion
    }
}
