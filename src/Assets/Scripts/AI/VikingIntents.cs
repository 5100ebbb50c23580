/*
 * Builds the single list of intents used when the AI controls the Viking player. Factory-made
 * intents come first: low-deck cathedral sieges, raids and tower attacks, then fief sieges,
 * property raids and tower attacks. A custom Viking attack intent goes last. That intent aims at
 * the opposing fief holding the most properties, raiding it if it holds any and besieging it
 * otherwise.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

namespace Assets.Scripts.AI
{
    public class VikingIntents : AIIntentListCreator
    {
        public VikingIntents(AIType type, AIDifficultyMode difficulty)
            : base(type, difficulty)
        {
            CreateVikingPlayerControlIntents();
        }

        public List<AIIntent> VikingPlayerControlIntents { get; private set; }

        private void CreateVikingPlayerControlIntents()
        {
            VikingPlayerControlIntents = new List<AIIntent>();
            var intents = VikingPlayerControlIntents;

            factory.AddSiegeCathedralLowDeckPanic(intents, true);
            factory.AddRaidCathedralLowDeckPanic(intents, true);
            factory.AddAttackCathedralTowersLowDeckPanic(intents, true);
            factory.AddSiegeFief(intents, false, true);
            factory.AddRaidProperty(intents, false, true);
            factory.AddAttackTowers(intents, true);

            AIIntent intent = null;
            AIDecision enemyPlayerBestDecision = null;

            intent = new AIIntent();
            intent.IntentTarget = PlayerGroup.OpponentPlayers;
            intent.Name = "Viking Attack Intent";
            intents.Add(intent);
            // Candidates are living players other than the current one. GetRandom breaks ties for
            // the most properties: fiefs holding 2, 0 and 2 leave the two with 2 and a raid, while
            // all zero leaves every fief and a siege.
            intent.Action = (AIIntent intentParam) =>
            {
                var match = AIIntent.Match;
                var possiblePlayers = match.LivingPlayers.Where(player => !player.Equals(match.CurrentPlayer()));
                var allFiefs = possiblePlayers.SelectMany(player => player.Fiefs);
                var mostProperties = allFiefs.Max(fief => fief.Properties.Count);
                var targetFief = allFiefs.Where(fief => fief.Properties.Count == mostProperties).ToList().GetRandom();
                var targetPlayer = possiblePlayers.Where(player => player.Fiefs.Contains(targetFief)).FirstOrDefault();
                // Sets TargetPlayer on the captured intent to the owner found for the chosen fief.
                intent.TargetPlayer = targetPlayer;
                return new AttackAction(match, match.CurrentPlayer(), targetPlayer, targetFief,
                    mostProperties > 0 ? ActionType.AttackRaid : ActionType.AttackSiege, true);
            };

            // Adds the factory's attacking-fief target decision to the intent's opponent fief
            // decisions.
            enemyPlayerBestDecision = factory.GetAttackingFiefTargetDecision();
            intent.OpponentTargetFiefDecisions.Add(enemyPlayerBestDecision);
        }
    }
}
