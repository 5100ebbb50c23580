/*
 * A main politics action in which the current player plays a treachery card from hand against
 * another player's target. The target is a fief with a lord, an army leader anchored by a
 * mercenary, or that player's hand, and its kind sets the action type. The target is wrapped in an
 * OrtusLocation so it can be archived and relinked. Performing the action only moves the trigger
 * card from the actor's hand to the center cards. The action also serves as a spoils-placement
 * parent, holding spoils and sub-actions whose placed cards make up PlacedSpoils.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1 {
    [MainAction]
    [Serializable]
    public class TreacheryAction : OrtusAction , IPoliticsAction, ISimpleCardAction, ISpoilsPlacementParentAction
    {
        /// <summary>
        /// Cards won by this action. They are exposed read-only through Spoils and added only
        /// through AddSpoils.
        /// </summary>
        private List<ICard> spoils;
        /// <summary>
        /// Sub-actions attached to this action, in the order added. PlacedSpoils is computed from
        /// them.
        /// </summary>
        private List<ISubAction> subActions;
        /// <summary>
        /// Wrapper around the raw target. PoliticsTarget returns the unwrapped object.
        /// </summary>
        private OrtusLocation politicsTarget;

        /// <summary>
        /// The type is computed from the raw target before the body runs, so an unsupported target
        /// throws before any field is set.
        /// </summary>
        public TreacheryAction(IMatch match, IPlayer actor, ICard triggerCard, IPlayer targetPlayer, object politicsTarget) 
            : base(match, actor, TreacheryActionTypeForCard(politicsTarget)) {
            spoils = new List<ICard>();
            subActions = new List<ISubAction>();
            TriggerCard = triggerCard;
            TargetPlayer = targetPlayer;
            this.politicsTarget = new OrtusLocation(politicsTarget);
            WinningPlayer = actor;

            // Only a lord target stores the fief's current lord card in TargetLord. The other
            // types leave it unset.
            if (Type.Equals(ActionType.TreacheryLord)) {
                TargetLord = ((IFief)this.politicsTarget.WrappedLocation).Lord;
            }

        }

        /// <summary>
        /// Copies into the given match by GUID: the trigger card from the actor's hand, the target
        /// player from the match's players, and the target through OrtusLocation's match-aware
        /// constructor. Spoils and sub-actions start empty, and WinningPlayer is reset to the actor
        /// rather than copied.
        /// </summary>
        public TreacheryAction(IMatch match, TreacheryAction other) : base(match, other) {
            spoils = new List<ICard>();
            subActions = new List<ISubAction>();
            TriggerCard = Actor.Hand.FirstOrDefault(x => x.GUID.Equals(other.TriggerCard.GUID));
            TargetPlayer = match.Players.FirstOrDefault(x => x.GUID.Equals(other.TargetPlayer.GUID));
            politicsTarget = new OrtusLocation(match,other.politicsTarget);
            if (other.Type.Equals(ActionType.TreacheryLord)) {
                TargetLord = ((IFief)politicsTarget.WrappedLocation).Lord;
            }
            WinningPlayer = Actor;
        }

        public TreacheryAction(ModelArchive archive) : base(archive) {
        }

        public ICard TriggerCard { get; set; }

        public ICard TargetLord { get; set; }

        public IPlayer TargetPlayer { get; set; }

        public ResignPoliticsBattleAction ResignAction { get; set; }

        public IPlayer WinningPlayer { get; set; }



        /// <summary>
        /// Tests the target in this order: a fief whose lord is a lord-type card, an army leader
        /// anchored by a mercenary, then GameLocation.Hand. A fief with another lord type, a leader
        /// with another anchor, or any other object falls through to the exception.
        /// </summary>
        public static ActionType TreacheryActionTypeForCard(object politicsTarget) {
            if (politicsTarget is IFief) {
                IFief fief = (IFief)politicsTarget;
                ICard lord = fief.Lord;
                if (lord.Type.IsLordCardType()) {
                    return ActionType.TreacheryLord;
                }
            } else if (politicsTarget is IArmyLeader) {
                IArmyLeader leader = (IArmyLeader)politicsTarget;
                ICard anchor = leader.Anchor;
                if (anchor.Type == CardType.Mercenary) {
                    return ActionType.TreacheryMercenary;
                }
            } else if (politicsTarget is GameLocation && ((GameLocation)politicsTarget).Equals(GameLocation.Hand)) {
                return ActionType.TreacheryPlayer;
            }

            throw new Exception ("Incorrect politics target for treachery: " + politicsTarget);
        }

        /// <summary>
        /// Returns the unwrapped target, or null if the wrapper was never set.
        /// </summary>
        public object PoliticsTarget {
            get {
                if (politicsTarget == null) {
                    return null;
                }
                return politicsTarget.WrappedLocation;
            }
        }

        /// <summary>
        /// Each key here must be read back with the same key in DecodeWithArchive.
        /// </summary>
        public override void EncodeWithArchive(ModelArchive archive) {
            base.EncodeWithArchive(archive);
            archive.EncodeListForKey<ICard>("s",spoils);
            archive.EncodeListForKey<ISubAction>("sa", subActions);
            archive.EncodeEncodableModelForKey("c",TriggerCard);
            archive.EncodeEncodableModelForKey("p",TargetPlayer);
            archive.EncodeEncodableModelForKey("a",ResignAction);
            archive.EncodeEncodableModelForKey("wp", WinningPlayer);
            archive.EncodeEncodableModelForKey("tl", TargetLord);
            archive.EncodeEncodableModelForKey("t", politicsTarget);
        }

        public override void DecodeWithArchive(ModelArchive archive) {
            base.DecodeWithArchive(archive);
            spoils = archive.DecodeListForKey<ICard>("s");
            subActions = archive.DecodeListForKey<ISubAction>("sa");
            TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
            TargetPlayer = (IPlayer)archive.DecodeEncodableModelForKey("p");
            ResignAction = (ResignPoliticsBattleAction)archive.DecodeEncodableModelForKey("a");
            WinningPlayer = (IPlayer)archive.DecodeEncodableModelForKey("wp");
            TargetLord = (ICard)archive.DecodeEncodableModelForKey("tl");
            politicsTarget = (OrtusLocation)archive.DecodeEncodableModelForKey("t");
        }

        public override void LinkWithMatch(MatchLinker linker) {
            base.LinkWithMatch(linker);
            spoils = linker.FindCards(spoils);
            subActions = linker.FindSubActions(subActions);
            TriggerCard = linker.FindCard(TriggerCard);
            TargetPlayer = linker.FindPlayer(TargetPlayer);
            ResignAction = (ResignPoliticsBattleAction)linker.FindAction(ResignAction);
            WinningPlayer = linker.FindPlayer(WinningPlayer);
            TargetLord = linker.FindCard(TargetLord);
            // The wrapper is linked in place, unlike the other references, which are reassigned.
            politicsTarget.LinkWithMatch(linker);
        }

        public override bool CanPerformAction () {
            return CanPerformAction (Match, Actor, TriggerCard, TargetPlayer, PoliticsTarget);
        }

        /// <summary>
        /// Only moves the trigger card from hand to center. Nothing here touches the target.
        /// </summary>
        public override void PerformAction () {
            Actor.RemoveCard (TriggerCard);
            Match.AddCenterCard (TriggerCard);
        }

        public ReadOnlyCollection<ISubAction> SubActions {
            get { return subActions.AsReadOnly(); }
        }

        public void AddSubAction(ISubAction action) {
            subActions.Add(action);
        }

        public ReadOnlyCollection<ICard> Spoils {
            get { return spoils.AsReadOnly(); }
        }

        public void AddSpoils(ICard card) {
            spoils.Add(card);
        }

        /// <summary>
        /// Computed on every read. A card counts as placed when an ISpoilsPlacementSubAction among
        /// the sub-actions reports it as its PlacedSpoil and it is one of this action's spoils, so
        /// placed cards that are not spoils here are ignored.
        /// </summary>
        public ReadOnlyCollection<ICard> PlacedSpoils {
            get {
                List<ICard> placedSpoils = new List<ICard>();
                foreach (IOrtusAction subAction in subActions) {
                    if (subAction is ISpoilsPlacementSubAction) {
                        if (spoils.Contains(((ISpoilsPlacementSubAction)subAction).PlacedSpoil)) {
                            placedSpoils.Add (((ISpoilsPlacementSubAction)subAction).PlacedSpoil);
                        }
                    }
                }
                return placedSpoils.AsReadOnly();
            }
        }

        /// <summary>
        /// Every spoil may be placed, so the limit is the spoil count. With 3 spoils, CanPlaceSpoil
        /// allows up to 3 placements.
        /// </summary>
        public int PlaceableLimit {
            get { return spoils.Count; }
        }

        /// <summary>
        /// A card can be placed only if it is a spoil, is not already placed, and one more
        /// placement stays within the limit.
        /// </summary>
        public bool CanPlaceSpoil(ICard card) {
            if (!Spoils.Contains (card)) {
                return false;
            }

            if (PlacedSpoils.Contains (card)) {
                return false;
            }

            if ((PlacedSpoils.Count + 1) > PlaceableLimit) {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Under tournament rules treachery is blocked until two full rounds are done. Then a
        /// target player must exist, the actor must be current with no main action yet, the card
        /// must be a treachery card in hand, the turn must be idle, and the target must be another
        /// player. Finally the target must fit its kind: a hand target needs a non-empty hand, a
        /// fief needs a lord and must belong to the target player, and a leader needs a mercenary
        /// anchor and must belong to the target player. Anything else is rejected.
        /// </summary>
        public static bool CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard, IPlayer targetPlayer, object politicsTarget) {
            if (match.IsTournamentRules && !match.AreTwoFullRoundsOfTurnsCompleted()) {
                return false;
            }

            if (targetPlayer == null) {
                return false;
            }

            if (!match.CurrentPlayer ().Equals (actor)) {
                return false;
            }

            if (match.CurrentTurn ().HasHadMainAction()) {
                return false;
            }

            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type)) {
                return false;
            }

            if (!actor.Hand.Contains(triggerCard)) {
                return false;
            }

            if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) {
                return false;
            }

            if (actor.Equals(targetPlayer)) {
                return false;
            }

            if (politicsTarget is GameLocation && ((GameLocation)politicsTarget).Equals(GameLocation.Hand)) {
                if (targetPlayer == actor) {
                    return false;
                }
                if (targetPlayer.Hand.Count == 0) {
                    return false;
                }
            } else if (politicsTarget is IFief) {
                IFief fief = (IFief)politicsTarget;
                ICard lordCard = fief.Lord;
                if (lordCard == null) {
                    return false;
                }
                if (!targetPlayer.Fiefs.Contains(fief)) {
                    return false;
                }
            } else if(politicsTarget is IArmyLeader) {
                IArmyLeader leader = (IArmyLeader)politicsTarget;
                ICard anchor = leader.Anchor;
                if (anchor.Type != CardType.Mercenary) {
                    return false;
                }
                if (!targetPlayer.ArmyLeaders.Contains(leader)) {
                    return false;
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one candidate per valid target across every living player except the current one,
        /// checking army leaders, then hand, then fiefs. The tournament check is repeated first so
        /// no targets are scanned before two rounds have passed.
        /// </summary>
        public static List<IOrtusAction> PossibleActions (IMatch match, IPlayer currentPlayer, ICard card) {
            if (match.IsTournamentRules && !match.AreTwoFullRoundsOfTurnsCompleted()) {
                return new List<IOrtusAction>();
            }

            List<IOrtusAction> possibleActions = new List<IOrtusAction> ();
            foreach (IPlayer player in match.LivingPlayers) {
                if (player.Equals (currentPlayer)) { continue;}
                foreach (IArmyLeader leader in player.ArmyLeaders) {
                    if (CanPerformAction(match, currentPlayer, card,player,leader)) {
                        possibleActions.Add(new TreacheryAction(match, currentPlayer, card, player, leader));
                    }
                }
                // An empty hand skips the full check, which would reject it anyway.
                if (player.Hand.Count > 0) {
                    if (CanPerformAction(match, currentPlayer, card, player, GameLocation.Hand)) {
                        possibleActions.Add(new TreacheryAction(match, currentPlayer, card, player, GameLocation.Hand));
                    }
                }
                foreach (IFief fief in player.Fiefs) {
                    if (CanPerformAction(match, currentPlayer, card, player, fief)) {
                        possibleActions.Add(new TreacheryAction(match, currentPlayer, card, player, fief));
                    }
                }
            }
            return possibleActions;
        }

        /// <summary>
        /// Only treachery cards can trigger this action.
        /// </summary>
        public static List<CardType> PossibleTriggerCardTypes() {
            List<CardType> cards = new List<CardType> ();
            cards.Add (CardType.Treachery);
            return cards;
        }
    }
}
