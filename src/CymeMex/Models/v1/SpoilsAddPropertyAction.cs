/*
 * Moves a property card won as spoils (marketplace, church, cathedral or land) from the match's
 * center cards into one of the acting player's fiefs, as a sub-action of a spoils-placement parent
 * action. The static helpers validate a placement, list one candidate per fief, and decide whether
 * the placement can be made automatically. When it can, AutomaticAction builds that placement for
 * the actor's first fief. Instances are copied into a match by GUID, or decoded from an archive
 * and then passed through LinkWithMatch, which swaps the decoded references for the match's own
 * objects.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1 {
    [Serializable]
    public class SpoilsAddPropertyAction : OrtusAction , ISimpleCardAction, ISpoilsPlacementSubAction
    {
        /// <summary>
        /// AddPropertyActionTypeForCard runs first, inside the base call, so a card outside the
        /// four property types throws there before the body's own type check is reached.
        /// </summary>
        public SpoilsAddPropertyAction(IMatch match, IPlayer actor, ICard card, IFief fief, ISpoilsPlacementParentAction parentAction) 
            : base(match, actor, AddPropertyActionTypeForCard(card.Type)){

            if (!PossibleTriggerCardTypes().Contains(card.Type)) {
                throw new InvalidCardUsedForActionException("Unable to create SpoilsAddPropertyAction with non-property card");
            } else {
                TriggerCard = card;
                TargetFief = fief;
                ParentAction = parentAction;
            }

        }

        /// <summary>
        /// Rebinds the copy to the given match by GUID: the parent comes from the current turn's
        /// actions, the card from the center cards and the fief from the actor's fiefs. Any of
        /// these that is not found is left null, as FirstOrDefault returns null.
        /// </summary>
        public SpoilsAddPropertyAction(IMatch match, SpoilsAddPropertyAction other) : base(match, other) {
            ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
            TriggerCard = match.CenterCards.FirstOrDefault(x => x.GUID.Equals(other.TriggerCard.GUID));
            TargetFief = Actor.Fiefs.FirstOrDefault(x => x.GUID.Equals(other.TargetFief.GUID));
        }

        public SpoilsAddPropertyAction(ModelArchive archive) : base(archive) {
        }

        public ICard TriggerCard { get; set; }

        public IFief TargetFief { get; set; }

        public IParentAction ParentAction { get; set; }

        /// <summary>
        /// Exposed through ISpoilsPlacementSubAction. A parent such as TreacheryAction counts a
        /// card as placed when it is the PlacedSpoil of one of its sub-actions.
        /// </summary>
        public ICard PlacedSpoil {
            get { return TriggerCard; }
        }

        public override void EncodeWithArchive(ModelArchive archive) {
            base.EncodeWithArchive(archive);
            // Each key here must be read back with the same key in DecodeWithArchive, in the same
            // order of calls.
            archive.EncodeEncodableModelForKey("c",TriggerCard);
            archive.EncodeEncodableModelForKey("a",ParentAction);
            archive.EncodeEncodableModelForKey("f", TargetFief);
        }

        public override void DecodeWithArchive(ModelArchive archive) {
            base.DecodeWithArchive(archive);
            TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
            ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
            TargetFief = (IFief)archive.DecodeEncodableModelForKey("f");
        }
        
        public override void LinkWithMatch(MatchLinker linker) {
            base.LinkWithMatch(linker);
            // Replaces each decoded reference with the match's corresponding object, so that
            // PerformAction later changes the match's own cards and fiefs.
            ParentAction = (IParentAction) linker.FindAction(ParentAction);
            TriggerCard = linker.FindCard(TriggerCard);
            TargetFief = linker.FindFief(TargetFief);
        }



        public override bool CanPerformAction () {
            // The stored parent must also implement ISpoilsPlacementParentAction, or this cast
            // throws.
            return CanPerformAction(Match, Actor, TriggerCard, TargetFief, (ISpoilsPlacementParentAction)ParentAction);
        }

        /// <summary>
        /// Nothing is checked here. The card is added to the fief first and then removed from the
        /// center cards.
        /// </summary>
        public override void PerformAction () {
            TargetFief.AddProperty (TriggerCard);
            Match.RemoveCenterCard (TriggerCard);
        }

        /// <summary>
        /// Maps the four property card types to their add-property action types. For example,
        /// CardType.Church gives ActionType.AddChurch, and any other type throws.
        /// </summary>
        public static ActionType AddPropertyActionTypeForCard(CardType type) {
            switch (type) {
            case CardType.Marketplace:
                return ActionType.AddMarketplace;
            case CardType.Church:
                return ActionType.AddChurch;
            case CardType.Cathedral:
                return ActionType.AddCathedral;
            case CardType.Land:
                return ActionType.AddLand;
            default:
                throw new InvalidCardUsedForActionException ("Unable to create AddPropertyAction with non-property card");
            }
        }

        /// <summary>
        /// Builds a new list on each call, so a caller can change the result without affecting
        /// other calls.
        /// </summary>
        public static List<CardType> PossibleTriggerCardTypes() {
            List<CardType> types = new List<CardType> ();
            types.Add(CardType.Marketplace);
            types.Add(CardType.Church);
            types.Add(CardType.Cathedral);
            types.Add(CardType.Land);
            return types;
        }

        /// <summary>
        /// All four checks must pass: the actor is the match's current player, the card has a
        /// property type, the fief belongs to the actor, and the parent still accepts this card.
        /// TreacheryAction, for example, accepts a card only if it is a spoil, is not yet placed,
        /// and one more placement stays within its limit.
        /// </summary>
        public static bool CanPerformAction(IMatch match, IPlayer actor, ICard card, IFief fief, ISpoilsPlacementParentAction parentAction) {
            if (!match.CurrentPlayer ().Equals (actor)) {
                return false;
            }

            if (!PossibleTriggerCardTypes().Contains(card.Type)) {
                return false;
            }

            if (!actor.Fiefs.Contains(fief)) {
                return false;
            }

            if (!parentAction.CanPlaceSpoil(card)) {
                return false;
            }


            return true;
        }

        /// <summary>
        /// True when at least one of the actor's fiefs passes the full check. An actor with no
        /// fiefs gives false.
        /// </summary>
        public static bool CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard, ISpoilsPlacementParentAction parentAction) {
            foreach (IFief fief in actor.Fiefs) {
                if(CanPerformAction(match, actor, triggerCard, fief, parentAction)) {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// One candidate action per fief that passes the check, in fief order. The list is empty if
        /// no fief passes.
        /// </summary>
        public static List<IOrtusAction> PossibleActions (IMatch match, IPlayer actor, ICard triggerCard, ISpoilsPlacementParentAction parentAction) {
            List<IOrtusAction> possibleActions = new List<IOrtusAction> ();
            foreach (IFief fief in actor.Fiefs) {
                if (CanPerformAction (match, actor, triggerCard, fief, parentAction)) {
                    possibleActions.Add (new SpoilsAddPropertyAction (match, actor, triggerCard, fief,parentAction));
                }
            }
            return possibleActions;
        }

        /// <summary>
        /// Automatic only when unplaced spoils or ransom spoils exist, the actor has exactly one
        /// fief, and every such card has a property type. Beyond that, one of three things must
        /// hold: a ransom spoil remains, all unplaced spoils fit in the remaining room, or they all
        /// share one type. Example: a limit of 2 with 1 placed and unplaced Church and Land gives 2
        /// &gt; 1 and mixed types, so false. With two Lands instead, it is true.
        /// </summary>
        public static bool IsActionAutomatic(IPlayer actor, ISpoilsPlacementParentAction parentAction) {
            bool isAutomatic = false;
            // Unplaced spoils are the parent's spoils minus those already placed through its
            // sub-actions.
            List<ICard> availableSpoils = parentAction.Spoils.Where(x => !parentAction.PlacedSpoils.Contains(x)).ToList();
            List<ICard> availableRansomSpoils = new List<ICard>();
            // Only an AttackAction has ransom spoils. For any other parent the ransom list stays
            // empty.
            if (parentAction is AttackAction) {
                AttackAction action = (AttackAction)parentAction;
                availableRansomSpoils = action.RansomSpoils.Where(
                    x => !action.PlacedRansomSpoils.Contains(x)
                ).ToList();
            }

            List<ICard> allSpoilsForProperties = new List<ICard>();
            allSpoilsForProperties.AddRange(availableSpoils);
            allSpoilsForProperties.AddRange(availableRansomSpoils);

            if (allSpoilsForProperties.Count > 0) {
                //The spoils cannot be bribes
                if (actor.Fiefs.Count == 1) {
                    if (!allSpoilsForProperties.Any(x => !x.Type.IsPropertyType())) {
                        if (availableRansomSpoils.Count > 0) {
                            //There is a property card in ransom, so it is automatic
                            isAutomatic = true;
                        }
                        else {
                            if (availableSpoils.Count <= parentAction.PlaceableLimit - parentAction.PlacedSpoils.Count) {
                                //You have the room to place all cards in spoils, so it is automatic
                                isAutomatic = true;
                            }
                            else {
                                // availableSpoils cannot be empty here, because the combined list
                                // is non-empty and the ransom list is empty.
                                CardType firstPropertyType = availableSpoils[0].Type;
                                if (!availableSpoils.Any(x => !x.Type.Equals(firstPropertyType))) {
                                    //All remaining items are the same property type, so it is automatic
                                    isAutomatic = true;
                                }
                            }
                        }
                    }
                }
            }
            return isAutomatic;
        }

        /// <summary>
        /// Chooses an unplaced ransom spoil first, then an unplaced regular spoil, and targets the
        /// actor's first fief. Returns null when nothing is left. IsActionAutomatic reports true
        /// only for an actor with a single fief, so in that case the first fief is the only choice.
        /// </summary>
        public static SpoilsAddPropertyAction AutomaticAction (IPlayer actor, ISpoilsPlacementParentAction parentAction) {
            ICard card = null;
            List<ICard> availableSpoils = parentAction.Spoils.Where(x => !parentAction.PlacedSpoils.Contains(x)).ToList();
            List<ICard> availableRansomSpoils = new List<ICard>();
            if (parentAction is AttackAction) {
                AttackAction action = (AttackAction)parentAction;
                availableRansomSpoils = action.RansomSpoils.Where(
                    x => !action.PlacedRansomSpoils.Contains(x)
                ).ToList();
            }
            if (availableRansomSpoils.Count > 0) {
                card = availableRansomSpoils[0];
            } else if(availableSpoils.Count > 0) {
                card = availableSpoils[0];
            }

            if (card != null) {
                return new SpoilsAddPropertyAction(parentAction.Match, actor, card, actor.Fiefs[0], parentAction);
            } else {
                return null;
            }
        } 
    }
}
