/*
 * Lets a player answer a pending politics action with a Counter card. Performing it marks the
 * actor as the politics action's winner and moves the card from the actor's hand to the match
 * center. The static CanPerformAction holds the rules: the politics turn is waiting for a counter,
 * the actor is the current player, and the card is present, of Counter type and in hand. Both the
 * instance check and PossibleActions go through it. Decoded instances need LinkWithMatch after
 * DecodeWithArchive so the parent and card point at the match's own objects.
 */
using System;
using System.Collections.Generic;
using SafeLinq = CymeMex.Utilities.Shared.SafeLinq;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class CounterAction : OrtusAction, ISimpleCardAction, ISubAction
    {

        // ***************************
        // SERIALIZED/ENCODED MEMBERS
        // ***************************
        public IParentAction ParentAction { get; set; }
        public ICard TriggerCard { get; set; }
        
        // ********************
        // CONSTRUCTORS
        // ********************
        public CounterAction(IMatch match, IPlayer actor, ICard triggerCard, IPoliticsAction parentAction) : base(match, actor, ActionType.PoliticsPlayCounter)
        {
            // A null triggerCard fails here when Type is read, whereas the static CanPerformAction
            // returns false for null. PossibleActions checks first, so it never reaches this
            // throw.
            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type))
            {
                throw new InvalidCardUsedForActionException("Unable to create CounterAction with non-counter card");
            }
            TriggerCard = triggerCard;
            ParentAction = parentAction;
            
        }
        
        public CounterAction(IMatch match, CounterAction other) : base(match, other)
        {
            // Both references are re-resolved by GUID in the target match: the parent among the
            // current turn's actions, and the card in the actor's hand. If either is gone,
            // FirstOrDefault leaves that field null.
            ParentAction = (IParentAction) SafeLinq.FirstOrDefault(match.CurrentTurn().Actions, x => x.GUID.Equals(other.ParentAction.GUID));
            TriggerCard = SafeLinq.FirstOrDefault(Actor.Hand, x => x.GUID.Equals(other.TriggerCard.GUID));
        }

        public CounterAction(ModelArchive archive) : base(archive) { }
        
        // ********************
        // ENCODING/LINKING
        // ********************
        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("c", TriggerCard);
            archive.EncodeEncodableModelForKey("a", ParentAction);
        }


        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            TriggerCard = (ICard) archive.DecodeEncodableModelForKey("c");
            ParentAction = (IParentAction) archive.DecodeEncodableModelForKey("a");
        }

        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            ParentAction = (IParentAction) linker.FindAction(ParentAction);
            TriggerCard = linker.FindCard(TriggerCard);
        }

        // ********************
        // ACTION METHODS
        // ********************
        public override bool CanPerformAction()
        {
            return CanPerformAction(Match, Actor, TriggerCard);
        }

        public override void PerformAction()
        {
            IPoliticsAction parentPolitics = (IPoliticsAction) ParentAction;
            // The cast relies on the parent being a politics action, which is the type the
            // argument constructor takes. Setting the winner is the counter's effect on the
            // politics result; the card then goes to the center and leaves the hand.
            parentPolitics.WinningPlayer = Actor;
            Match.AddCenterCard(TriggerCard);
            Actor.RemoveCard(TriggerCard);
        }

        // ********************
        // STATIC HELPER METHODS
        // ********************
        public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard, IPoliticsAction parentAction)
        {
            List<IOrtusAction> possibleActions = new List<IOrtusAction>();
            if (CanPerformAction(match, actor, triggerCard))
            {
                possibleActions.Add(new CounterAction(match, actor, triggerCard, parentAction));
            }
            return possibleActions;
        }

        
        public static bool CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard)
        {
            //always check top level precondition first: is it the player's turn?
            if (match.CurrentTurn().CurrentTurnState != TurnState.PoliticsWaitingForCounter) return false;
            if (!match.CurrentPlayer().Equals(actor)) return false;
            // Null is rejected before the type and hand tests, which would otherwise dereference
            // it.
            if (triggerCard == null) return false;
            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type)) return false; 
            if (!actor.Hand.Contains(triggerCard)) return false;
            return true;
        }
        
        /// <summary>
        /// Counter is the only accepted type, and a new list is built on each call. Both the
        /// constructor and CanPerformAction use this list.
        /// </summary>
        public static List<CardType> PossibleTriggerCardTypes()
        {
            List<CardType> triggerCardTypes = new List<CardType>();
            triggerCardTypes.Add(CardType.Counter);
            return triggerCardTypes;
        }
        
    }
}
