/*
 * Models a King or Mercenary card that leads a capped number of army cards. The public
 * constructors reject any other anchor type and derive the cap from it: a King gets one slot per
 * other player, a Mercenary gets one. SlotArmy asks CanSlotArmy before adding, and RemoveArmy
 * needs the card to be present. The ModelArchive constructor sets nothing, so the fields stay null
 * or zero until DecodeWithArchive reads back the four keys that EncodeWithArchive writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class ArmyLeader : IArmyLeader
    {
        #region CoreElements

        /// <summary>
        /// Armies slotted under this leader; SlotArmy refuses to grow it once its count reaches
        /// armySlotCount.
        /// </summary>
        private List<ICard> slottedArmies;
        private ICard anchor;
        private int armySlotCount;

        #endregion

        #region Instantiation

        public ArmyLeader(ICard card, IMatch match) : this(GUIDGenerator.NewGuid(), card, match)
        {
        }

        public ArmyLeader(string guid, ICard card, IMatch match)
        {
            GUID = guid;

            if (card.Type != CardType.Mercenary && card.Type != CardType.King)
            {
                throw new Exception("invalid card type for army leader creation");
            }

            if (card.Type == CardType.King)
            {
                // One slot per other player: in a four-player match a King leads 3 armies, in a
                // two-player match 1.
                this.armySlotCount = match.Players.Count - 1;
            }
            else if (card.Type == CardType.Mercenary)
            {
                this.armySlotCount = 1;
            }
            anchor = card;
            slottedArmies = new List<ICard>();
        }

        #endregion

        #region IModelArchivable implementation

        public ArmyLeader(ModelArchive archive)
        {
        }

        #endregion

        #region IMinimizeable implementation

        public string GUID { get; set; }

        #endregion

        #region IModelArchivable implementation

        public void EncodeWithArchive(ModelArchive archive)
        {
            archive.EncodeStringForKey("g", GUID);
            archive.EncodeEncodableModelForKey("a", Anchor);
            archive.EncodeIntForKey("c", armySlotCount);
            archive.EncodeListForKey<ICard>("s", slottedArmies);
        }

        public void DecodeWithArchive(ModelArchive archive)
        {
            GUID = archive.DecodeStringForKey("g");
            anchor = (ICard)archive.DecodeEncodableModelForKey("a");
            armySlotCount = archive.DecodeIntForKey("c");
            slottedArmies = archive.DecodeListForKey<ICard>("s");
        }

        #endregion

        #region IArmyLeader implementation

        public ICard Anchor
        {
            get
            {
                return anchor;
            }
        }

        public void SetAnchor(ICard card)
        {
            anchor = card;
        }

        public int MaxSlottedArmies()
        {
            return armySlotCount;
        }

        public ReadOnlyCollection<ICard> SlottedArmies
        {
            get
            {
                // A read-only view over the live list, so callers see later slotting but cannot
                // add or remove through it.
                return slottedArmies.AsReadOnly();
            }
        }

        public bool CanSlotArmy()
        {
            // Full exactly when the count equals the cap; a King in a one-player match has cap 0
            // and is full from the start.
            if (SlottedArmies.Count == MaxSlottedArmies())
            {
                return false;
            }

            return true;
        }

        public void SlotArmy(ICard card)
        {
            // The capacity check runs first, so a full leader throws the generic Exception even
            // when the card is also null.
            if (!CanSlotArmy())
            {
                throw new Exception("cannot add army to full army leader");
            }
            if (card == null)
            {
                throw new ArgumentException("Cannot slot a null card");
            }

            slottedArmies.Add(card);
        }

        public void RemoveArmy(ICard card)
        {
            // Contains and Remove match through Equals, which for Card compares GUIDs, so a
            // different instance with the same GUID is found and removed.
            if (!slottedArmies.Contains(card))
            {
                throw new Exception("tried to remove a card that wasn't there");
            }

            slottedArmies.Remove(card);
        }

        #endregion
    }
}
