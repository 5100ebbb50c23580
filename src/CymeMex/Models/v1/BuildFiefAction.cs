/*
 * Performs the build-fief main action: the player turns a Castle or Palace card from the hand into
 * a new fief. The fief is made lazily, either on first access to ResultingFief or when the action
 * runs, so encoding can save it before the action is performed. The static methods check whether
 * the build is allowed this turn and list the matching action.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    /// <summary>
    /// A main action. It counts toward the one main action allowed per turn.
    /// </summary>
    [Serializable]
    [MainAction]
    public class BuildFiefAction : OrtusAction, ISimpleCardAction
    {
        /// <summary>
        /// Only Castle or Palace cards are accepted. Anything else throws.
        /// </summary>
        public BuildFiefAction(IMatch match, IPlayer actor, ICard triggerCard) : base(match, actor, ActionType.BuildFief)
        {
            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type))
            {
                throw new InvalidCardUsedForActionException("Unable to create BuildFiefAction with non-castle card");
            }
            TriggerCard = triggerCard;
            actionProducesFief = null;
        }

        // Copy Constructor
        public BuildFiefAction(IMatch match, BuildFiefAction other) : base(match, other)
        {
            // Finds the trigger card by GUID in the copy's actor's hand. The fief is left to be
            // built lazily.
            TriggerCard = Actor.Hand.FirstOrDefault(x => x.GUID.Equals(other.TriggerCard.GUID));
        }

        // Encodable Constructor
        public BuildFiefAction(ModelArchive archive) : base(archive)
        {

        }

        // Linkable Properties and Methods
        public ICard TriggerCard { get; set; }
        /// <summary>
        /// Null until ConstructFief runs or decoding restores it.
        /// </summary>
        private IFief actionProducesFief;
        /// <summary>
        /// Reading this property builds the fief if it does not exist yet. Encoding calls it, so an
        /// action that has not been performed still saves a fief.
        /// </summary>
        public IFief ResultingFief
        {
            get
            {
                if (actionProducesFief == null)
                {
                    ConstructFief();
                }
                return actionProducesFief;
            }
        }

        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);

            archive.EncodeEncodableModelForKey("c", TriggerCard);
            archive.EncodeEncodableModelForKey("f", this.ResultingFief);
        }

        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);

            TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
            // Decoding writes the field directly, so a restored fief is kept and no new one is
            // built.
            actionProducesFief = (IFief)archive.DecodeEncodableModelForKey("f");
        }

        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);

            TriggerCard = linker.FindCard(TriggerCard);
            actionProducesFief = linker.FindFief(actionProducesFief);
        }
        //---------------------------------------------------
        // Do-er Methods
        //---------------------------------------------------

        public override bool CanPerformAction()
        {
            return CanPerformAction(Match, Actor, TriggerCard);
        }

        /// <summary>
        /// The fief is added before the card leaves the hand, and the fief is made from that card.
        /// </summary>
        public override void PerformAction()
        {
            if (actionProducesFief == null)
            {
                ConstructFief();
            }
            Actor.AddFief(this.ResultingFief);
            Actor.RemoveCard(TriggerCard);
        }

        /// <summary>
        /// The fief's GUID comes from this action's GUID, so the same action always names its fief
        /// the same way.
        /// </summary>
        private void ConstructFief()
        {
            actionProducesFief = new Fief(this.GUID + "_f", TriggerCard);
        }

        /// <summary>
        /// Castle and Palace are the only types that can start a build.
        /// </summary>
        public static List<CardType> PossibleTriggerCardTypes()
        {
            List<CardType> keys = new List<CardType>();
            keys.Add(CardType.Castle);
            keys.Add(CardType.Palace);
            return keys;
        }

        /// <summary>
        /// Rejects a null card first, then checks that the actor is the current player, that the
        /// turn is idle and that no main action has been taken, and finally checks the card's type
        /// and that the card is in the hand.
        /// </summary>
        public static bool CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard)
        {
            if (triggerCard == null)
            {
                return false;
            }
            // Cannot build out of turn
            if (!match.CurrentPlayer().Equals(actor))
            {
                return false;
            }
            // Building fiefs only happens in PlayerSetup From The Rules
            if (match.CurrentTurn().CurrentTurnState != TurnState.Idle)
            {
                return false;
            }
            // A player can only do one main action per turn, whether it's 
            // building a castle or a banquet via an edict.
            if (match.CurrentTurn().HasHadMainAction())
            {
                return false;
            }
            // Cannot build a non-castle card
            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type))
            {
                return false;
            }
            if (!actor.Hand.Contains(triggerCard))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a list with one action when the build is allowed, and an empty list otherwise.
        /// </summary>
        public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
        {
            List<IOrtusAction> possibilities = new List<IOrtusAction>();
            if (CanPerformAction(match, actor, triggerCard))
            {
                possibilities.Add(new BuildFiefAction(match, actor, triggerCard));
            }
            return possibilities;
        }
    }
}
