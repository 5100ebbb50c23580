/*
 * Collects the cards a player commits to a dukedom attack, each paired with the location it came
 * from, and decides which cards may join. Callers ask CanAdd, or call Add, which checks CanAdd
 * unless forced, for each candidate card. MusterForces then moves every collected card to the
 * match center and takes it out of the hand, army pool, fief or army leader recorded as its
 * origin. The same card-origin list drives Damage and NumberOfPropertiesForceCanSteal. The archive
 * constructor builds an empty shell that DecodeWithArchive fills, and LinkWithMatch then swaps the
 * decoded owner, match and card references for the ones the linker resolves.
 */
using System;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Models;

namespace CymeMex.Models.v1 {
    [System.Serializable]
    public class DukedomMilitaryForce : IMilitaryForce, IMatchLinkable, IModelArchivable {
        /// <summary>
        /// One entry per committed card, remembering where it came from so MusterForces knows what
        /// to remove it from; CanAdd keeps a card from appearing twice unless Add is forced.
        /// </summary>
        List<CardOriginPair> cardOriginPairs;

        /// <summary>
        /// Starts an empty force; both arguments are required and a null one raises
        /// ArgumentNullException.
        /// </summary>
        public DukedomMilitaryForce(IMatch match, IPlayer player) {
            if (match == null)
                throw new ArgumentNullException("Unable to create DukedomMilitaryForce without a match");
            if (player == null)
                throw new ArgumentNullException("Unable to create DukedomMilitaryForce without an actor");

            this.Match = match;
            this.Owner = player;
            this.cardOriginPairs = new List<CardOriginPair>();
        }

        /// <summary>
        /// Copies another force into a different match: the owner is looked up among match.Players
        /// by GUID rather than reused, and each pair is rebuilt against the new match through the
        /// CardOriginPair copy constructor; a null pair in other aborts the copy with
        /// NullReferenceException.
        /// </summary>
        public DukedomMilitaryForce(IMatch match, DukedomMilitaryForce other) {
            this.Owner = SafeLinq.FirstOrDefault<IPlayer>(match.Players, x => x.GUID.Equals(other.Owner.GUID));
            this.Match = match;
            this.cardOriginPairs = new List<CardOriginPair>();
            
            foreach (var pair in other.cardOriginPairs) {
                if (pair == null)
                    throw new NullReferenceException("other contains a null card");
                this.cardOriginPairs.Add(new CardOriginPair(match, pair));
            }
        }

        /// <summary>
        /// Leaves every field unset, including the pair list, so DecodeWithArchive has to run
        /// before any other member is used.
        /// </summary>
        public DukedomMilitaryForce (ModelArchive archive) {
        }

        public IPlayer Owner { 
            get; set;
        }

        public IMatch Match { 
            get; set;
        }

        /// <summary>
        /// Read-only wrapper over the live list, so callers see later Add and Remove calls but
        /// cannot change the list through it.
        /// </summary>
        public ReadOnlyCollection<CardOriginPair> CardOriginPairs {
            get {
                return this.cardOriginPairs.AsReadOnly();
            }
        }

        /// <summary>
        /// Keys c, o and m must match the ones DecodeWithArchive reads.
        /// </summary>
        public void EncodeWithArchive(ModelArchive archive){
            archive.EncodeListForKey<CardOriginPair>(@"c", this.cardOriginPairs);

            archive.EncodeEncodableModelForKey(@"o", this.Owner);
            archive.EncodeEncodableModelForKey(@"m", this.Match);
        }

        public void DecodeWithArchive(ModelArchive archive){
            this.cardOriginPairs = archive.DecodeListForKey<CardOriginPair>(@"c");
            
            this.Owner = (IPlayer)archive.DecodeEncodableModelForKey(@"o");
            this.Match = (IMatch)archive.DecodeEncodableModelForKey(@"m");
        }
        
        /// <summary>
        /// Relinks every pair first, then resolves the owner through the linker and adopts the
        /// linker's match.
        /// </summary>
        public void LinkWithMatch(MatchLinker linker) {            
            foreach (CardOriginPair pair in this.cardOriginPairs) {
                pair.LinkWithMatch(linker);
            }

            this.Owner = linker.FindPlayer(this.Owner);
            this.Match = linker.Match;
        }
        
