/*
 * Pairs a card with the place it came from, wrapped in an OrtusLocation built from a GameLocation,
 * fief or army leader. The copy constructor rebinds a pair to another match: it rebuilds the
 * origin against that match, then searches only that origin for a card with the same GUID,
 * throwing if the origin kind is unsupported or nothing matches. LinkWithMatch rebinds in place
 * through a MatchLinker instead. Card and origin are archived as nested models under "c" and "o".
 */
using System;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class CardOriginPair : IMatchLinkable, IModelArchivable
    {
        public CardOriginPair(ICard card, OrtusLocation origin)
        {
            Card = card;
            Origin = origin;
        }

        public CardOriginPair(ICard card, GameLocation location) : this(card, new OrtusLocation(location))
        {
        }

        public CardOriginPair(ICard card, IFief fief) : this(card, new OrtusLocation(fief))
        {
        }

        public CardOriginPair(ICard card, IArmyLeader leader) : this(card, new OrtusLocation(leader))
        {
        }

        public CardOriginPair(IMatch match, CardOriginPair other)
        {
            // The origin is rebuilt first because the card search below reads Origin, not
            // other.Origin.
            if (other.Origin == null)
            {
                Origin = null;
            }
            else
            {
                Origin = new OrtusLocation(match, other.Origin);
            }
            
            if (other.Card == null)
            {
                Card = null;
            }
            else
            {
                // Only the GUID is carried over; every branch compares it against cards owned by
                // the target match.
                string guid = other.Card.GUID;
                ICard card = null;
            
                // with no origin to search, the card is looked up across the match, as linking does
                if (Origin == null)
                {
                    card = new MatchLinker(match).FindCard(other.Card);
                }
                // if the origin is a game location, it's some kind of center
                else if (Origin.WrappedLocation is GameLocation)
                {
                    switch ((GameLocation)Origin.WrappedLocation)
                    {
                        // if from hand, iterate players and their hands
                        case GameLocation.Hand:
                        {
                            // The outer loop stops once a card is found, while the inner break
                            // only leaves the current hand, so a GUID present in two hands
                            // resolves to the earlier player's card.
                            for (int i = 0; i < match.Players.Count && card == null; i++)
                            {
                                var player = match.Players[i];
                                for (int j = 0; j < player.Hand.Count; j++)
                                {
                                    var testCard = player.Hand[j];
                                    if (testCard.GUID.Equals(guid))
                                    {
                                        card = testCard;
                                        break;
                                    }
                                }
                            }
                            
                            break;
                        }
                        
                        case GameLocation.ArmyPool:
                        {
                            for (int i = 0; i < match.Players.Count && card == null; i++)
                            {
                                var player = match.Players[i];
                                for (int j = 0; j < player.ArmyHand.Count; j++)
                                {
                                    var testCard = player.ArmyHand[j];
                                    if (testCard.GUID.Equals(guid))
                                    {
                                        card = testCard;
                                        break;
                                    }
                                }
                            }
                        
                            // Army cards may also sit with the Vikings player, searched only after
                            // every regular player's army hand misses.
                            if (card == null)
                            {
                                for (int j = 0; j < match.VikingsPlayer.ArmyHand.Count; j++)
                                {
                                    var testCard = match.VikingsPlayer.ArmyHand[j];
                                    if (testCard.GUID.Equals(guid))
                                    {
                                        card = testCard;
                                        break;
                                    }
                                }
                            }

                            break;
                        }
                        
                        // for all other cases
                        case GameLocation.Unknown:
                        case GameLocation.AttackCenter:
                        case GameLocation.JoustCenter:
                        case GameLocation.PoliticsCenter:
                        case GameLocation.DeclareJoustBannerArea:
                        case GameLocation.JoustHand:
                        case GameLocation.Towers:
                        case GameLocation.Discard:
                        case GameLocation.Kill:
                        default:
                        {
                            // Every other game location, listed or not, is rejected, so a pair
                            // whose origin is the discard, towers or a center cannot be copied
                            // this way.
                            throw new Exception("tried to handle an unexpected (or unhandled) game location" + other.Origin.WrappedLocation);
                        }
                    }
                }
                // if the location is a fief, it's anchor lord or a property card
                else if (Origin.WrappedLocation is IFief)
                {
                    IFief fief = (IFief)Origin.WrappedLocation;
                    // Checked in the order lord, anchor, properties, with null tests for a fief
                    // lacking a lord or anchor.
                    if (fief.Lord != null && fief.Lord.GUID.Equals(guid))
                    {
                        card = fief.Lord;
                    }
                    else if (fief.Anchor != null && fief.Anchor.GUID.Equals(guid))
                    {
                        card = fief.Anchor;
                    }
                    else
                    {
                        foreach (ICard c in fief.Properties)
                        {
                            if (c.GUID.Equals(guid))
                            {
                                card = c;
                                break;
                            }
                        }
                    }
                }
                // if the location is an army leader, it's a unit or the anchor
                else if (Origin.WrappedLocation is IArmyLeader)
                {
                    IArmyLeader leader = (IArmyLeader)Origin.WrappedLocation;
                    if (leader.Anchor != null && leader.Anchor.GUID.Equals(guid))
                    {
                        card = leader.Anchor;
                    }
                    else
                    {
                        // No break here, so if several slotted armies share the GUID the last one
                        // wins.
                        foreach (ICard c in leader.SlottedArmies)
                        {
                            if (c.GUID.Equals(guid))
                            {
                                card = c;
                            }
                        }
                    }
                }
                else
                {
                    // Origins wrapping anything other than a GameLocation, IFief or IArmyLeader
                    // end here.
                    throw new Exception("tried to handle an unexpected game location " + other.Origin.WrappedLocation);
                }
            
                // Any branch above can finish with card still null, for example a hand origin
                // whose GUID is in no hand; the copy then fails rather than keeping a null Card.
                if (card == null)
                {
                    throw new Exception("could not find card " + other.Card + " in location " + other.Origin.WrappedLocation);
                }
            
                this.Card = card;
            }
        }

        #region IModelArchivable implementation

        /// <summary>
        /// Sets nothing; Card and Origin stay null until DecodeWithArchive runs.
        /// </summary>
        public CardOriginPair(ModelArchive archive)
        {
        }

        #endregion

        #region Properties

        public ICard Card { get; set; }

        public OrtusLocation Origin { get; set; }

        #endregion

        #region IModelArchivable implementation
        public void EncodeWithArchive (ModelArchive archive)
        {
            archive.EncodeEncodableModelForKey ("c", Card);
            archive.EncodeEncodableModelForKey ("o", Origin);
        }

        public void DecodeWithArchive (ModelArchive archive)
        {
            Card = (ICard)archive.DecodeEncodableModelForKey ("c");
            Origin = (OrtusLocation)archive.DecodeEncodableModelForKey ("o");
        }

        #endregion

        #region IMatchLinkable implementation

        public virtual void LinkWithMatch (MatchLinker linker)
        {
            // Swaps the card for the instance the linker finds; the origin is linked only when
            // present, since a pair may have none.
            Card = linker.FindCard(Card);
            if (Origin != null)
            {
                Origin.LinkWithMatch(linker);
            }
        }

        #endregion
    }
}
