/*
 * Lets the turn's active player opt out of a joust during ante selection. The player either plays
 * a banner from hand or, under limits, opts out with no card. Performing records the card, or
 * null, as that player's opt-out card in the joust model. A banner is moved from the hand to the
 * joust cards, and JoustCleanUpAction later discards it.
 */
using CymeMex.Utilities.Shared;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class JoustOptOutAction : OrtusAction, ISimpleCardAction, ISubAction
    {
        public IParentAction ParentAction { get; set; }

        public ICard TriggerCard { get; set; }

        public JoustOptOutAction(IMatch match, IPlayer actor, ICard triggerCard, IJoustParentAction parentAction)
            : base(match, actor, ActionType.JoustOptOut)
        {
            TriggerCard = triggerCard;
            ParentAction = parentAction;
        }

        public JoustOptOutAction(IMatch match, JoustOptOutAction other)
            : base(match, other)
        {
            ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
            // The trigger card is looked up by GUID in the copied actor's hand; a null card stays
            // null.
            if (other.TriggerCard != null)
                TriggerCard = Actor.Hand.FirstOrDefault(x => x.GUID.Equals(other.TriggerCard.GUID));
        }

        public JoustOptOutAction(ModelArchive archive) : base(archive)
        {
        }

        override public void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("c", TriggerCard);
            archive.EncodeEncodableModelForKey("a", ParentAction);
        }

        override public void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
            ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
        }

        override public void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            ParentAction = (IParentAction)linker.FindAction(ParentAction);
            TriggerCard = linker.FindCard(TriggerCard);
        }

        override public void PerformAction()
        {
            ((IJoustParentAction)ParentAction).JoustModel.SetOptOutCardForPlayer(Actor, TriggerCard);
            if (TriggerCard != null)
            {
                Actor.RemoveCard(TriggerCard);
                Actor.AddJoustCard(TriggerCard);
            }
        }

        override public Boolean CanPerformAction()
        {
            return CanPerformAction(Match, Actor, TriggerCard, ParentAction);
        }
        static public Boolean CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard, IOrtusAction action)
        {
            if (match.CurrentTurn().CurrentTurnState != TurnState.JoustSelectAnte)
                return false;
            if (!match.CurrentTurn().ActivePlayer.Equals(actor))
                return false;

            if (triggerCard == null)
            {
                // Opting out with no card is free only for the joust's starter once every other
                // living player has opted out. With 4 living players, that means 3 opt-out
                // entries. Anyone else must hold one fief with no properties on it.
                if (!actor.Equals(action.Actor) || ((IJoustParentAction)action).JoustModel.OptOutCards.Count != match.LivingPlayers.Count - 1)
                {
                    // can't opt out without a banner if there's still another player left
                    if (actor.Fiefs.Count > 1)
                        return false;
                    if (actor.Fiefs[0].Properties.Count > 0)
                        return false;
                }
            }
            else
            {
                // A card-based opt-out needs a Banner that is still in the actor's hand.
                if (triggerCard.Type != CardType.Banner)
                    return false;
                if (!actor.Hand.Contains(triggerCard))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// This returns an empty list or a single action.
        /// </summary>
        static public List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard, IOrtusAction parentAction)
        {
            var actions = new List<IOrtusAction>();
            if (CanPerformAction(match, actor, triggerCard, parentAction))
                actions.Add(new JoustOptOutAction(match, actor, triggerCard, (IJoustParentAction)parentAction));
            return actions;
        }
    }
}
