/*
 * Records the card moves, container changes and player deaths gathered for one clean-up step. Each
 * transferred card has an origin and a destination location pair, held in two dictionaries keyed
 * by card. AddCardTransfer and RemoveCardTransferForCard always change both dictionaries together,
 * so their key sets stay equal. Containers and killed players are kept in lists that skip
 * duplicates. The manifest is saved and restored through ModelArchive, and LinkWithMatch
 * afterwards swaps its card and player references for the ones the linker finds.
 */
using System;
using System.Collections.Generic;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class CleanUpManifest : IMatchLinkable, IModelArchivable
    {
        /// <summary>
        /// Keyed by card and holding the same cards as cardDestinations, since adding and removing
        /// a transfer always updates both.
        /// </summary>
        protected Dictionary<ICard, CleanUpManifestLocationPair> cardOrigins;
        protected Dictionary<ICard, CleanUpManifestLocationPair> cardDestinations;
        protected List<CleanUpManifestLocationPair> assembledContainers;
        protected List<CleanUpManifestLocationPair> dissolvedContainers;
        /// <summary>
        /// Kept free of duplicates by AddKilledPlayer, as judged by the list's Contains.
        /// </summary>
        protected List<IPlayer> killedPlayers;

        public CleanUpManifest()
        {
            cardOrigins = new Dictionary<ICard, CleanUpManifestLocationPair>();
            cardDestinations = new Dictionary<ICard, CleanUpManifestLocationPair>();
            assembledContainers = new List<CleanUpManifestLocationPair>();
            dissolvedContainers = new List<CleanUpManifestLocationPair>();
            killedPlayers = new List<IPlayer>();
        }

        /// <summary>
        /// Each location pair is rebuilt through the pair's copy constructor, so the copy holds its
        /// own pair objects, while the card and player objects themselves are shared with other.
        /// </summary>
        public CleanUpManifest(CleanUpManifest other)
        {
            cardOrigins = new Dictionary<ICard, CleanUpManifestLocationPair>();
            foreach (KeyValuePair<ICard, CleanUpManifestLocationPair> pair in other.cardOrigins)
            {
                cardOrigins[pair.Key] = new CleanUpManifestLocationPair(pair.Value);
            }

            cardDestinations = new Dictionary<ICard, CleanUpManifestLocationPair>();
            foreach (KeyValuePair<ICard, CleanUpManifestLocationPair> pair in other.cardDestinations)
            {
                cardDestinations[pair.Key] = new CleanUpManifestLocationPair(pair.Value);
            }

            assembledContainers = new List<CleanUpManifestLocationPair>();
            foreach (CleanUpManifestLocationPair elem in other.assembledContainers)
            {
                assembledContainers.Add(new CleanUpManifestLocationPair(elem));
            }

            dissolvedContainers = new List<CleanUpManifestLocationPair>();
            foreach (CleanUpManifestLocationPair elem in other.dissolvedContainers)
            {
                dissolvedContainers.Add(new CleanUpManifestLocationPair(elem));
            }

            killedPlayers = new List<IPlayer>();
            foreach (IPlayer elem in other.killedPlayers)
            {
                killedPlayers.Add(elem);
            }
        }

        /// <summary>
        /// Leaves every field null; UnarchiveObject calls this constructor through Activator and
        /// then calls DecodeWithArchive, which fills the fields, because this class does not
        /// implement IMinimizable.
        /// </summary>
        public CleanUpManifest(ModelArchive archive)
        {
        }

        /// <summary>
        /// The card-keyed dictionaries use complex-dictionary encoding, so "o" is stored as
        /// "$keys_o" and "$values_o", joined by each card's GUID. List elements become reference
        /// dictionaries and are archived themselves; an element that is neither primitive nor
        /// IModelArchivable throws.
        /// </summary>
        public void EncodeWithArchive(ModelArchive archive)
        {
            archive.EncodeComplexDictionaryForKey<ICard, CleanUpManifestLocationPair>("o", cardOrigins);
            archive.EncodeComplexDictionaryForKey<ICard, CleanUpManifestLocationPair>("d", cardDestinations);
            archive.EncodeListForKey<CleanUpManifestLocationPair>("ac", assembledContainers);
            archive.EncodeListForKey<CleanUpManifestLocationPair>("dc", dissolvedContainers);
            archive.EncodeListForKey<IPlayer>("p", killedPlayers);
        }

        /// <summary>
        /// Keys must match EncodeWithArchive. The cards restored here are the instances the archive
        /// built, and LinkWithMatch is what maps them onto the linker's cards.
        /// </summary>
        public void DecodeWithArchive(ModelArchive archive)
        {
            cardOrigins = archive.DecodeComplexDictionaryForKey<ICard, CleanUpManifestLocationPair>("o");
            cardDestinations = archive.DecodeComplexDictionaryForKey<ICard, CleanUpManifestLocationPair>("d");
            assembledContainers = archive.DecodeListForKey<CleanUpManifestLocationPair>("ac");
            dissolvedContainers = archive.DecodeListForKey<CleanUpManifestLocationPair>("dc");
            killedPlayers = archive.DecodeListForKey<IPlayer>("p");
        }

        /// <summary>
        /// A dictionary key cannot be replaced in place, and changing a dictionary while
        /// enumerating it throws, so each card dictionary is rebuilt into tmp under the card
        /// FindCard returns. Add throws if two stored cards map to the same found card. The
        /// location pairs themselves are linked in place.
        /// </summary>
        public virtual void LinkWithMatch(MatchLinker linker)
        {
            Dictionary<ICard, CleanUpManifestLocationPair> tmp;

            tmp = new Dictionary<ICard, CleanUpManifestLocationPair>();
            foreach (ICard copiedCard in cardOrigins.Keys)
            {
                CleanUpManifestLocationPair location = cardOrigins[copiedCard];
                location.LinkWithMatch(linker);
                tmp.Add(linker.FindCard(copiedCard), location);
            }
            cardOrigins = tmp;

            tmp = new Dictionary<ICard, CleanUpManifestLocationPair>();
            foreach (ICard copiedCard in cardDestinations.Keys)
            {
                CleanUpManifestLocationPair location = cardDestinations[copiedCard];
                location.LinkWithMatch(linker);
                tmp.Add(linker.FindCard(copiedCard), location);
            }
            cardDestinations = tmp;

            foreach (CleanUpManifestLocationPair elem in assembledContainers)
            {
                elem.LinkWithMatch(linker);
            }

            foreach (CleanUpManifestLocationPair elem in dissolvedContainers)
            {
                elem.LinkWithMatch(linker);
            }

            // An index loop lets each player be replaced in its slot, which a foreach over the
            // list would not allow.
            for (int i = 0; i < killedPlayers.Count; ++i)
            {
                killedPlayers[i] = linker.FindPlayer(killedPlayers[i]);
            }
        }

        /// <summary>
        /// Lets the card change owner between origin and destination; the overload below uses one
        /// player for both ends.
        /// </summary>
        public void AddCardTransfer(ICard card, IPlayer originPlayer, object origin, IPlayer destinationPlayer, object destination)
        {
            CleanUpManifestLocationPair originLocation = new CleanUpManifestLocationPair(originPlayer, origin);
            CleanUpManifestLocationPair destinationLocation = new CleanUpManifestLocationPair(destinationPlayer, destination);
            AddCardTransfer(card, originLocation, destinationLocation);
        }

        public void AddCardTransfer(ICard card, IPlayer player, object origin, object destination)
        {
            CleanUpManifestLocationPair originLocation = new CleanUpManifestLocationPair(player, origin);
            CleanUpManifestLocationPair destinationLocation = new CleanUpManifestLocationPair(player, destination);
            AddCardTransfer(card, originLocation, destinationLocation);
        }

        /// <summary>
        /// Only cardOrigins is checked, which is enough while both dictionaries share keys. A
        /// second transfer for the same card throws rather than overwriting, and a null card makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public void AddCardTransfer(
            ICard card,
            CleanUpManifestLocationPair origin,
            CleanUpManifestLocationPair destination
        )
        {
            if (cardOrigins.ContainsKey(card))
            {
                throw new Exception("Unable to transfer card already being transfered: " + card.Type);
            }

            cardOrigins[card] = origin;
            cardDestinations[card] = destination;
        }

        /// <summary>
        /// Throws for a card with no recorded transfer; otherwise drops the card from both
        /// dictionaries, so it can be transferred again.
        /// </summary>
        public void RemoveCardTransferForCard(ICard card)
        {
            if (!cardOrigins.ContainsKey(card))
            {
                throw new Exception("Unable to remove card not already being transfered: " + card.Type);
            }

            cardOrigins.Remove(card);
            cardDestinations.Remove(card);
        }

        /// <summary>
        /// Returns a new list in the dictionary's enumeration order; changing that list leaves the
        /// manifest unchanged.
        /// </summary>
        public List<ICard> TransferedCards()
        {
            return new List<ICard>(cardOrigins.Keys);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a card with no recorded transfer, as do the three
        /// lookups below.
        /// </summary>
        public OrtusLocation OriginForCard(ICard card)
        {
            return cardOrigins[card].Location;
        }

        public OrtusLocation DestinationForCard(ICard card)
        {
            return cardDestinations[card].Location;
        }

        public IPlayer OriginPlayerForCard(ICard card)
        {
            return cardOrigins[card].Player;
        }

        public IPlayer DestinationPlayerForCard(ICard card)
        {
            return cardDestinations[card].Player;
        }

        /// <summary>
        /// Duplicates are judged by the pair type's Equals, so whether two separately built pairs
        /// for the same owner and container count as one depends on that type.
        /// </summary>
        public void AddAssembledContainers(CleanUpManifestLocationPair container)
        {
            if (!assembledContainers.Contains(container))
            {
                assembledContainers.Add(container);
            }
        }

        public void AddAssembledContainers(IPlayer owner, object container)
        {
            CleanUpManifestLocationPair pair = new CleanUpManifestLocationPair(owner, container);
            AddAssembledContainers(pair);
        }

        /// <summary>
        /// Returns a copy of the list, but the pairs inside are the manifest's own objects.
        /// </summary>
        public List<CleanUpManifestLocationPair> AssembledContainers()
        {
            return new List<CleanUpManifestLocationPair>(assembledContainers);
        }

        public void AddDissolvedContainers(CleanUpManifestLocationPair container)
        {
            if (!dissolvedContainers.Contains(container))
            {
                dissolvedContainers.Add(container);
            }
        }

        public void AddDissolvedContainers(IPlayer owner, object container)
        {
            CleanUpManifestLocationPair pair = new CleanUpManifestLocationPair(owner, container);
            AddDissolvedContainers(pair);
        }

        public List<CleanUpManifestLocationPair> DissolvedContainers()
        {
            return new List<CleanUpManifestLocationPair>(dissolvedContainers);
        }

        public void AddKilledPlayer(IPlayer player)
        {
            if (!killedPlayers.Contains(player))
            {
                killedPlayers.Add(player);
            }
        }

        public List<IPlayer> KilledPlayers()
        {
            return new List<IPlayer>(killedPlayers);
        }
    }
}
