/*
 * Moves an infantry or knight card from the actor's army hand into an army leader's slot.
 * Performing it has the leader slot the card and then removes the card from the army hand. The
 * static CanPerformAction holds the rules, and PossibleActions tries each of the actor's army
 * leaders and keeps those that pass. Decoded instances need LinkWithMatch so the card and leader
 * are the match's own objects.
 */
using System;
using System.Collections.Generic;
using SafeLinq = CymeMex.Utilities.Shared.SafeLinq;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class SlotArmyAction : OrtusAction, ISimpleCardAction
    {
        // ***************************
        // SERIALIZED/ENCODED MEMBERS
        // ***************************
        public ICard TriggerCard { get; set; }
        public IArmyLeader TargetArmyLeader { get; set; }
        
        // ********************
        // CONSTRUCTORS
        // ********************
        public SlotArmyAction(IMatch match, IPlayer actor, ICard card, IArmyLeader leader) : base(match, actor, ActionType.SlotArmy)
        {
            // Any type other than ArmyInfantry or ArmyKnight is rejected before anything is
            // stored.
            if (!PossibleTriggerCardTypes().Contains(card.Type)) 
            {
                throw new InvalidCardUsedForActionException("Unable to create PlaceArmyLeaderAction without mercenary or banners");
            }
            TriggerCard = card;
            TargetArmyLeader = leader;
        }
        
        public SlotArmyAction(IMatch match, SlotArmyAction other) : base(match, other)
        {
            // The card is resolved in ArmyHand rather than Hand, and the leader among the actor's
            // ArmyLeaders, both by GUID. A missing match leaves that field null.
            TriggerCard = SafeLinq.FirstOrDefault(Actor.ArmyHand, x => x.GUID.Equals(other.TriggerCard.GUID));
            TargetArmyLeader = SafeLinq.FirstOrDefault(Actor.ArmyLeaders, x => x.GUID.Equals(other.TargetArmyLeader.GUID));
        }

        public SlotArmyAction(ModelArchive archive) : base(archive) { }

        // ********************
        // ENCODING/LINKING
        // ********************
        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("c", TriggerCard);
            archive.EncodeEncodableModelForKey("a", TargetArmyLeader);
        }


        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            TriggerCard = (ICard) archive.DecodeEncodableModelForKey("c");
            TargetArmyLeader = (IArmyLeader) archive.DecodeEncodableModelForKey("a");
        }

        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            TriggerCard = linker.FindCard(TriggerCard);
            // The leader is resolved with the linker's army-leader lookup rather than its card
            // lookup.
            TargetArmyLeader = linker.FindArmyLeader(TargetArmyLeader);
        }

        // ********************
        // ACTION METHODS
        // ********************
        public override bool CanPerformAction()
        {
            return CanPerformAction(Match, Actor, TriggerCard, TargetArmyLeader);
        }

        public override void PerformAction()
        {
            TargetArmyLeader.SlotArmy(TriggerCard);
            Actor.RemoveArmyCard(TriggerCard);
        }


        // ********************
        // STATIC HELPER METHODS
        // ********************
        
        public static List<CardType> PossibleTriggerCardTypes()
        {
            List<CardType> triggerCardTypes = new List<CardType>();
            triggerCardTypes.Add(CardType.ArmyInfantry);
            triggerCardTypes.Add(CardType.ArmyKnight);
            return triggerCardTypes;
        }
        
        public static bool CanPerformAction(IMatch match, IPlayer actor, ICard card, IArmyLeader leader)
        {
            //always check top level precondition first: is it the player's turn?
            if (!match.CurrentPlayer().Equals(actor)) return false;
            // There is no HasHadMainAction check here, and the class lacks the MainAction
            // attribute, so slotting is allowed in the Idle state before or after the turn's main
            // action.
            if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) return false;
            if (!PossibleTriggerCardTypes().Contains( card.Type )) return false; 
            if (!actor.ArmyHand.Contains(card)) return false; 
            // Whether the leader has room is decided by the leader's own CanSlotArmy.
            if (!leader.CanSlotArmy()) return false;
            return true;
        }       
        
        public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
        {
            List<IOrtusAction> possibleActions = new List<IOrtusAction>();
            // For example, with two leaders of which only one can still slot, one action is
            // returned.
            foreach (IArmyLeader leader in actor.ArmyLeaders)
            {
                if (CanPerformAction(match, actor, triggerCard, leader))
                {
                    possibleActions.Add(new SlotArmyAction(match, actor, triggerCard, leader));
                }
            }
            return possibleActions;
        }
    }
}
