/*
 * Deals poker hands for a joust. In the poker phase the turn's active player performs this action.
 * The joust model generates every participant's hand, and the resulting dictionary is kept here.
 * Each participant's cards are then added to that player's joust cards. Two or more jousting
 * players are required: CanPerformAction returns false and PerformAction throws with fewer.
 */
using CymeMex.Utilities.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class JoustDrawPokerCardsAction : OrtusAction, ISubAction
    {
        public IParentAction ParentAction { get; set; }

        /// <summary>
        /// This is set only by PerformAction and is not written to the archive, so a decoded action
        /// holds no hands until it is performed again.
        /// </summary>
        public Dictionary<IPlayer, ReadOnlyCollection<ICard>> playerPokerCardDictionary;

        public JoustDrawPokerCardsAction(IMatch match, IPlayer actor, IJoustParentAction parentAction)
            : base(match, actor, ActionType.JoustPokerDraw)
        {
            ParentAction = parentAction;
        }

        public JoustDrawPokerCardsAction(IMatch match, JoustDrawPokerCardsAction other)
            : base(match, other)
        {
            ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
        }

        public JoustDrawPokerCardsAction(ModelArchive archive) : base(archive)
        {
        }

        override public void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("a", ParentAction);
        }

        override public void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
        }

        override public void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            ParentAction = (IParentAction)linker.FindAction(ParentAction);
        }

        override public Boolean CanPerformAction()
        {
            return CanPerformAction(Match, Actor, (IJoustParentAction)ParentAction);
        }

        override public void PerformAction()
        {
            var participants = ((IJoustParentAction)ParentAction).JoustModel.JoustingPlayers;

            // PerformAction checks the participant count again on its own, so calling it without
            // CanPerformAction still fails loudly with fewer than two players.
            if (participants.Count < 2)
                throw new Exception("shouldn't be trying to draw poker cards if there are fewer than two participants");

            var joust = ((IJoustParentAction)ParentAction).JoustModel;
            // GeneratePokerHands has to run before the dictionary is read, because the dictionary
            // holds its results.
            joust.GeneratePokerHands();
            playerPokerCardDictionary = joust.PlayerPokerCardDictionary;

            foreach (var p in participants)
            {
                ReadOnlyCollection<ICard> hand;
                // A participant with no entry in the dictionary is skipped and gets no cards.
                if (playerPokerCardDictionary.TryGetValue(p, out hand))
                {
                    foreach (var card in hand)
                        p.AddJoustCard(card);
                }
            }
        }

        static public Boolean CanPerformAction(IMatch match, IPlayer actor, IJoustParentAction parentAction)
        {
            if (match.CurrentTurn().CurrentTurnState != TurnState.JoustPokerPhase)
                return false;
            // Only the turn's active player may deal, even though every participant receives
            // cards.
            if (!match.CurrentTurn().ActivePlayer.Equals(actor))
                return false;
            var participants = parentAction.JoustModel.JoustingPlayers;
            if (participants.Count < 2)
                return false;
            return true;
        }

        /// <summary>
        /// This returns an empty list or a single action.
        /// </summary>
        static public List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, IJoustParentAction parentAction)
        {
            var actions = new List<IOrtusAction>();
            if (CanPerformAction(match, actor, parentAction))
                actions.Add(new JoustDrawPokerCardsAction(match, actor, parentAction));
            return actions;
        }
    }
}
