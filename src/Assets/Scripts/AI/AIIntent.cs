/*
 * Bundles one AI intent: requirement decisions for the current player and for opponents,
 * target-decision lists, the targets picked while the intent is evaluated, and an Action delegate
 * that turns the intent into an IOrtusAction. The static Match is shared by every intent and must
 * be set before GetOrtusAction or the hand and leader helpers are called. The targets can be
 * cleared between evaluations with ClearTemporaryState.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;

namespace Assets.Scripts.AI
{
    public class AIIntent
    {

        /// <summary>
        /// All six lists start empty so callers can Add to them at once. Name, the targets,
        /// TargetComparator and Action stay null until assigned.
        /// </summary>
        public AIIntent()
        {
            CurrentPlayerRequirements = new List<IAIDecision>();
            OpponentRequirements = new List<IAIDecision>();
            CurrentPlayerTargetDecisions = new List<AIDecision>();
            OpponentTargetFiefDecisions = new List<AIDecision>();
            OpponentTargetLeaderDecisions = new List<AIDecision>();
            OpponentTargetPlayerDecisions = new List<AIDecision>();
        }

        public string Name { get; set; }

        public List<IAIDecision> CurrentPlayerRequirements { get; set; }

        public List<IAIDecision> OpponentRequirements { get; set; }

        public List<AIDecision> CurrentPlayerTargetDecisions { get; set; }

        public List<AIDecision> OpponentTargetFiefDecisions { get; set; }

        public List<AIDecision> OpponentTargetLeaderDecisions { get; set; }

        public List<AIDecision> OpponentTargetPlayerDecisions { get; set; }

        public PlayerGroup IntentTarget { get; set; }

        public IPlayer TargetPlayer { get; set; }

        public IFief TargetFief { get; set; }

        public IArmyLeader TargetArmyLeader { get; set; }

        public Comparison<object> TargetComparator { get; set; }

        /// <summary>
        /// Static, so every AIIntent instance reads the same match, and setting it once covers all
        /// intents.
        /// </summary>
        public static IMatch Match { get; set; }

        /// <summary>
        /// Resets only the three targets chosen per evaluation. The requirement and decision lists,
        /// IntentTarget and TargetComparator are kept.
        /// </summary>
        public void ClearTemporaryState()
        {
            TargetPlayer = null;
            TargetFief = null;
            TargetArmyLeader = null;
        }

        public Func<AIIntent, IOrtusAction> Action;

        /// <summary>
        /// Scans the current player's hand in order and returns the first card of the given type,
        /// or null when none matches.
        /// </summary>
        public ICard GetCurrentPlayerCardInHand(CardType cardType)
        {
            var currentPlayer = Match.CurrentPlayer();
            foreach (var card in currentPlayer.Hand)
            {
                if (card.Type == cardType)
                {
                    return card;
                }
            }
            return null;
        }

        public IArmyLeader GetCurrentPlayerTargetLeader()
        {
            return this.GetTargetArmyLeader(Match, Match.CurrentPlayer());
        }

        public IArmyLeader GetTargetLeader(IPlayer targetPlayer)
        {
            return this.GetTargetArmyLeader(Match, targetPlayer);
        }

        /// <summary>
        /// The delegate receives this intent, so it can read the targets already set on it.
        /// </summary>
        public IOrtusAction GetOrtusAction()
        {
            if (Match == null)
            {
                throw new Exception("Match must be set first!");
            }

            var action = Action(this);
            return action;
        }

        public override string ToString()
        {
            return Name + " Player Requirements: " + CurrentPlayerRequirements.Count + " Opponent Requirements: " +
                   OpponentRequirements.Count;
        }
    }
}