        /// <summary>
        /// Linear scan using Equals on each pair's card; the origin is ignored, so the same card
        /// counts whatever location it came from.
        /// </summary>
        public bool ContainsCard(ICard card) {
            foreach (CardOriginPair pair in this.cardOriginPairs) {
                if (pair.Card.Equals(card)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This overload and the IFief and IArmyLeader ones below, like the matching Add and Remove
        /// overloads, wrap the location in an OrtusLocation and forward to the OrtusLocation
        /// version.
        /// </summary>
        public bool CanAdd(ICard card, GameLocation location) {
            return CanAdd(card, new OrtusLocation(location));
        }

        public bool CanAdd(ICard card, IFief location) {
            return CanAdd(card, new OrtusLocation(location));
        }

        public bool CanAdd(ICard card, IArmyLeader location) {
            return CanAdd(card, new OrtusLocation(location));
        }

        /// <summary>
        /// Rules per origin: from the hand, a Champion, Monk or Vassal always qualifies, and a
        /// Prince only if no owned fief is ruled by a Prince and the force holds no Prince yet.
        /// From the army pool, a card qualifies only while fewer pool armies are committed than
        /// GetMaximumFieldedArmies allows. From a fief, only the lord of a fief the owner holds
        /// qualifies, and from an army leader only its anchor or a slotted army. Any other card
        /// type from the hand gets false.
        /// </summary>
        public bool CanAdd(ICard card, OrtusLocation origin) {
            //Is card already in this military force?
            if (this.ContainsCard(card)) {
                return false;
            }
            
            if (card == null) {
                return false;       
            }
            
            if (origin.Matches(GameLocation.Hand) && this.Owner.Hand.Contains(card)) {
                if (card.Type == CardType.Champion ||
                    card.Type == CardType.Monk ||
                    card.Type == CardType.Vassal) {
                    return true;
                } else if (card.Type == CardType.Prince) {        
                    //A prince card can only be used if a player has no ruling
                    //princes in their realm and not already added to force
                    foreach (IFief fief in this.Owner.Fiefs) {
                        if (fief.Lord != null) {
                            if (fief.Lord.Type == CardType.Prince) {
                                return false;
                            }
                        }
                    }

                    // Second half of the Prince rule: a Prince already committed from any origin
                    // blocks another.
                    foreach (CardOriginPair pair in this.cardOriginPairs) {
                        if (pair.Card.Type == CardType.Prince) {
                            return false;
                        }
                    }
                        
                    return true;
                }
            } else if (origin.Matches(GameLocation.ArmyPool) &&
                       this.Owner.ArmyHand.Contains(card)) {
                // Counts only army cards that came from the pool, so armies taken from an army
                // leader do not use up the pool allowance. Example: with GetMaximumFieldedArmies
                // returning 2 and one pool army committed, 2 > 1 accepts the card; a third pool
                // army sees 2 > 2 fail.
                int armiesUsed = 0;
                foreach (CardOriginPair pair in this.cardOriginPairs) {
                    if (pair.Card.Type.IsArmyCardType() &&
                        pair.Origin.Matches(GameLocation.ArmyPool)) {
                        armiesUsed++;
                    }
                }
                
                int armyCount = this.Owner.GetMaximumFieldedArmies();
                if (armyCount > armiesUsed) {
                    return true;
                }
            } else if (origin.WrappedLocation is IFief) {
                IFief fief = (IFief)origin.WrappedLocation;               
                // The owner must hold the fief and the card must be its current lord; Lord is
                // null-checked because Equals is called on it.
                if (this.Owner.Fiefs.Contains(fief) && fief.Lord != null && fief.Lord.Equals(card)) {
                    return true;
                }
            } else if (origin.WrappedLocation is IArmyLeader) {
                IArmyLeader armyLeader = (IArmyLeader)origin.WrappedLocation;               
                // Accepts the leader's anchor or any army slotted under it, but only for a leader
                // the owner holds.
                if (this.Owner.ArmyLeaders.Contains(armyLeader)) {
                    if (armyLeader.Anchor != null &&
                        armyLeader.Anchor.Equals(card)) {
                        return true;
                    }

                    if (armyLeader.SlottedArmies.Contains(card)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public void Add(ICard card, GameLocation location, bool isForced = false) {
            Add(card, new OrtusLocation(location), isForced);
        }
        
        public void Add(ICard card, IFief location, bool isForced = false) {
            Add(card, new OrtusLocation(location), isForced);
        }
        
        public void Add(ICard card, IArmyLeader location, bool isForced = false) {
            Add(card, new OrtusLocation(location), isForced);
        }
        
        /// <summary>
        /// Unless isForced is true, a card refused by CanAdd raises a plain Exception and leaves
        /// the list unchanged; a forced add skips every check, the duplicate check included.
        /// </summary>
        public void Add(ICard card, OrtusLocation origin, bool isForced = false) {
            if (!isForced && !CanAdd(card, origin)) {
                throw new Exception("This card cannot be added to this force.");
            }
            this.cardOriginPairs.Add(new CardOriginPair(card, origin));
        }

        public void Remove(ICard card, GameLocation location) {
            Remove(card, new OrtusLocation(location));
        }

        public void Remove(ICard card, IFief location) {
            Remove(card, new OrtusLocation(location));
        }

        public void Remove(ICard card, IArmyLeader location) {
            Remove(card, new OrtusLocation(location));
        }

        /// <summary>
        /// The origin argument is not consulted: every pair holding an equal card is removed, and
        /// nothing happens if none does.
        /// </summary>
        public void Remove(ICard card, OrtusLocation origin) {
            this.cardOriginPairs.RemoveAll(pair => pair.Card.Equals(card));
        }

        /// <summary>
        /// For each pair, the card goes to the match center first, then is taken out of its origin:
        /// a lord card from the hand, an army card from the pool, the lord seat of a fief, the
        /// anchor of an army leader, or a slotted army. A pair matching none of these branches is
        /// only added to the center. The pair list itself is left as it was.
        /// </summary>
        public void MusterForces() {            
            foreach (CardOriginPair pair in this.cardOriginPairs) {
                this.Match.AddCenterCard(pair.Card);
                if (pair.Origin.Matches(GameLocation.Hand) && pair.Card.Type.IsLordCardType()) {
                    this.Owner.RemoveCard(pair.Card);
                } else if (pair.Origin.Matches(GameLocation.ArmyPool) &&
                           pair.Card.Type.IsArmyCardType()) {
                    this.Owner.RemoveArmyCard(pair.Card);
                } else if (pair.Origin.WrappedLocation is IFief) {
                    IFief fief = (IFief)pair.Origin.WrappedLocation;
                    fief.SetLord(null);
                } else if (pair.Origin.WrappedLocation is IArmyLeader &&
                           pair.Card.Type.IsArmyLeaderAnchorType()) {
                    IArmyLeader armyLeader = (IArmyLeader)pair.Origin.WrappedLocation;
                    armyLeader.SetAnchor(null);
                } else if (pair.Origin.WrappedLocation is IArmyLeader &&
                     pair.Card.Type.IsArmyCardType()) {
                    IArmyLeader armyLeader = (IArmyLeader)pair.Origin.WrappedLocation;
                    armyLeader.RemoveArmy(pair.Card);
                }
            }
        }
        
        /// <summary>
        /// Sum of each committed card's TypeDamage; an empty force yields 0.
        /// </summary>
        public int Damage() {
            int damage = 0;
            foreach (CardOriginPair pair in this.cardOriginPairs) {
                damage += pair.Card.Type.TypeDamage();
            }
            return damage;
        }
        
        /// <summary>
        /// At most 2: one for the first Prince that came from a fief and one for the first Vassal
        /// that came from a fief, each loop stopping at its first hit. Example: a Prince from a
        /// fief plus two Vassals from fiefs gives 1 + 1 = 2; Princes or Vassals from the hand add
        /// nothing.
        /// </summary>
        public int NumberOfPropertiesForceCanSteal() {
            int numberCanSteal = 0;
            //What can a dukedom force steal?
            foreach (CardOriginPair pair in this.cardOriginPairs) {
                if (pair.Card.Type == CardType.Prince &&
                    pair.Origin.WrappedLocation is IFief) {
                    numberCanSteal ++;
                    //Only the one from the home fief
                    break;
                }
            }
            foreach (CardOriginPair pair in this.cardOriginPairs) {
                if (pair.Card.Type == CardType.Vassal &&
                    pair.Origin.WrappedLocation is IFief) {
                    numberCanSteal ++;
                    //Only the one from the home fief
                    break;
                }
            }
            
            return numberCanSteal;
        }

        /// <summary>
        /// Returns true as soon as any route to a force exists: an owned fief with a lord, a
        /// lord-type card in the hand, at least one army leader, or a non-empty army hand together
        /// with a Land among some owned fief's properties. An army hand without such a Land is not
        /// enough.
        /// </summary>
        public static bool PlayerCanMusterForce(IMatch match, IPlayer attacker) {

            //Does the attacker have a fief with a lord?
            foreach (IFief fief in attacker.Fiefs) {
                if (fief.Lord != null) {
                    return true;
                }
            }
            
            //Does the attacker have lord cards in the deck?
            foreach (ICard card in attacker.Hand) {
                if (card.Type.IsLordCardType()) {
                    return true;                    
                }
            }

            //Does the attacker have an army leader?
            if (attacker.ArmyLeaders.Count > 0) {
                return true;
            }
            
            //Does the attacker have an army hand?
            if (attacker.ArmyHand.Count > 0) {
                //Is there a land in a fief the attacker owns?
                foreach (IFief fief in attacker.Fiefs) {
                    foreach (ICard possibleLand in fief.Properties) {
                        if (possibleLand.Type == CardType.Land) {
                            return true;
                        }
                    }
                }
            }
            
            //None of these conditions met?
            return false;
        }
    }
}
