/*
 * Spends a Monk or Vassal from the actor's hand to gain viking tokens, and counts as the turn's
 * main action. The constructor fixes the token count from the card type. Performing the action
 * gives the card to the vikings player's discard pile, removes it from the actor's hand, adds that
 * many tokens for the actor and removes one bead from the vikings. The static CanPerformAction
 * holds the turn and card rules shared by the instance check and PossibleActions.
 */
using System;
using System.Collections.Generic;
using SafeLinq = CymeMex.Utilities.Shared.SafeLinq;

namespace CymeMex.Models.v1
{
    [Serializable, MainAction]
    public class SendEmissaryAction : OrtusAction, ISimpleCardAction
    {
        // ***************************
        // SERIALIZED/ENCODED MEMBERS
        // ***************************
        public ICard TriggerCard { get; set; }
        /// <summary>
        /// The token count is set at construction or copied from another action, and is stored in
        /// the archive under "n". It is not recomputed from TriggerCard afterwards.
        /// </summary>
        public int numberOfTokensToAdd;
        
        
        // **********************
        // CONSTRUCTORS
        // **********************
        public SendEmissaryAction(IMatch match, IPlayer actor, ICard triggerCard) : base(match, actor, ActionType.SendEmissary)
        {
            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type))
            {
                throw new InvalidCardUsedForActionException("card incompatible with SendEmissaryAction");
            }
            TriggerCard = triggerCard;
            // Only a Monk or a Vassal can reach this line, so a Vassal yields 1 token and a Monk
            // yields 2.
            numberOfTokensToAdd = triggerCard.Type == CardType.Vassal ? 1 : 2;
        }

        public SendEmissaryAction(IMatch match, SendEmissaryAction other) : base(match, other)
        {
            TriggerCard = SafeLinq.FirstOrDefault( Actor.Hand, x => x.GUID.Equals(other.TriggerCard.GUID));
            // Copied from the source action, since the card may no longer be in the hand.
            numberOfTokensToAdd = other.numberOfTokensToAdd;
        }

        public SendEmissaryAction(ModelArchive archive) : base(archive) { }


        // ********************
        // ENCODING/LINKING
        // ********************
        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            // This is encoded as a plain int, so LinkWithMatch has nothing to resolve for it; only
            // the card is linked.
            archive.EncodeIntForKey("n", this.numberOfTokensToAdd);
            archive.EncodeEncodableModelForKey("c", TriggerCard);
        }


        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            numberOfTokensToAdd = archive.DecodeIntForKey("n");
            TriggerCard = (ICard) archive.DecodeEncodableModelForKey("c");
        }

        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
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
            Match.VikingsPlayer.AddDiscardedCard(TriggerCard);
            Actor.RemoveCard(TriggerCard);
            // With a Monk, numberOfTokensToAdd is 2, so AddTokenForPlayer runs twice for the
            // actor.
            for (int i = 0; i < numberOfTokensToAdd; i++)
            {
                Match.Vikings.AddTokenForPlayer(Actor);
            }

            // One bead is removed per emissary, however many tokens were added.
            Match.Vikings.RemoveBead();

        }


        // ********************
        // STATIC HELPER METHODS
        // ********************
        
        public static List<CardType> PossibleTriggerCardTypes()
        {
            List<CardType> triggerCardTypes = new List<CardType>();
            triggerCardTypes.Add(CardType.Monk);
            triggerCardTypes.Add(CardType.Vassal);
            return triggerCardTypes;
        }
        
        public static bool CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard)
        {
            //always check top level precondition first: is it the player's turn?
            if (triggerCard == null) return false;
            if (!match.CurrentPlayer().Equals(actor)) return false;
            if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) return false;
            // Once a main action has been taken this turn, no emissary can be sent.
            if (match.CurrentTurn().HasHadMainAction()) return false;
            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type)) return false;
            if (!actor.Hand.Contains(triggerCard)) return false;
            
            return true;
        }
        
        public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
        {
            List<IOrtusAction> possibleActions = new List<IOrtusAction>();
            if (CanPerformAction(match, actor, triggerCard))
            {
                possibleActions.Add(new SendEmissaryAction(match, actor, triggerCard));
            }
            return possibleActions;
        }
    }
}
