/*
 * Sends the spoils left over after a spoils-placement parent has placed as many as it allows to
 * the discard pile of the player whose deck each card came from, taking them out of the match's
 * center cards. CanPerformAction requires the turn state that matches the parent's kind (attack,
 * politics or joust), the active player, a full placement count and a card count equal to the
 * unplaced spoils. For attack parents each move is also recorded in a CleanUpManifest, which is
 * archived and linked along with the action.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1 {
    [Serializable]
    public class SpoilsDiscardCardsAction : OrtusAction, ISubAction
    {		
        /// <summary>
        /// The card list is copied, so later changes to the caller's list do not affect this
        /// action.
        /// </summary>
        public SpoilsDiscardCardsAction(IMatch match, IPlayer actor, ISpoilsPlacementParentAction parentAction, List<ICard> cards) : base(match, actor, ActionType.SpoilsDiscardCards){
            ParentAction = parentAction;
            CardsToDiscard = new List<ICard>(cards);
            Manifest = new CleanUpManifest();
        }

        /// <summary>
        /// Each card is found by GUID among the new match's center cards. A missing card throws,
        /// while a missing parent is left null. The manifest starts empty instead of copying the
        /// other action's entries.
        /// </summary>
        public SpoilsDiscardCardsAction(IMatch match, SpoilsDiscardCardsAction other) : base(match, other) {
            ParentAction = (IParentAction)match.CurrentTurn ().Actions.FirstOrDefault (x => x.GUID.Equals (other.ParentAction.GUID));
            CardsToDiscard = new List<ICard> ();
            foreach (ICard cardToDiscard in other.CardsToDiscard) {
                ICard card = null;
                foreach (ICard centerCard in Match.CenterCards) {
                    if (centerCard.GUID.Equals (cardToDiscard.GUID)) {
                        card = centerCard;
                        break;
                    }
                }
                if (card != null) {
                    CardsToDiscard.Add (card);
                } else {
                    throw new Exception ("could not find local version of card " + cardToDiscard + " creating SpoilsDiscardCards action");
                }
            }
            Manifest = new CleanUpManifest();
        }

        public SpoilsDiscardCardsAction(ModelArchive archive) : base(archive) {
        }

        public IParentAction ParentAction { get; set; }

        public List<ICard> CardsToDiscard { get; set; }

        public CleanUpManifest Manifest { get; set; }

        public override void EncodeWithArchive(ModelArchive archive) {
            base.EncodeWithArchive(archive);
            archive.EncodeListForKey<ICard>("c",CardsToDiscard);
            archive.EncodeEncodableModelForKey("a", ParentAction);
            archive.EncodeEncodableModelForKey("m", Manifest);
        }

        public override void DecodeWithArchive(ModelArchive archive) {
            base.DecodeWithArchive(archive);
            CardsToDiscard = archive.DecodeListForKey<ICard>("c");
            ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
            Manifest = (CleanUpManifest)archive.DecodeEncodableModelForKey("m");
        }


        
        public override void LinkWithMatch(MatchLinker linker) {
            base.LinkWithMatch(linker);
            ParentAction = (IParentAction) linker.FindAction(ParentAction);
            CardsToDiscard = linker.FindCards(CardsToDiscard);
            // The manifest is linked in place, whereas the parent and card references are
            // reassigned.
            Manifest.LinkWithMatch(linker);
        }






        public override bool CanPerformAction () {
            return CanPerformAction(Match, Actor, (ISpoilsPlacementParentAction)ParentAction, CardsToDiscard);
        }

        /// <summary>
        /// A card's owner is the player whose deck it belongs to, not necessarily the actor. Spoils
        /// taken from another player therefore return to that player's discard pile.
        /// </summary>
        public override void PerformAction () {
            foreach (ICard card in CardsToDiscard) {
                Match.RemoveCenterCard (card);
                IPlayer owner = Match.PlayerWithDeck (card.Deck);
                owner.AddDiscardedCard (card);
                if (ParentAction is IAttackAction) {
                    // Recorded as a move from the attack center to the owner's discard, with null
                    // passed for the source player.
                    Manifest.AddCardTransfer (card, null, GameLocation.AttackCenter, owner,GameLocation.Discard);
                }
            }
        }

        /// <summary>
        /// Pairs each parent kind with the turn state it waits in. The kinds are tested in the
        /// order attack, politics, joust, so a parent matching several is judged by the first one.
        /// Any other parent kind, or a state that does not match, gives false.
        /// </summary>
        public static bool IsValidState (IMatch match, ISpoilsPlacementParentAction parentAction) {
            if (parentAction is IAttackAction) {
                if (match.CurrentTurn ().CurrentTurnState == TurnState.BattleWaitingForSpoilsPlacement) {
                    return true;
                }
            } else if (parentAction is IPoliticsAction) {
                if (match.CurrentTurn ().CurrentTurnState == TurnState.PoliticsWaitingForSpoilsPlacement) {
                    return true;
                }
            } else if (parentAction is IJoustParentAction) {
                if (match.CurrentTurn ().CurrentTurnState == TurnState.JoustPlaceSpoils) {
                    return true;
                }
            }
            return false;
        }

        public static bool CanPerformAction (IMatch match, IPlayer actor, ISpoilsPlacementParentAction parentAction, List<ICard> cards) {
            if (!IsValidState (match, parentAction)) {
                return false;
            }
			
            if(!actor.Equals(match.CurrentTurn().ActivePlayer)) {
                return false;
            }
			
            // Discarding is allowed only once placement is full. TreacheryAction's limit is its
            // spoil count, so with 3 spoils all 3 must be placed first.
            if(parentAction.PlacedSpoils.Count != parentAction.PlaceableLimit) {
                return false;
            }
			
            // The card count must equal the number of unplaced spoils. For example, 5 spoils with
            // 3 placed needs exactly 2 cards.
            if(cards.Count != parentAction.Spoils.Count - parentAction.PlacedSpoils.Count) {
                return false;
            }
			
            foreach(ICard test in cards) {
                if(!parentAction.Spoils.Contains(test)) {
                    return false;
                }
				
                if(parentAction.PlacedSpoils.Contains(test)) {
                    return false;
                }
            }
			
            return true;
        }
    }
}
