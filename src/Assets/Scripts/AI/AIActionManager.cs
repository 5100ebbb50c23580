/*
 * Maps the match's current turn state to one of the intent lists built in the constructor and
 * walks that list in order, so a list's order is its priority. The first intent whose requirements
 * pass and whose built action reports it can be performed decides the move. Every intent lambda
 * reads the static AIIntent.Match, which this manager sets both on construction and before each
 * evaluation. When no intent produces a performable action, or the state has no list, the current
 * state object's enforced action is returned instead.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;

namespace Assets.Scripts.AI
{
    /// <summary>
    /// Plays one computer seat: builds the intent lists of its style and difficulty once, and for
    /// the current turn state returns the first intent's action that can be performed, else the
    /// state's enforced action.
    /// </summary>
    public class AIActionManager
    {
        private readonly IMatch match;
        private readonly IdleIntents idleIntents;
        private readonly BattleIntents battleIntents;
        private readonly PoliticsIntents politicsIntents;
        private readonly JoustingIntents joustingIntents;
        private readonly MulliganIntents mulliganIntents;
        private readonly VikingIntents vikingIntents;

        public AIActionManager(IMatch match, AIType type, AIDifficultyMode difficulty)
        {
            // An Unselected difficulty is played as Medium, so the intent lists are never built
            // with Unselected.
            if (difficulty == AIDifficultyMode.Unselected)
            {
                difficulty = AIDifficultyMode.Medium;
            }

            this.match = match;
            // The field is static and shared, so a manager constructed later for another match
            // replaces this value.
            AIIntent.Match = match;
            // The lists are kept: several intents hold state in captured locals.
            idleIntents = new IdleIntents(type, difficulty);
            battleIntents = new BattleIntents(type, difficulty);
            politicsIntents = new PoliticsIntents(type, difficulty);
            joustingIntents = new JoustingIntents(type, difficulty);
            mulliganIntents = new MulliganIntents(type, difficulty);
            vikingIntents = new VikingIntents(type, difficulty);
        }

        public IOrtusAction GetNextAction()
        {
            // Set again here because another manager may have overwritten the static since this
            // one was built.
            AIIntent.Match = match;
            var intents = IntentsForState(match.CurrentTurn());
            if (intents != null)
            {
                // The first match wins, so an intent placed earlier in its list always outranks
                // later ones whose requirements also pass.
                foreach (var intent in intents)
                {
                    // Targets set by an earlier evaluation would otherwise be kept.
                    intent.ClearTemporaryState();
                    try
                    {
                        if (intent.AreRequirementsMet(match))
                        {
                            var action = intent.GetOrtusAction();
                            // A null action, or one that fails its own check, just moves on to the
                            // next intent rather than ending the search.
                            if (action != null && action.CanPerformAction())
                            {
                                return action;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Some intents refuse by throwing; the next one is tried.
                    }
                }
            }
            // Reached when the list is null or empty, or every intent failed, returned null, or
            // threw, so a move is still produced.
            return match.CurrentTurn().CurrentStateObject.EnforcedAction();
        }

        /// <summary>
        /// The list for the turn state, or null for the states the model plays by itself.
        /// </summary>
        private List<AIIntent> IntentsForState(ITurn turn)
        {
            switch (turn.CurrentTurnState)
            {
                case TurnState.PregameWaitingForMulligans:
                    return mulliganIntents.MulliganIntentsList;
                case TurnState.Idle:
                    // Before the turn's main action the main-action list is used; once
                    // HasHadMainAction is true, only the after-main-action list is searched.
                    return turn.HasHadMainAction() ? idleIntents.AfterMainActionIntents : idleIntents.MainActionIntents;
                case TurnState.PoliticsWaitingForCounter:
                    return politicsIntents.PoliticsCounterIntents;
                case TurnState.PoliticsWaitingForVassal:
                    return politicsIntents.PoliticsWaitingForVassalIntents;
                case TurnState.PoliticsWaitingForSpoilsSelection:
                    return politicsIntents.PoliticsWaitingForSpoilsSelection;
                case TurnState.PoliticsWaitingForSpoilsPlacement:
                    return politicsIntents.PoliticsWaitingForSpoilsPlacement;
                case TurnState.BattleWaitingForAttackForceSelection:
                    return battleIntents.BattleWaitingForAttackForceSelectionIntents;
                case TurnState.BattleWaitingForDefenseForceSelection:
                    return battleIntents.BattleWaitingForDefenseForceSelectionIntents;
                case TurnState.BattleWaitingForChurchDecides:
                    return battleIntents.BattleWaitingForChurchDecidesIntents;
                case TurnState.BattleAttackDamageResolution:
                    return battleIntents.BattleAttackDamageResolutionIntents;
                case TurnState.BattleDefenseDamageResolution:
                    return battleIntents.BattleDefenseDamageResolutionIntents;
                case TurnState.BattleWaitingForAttackerRansom:
                    return battleIntents.BattleWaitingForAttackerRansomIntents;
                case TurnState.BattleWaitingForDefenderRansom:
                    return battleIntents.BattleWaitingForDefenderRansomIntents;
                case TurnState.BattleWaitingForSpoilsPlacement:
                    return battleIntents.BattleWaitingForSpoilsPlacementIntents;
                case TurnState.JoustSelectAnte:
                    return joustingIntents.JoustSelectAnte;
                case TurnState.JoustSelectTilter:
                    return joustingIntents.JoustSelectTilter;
                case TurnState.JoustPlaceSpoils:
                    return joustingIntents.JoustPlaceSpoils;
                case TurnState.VikingPlayerControl:
                    return vikingIntents.VikingPlayerControlIntents;
                // Any state not listed, including ones with no choice to make, falls through to
                // the enforced action in GetNextAction.
                default:
                    return null;
            }
        }
    }
}
