/*
 * Builds four politics intent lists in the constructor: countering, waiting for a vassal,
 * selecting spoils, and placing spoils. Each list is filled by calls on the inherited factory.
 * Each property stays null until its builder assigns it, so the constructor must run all four
 * builders.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;

namespace Assets.Scripts.AI
{
    public class PoliticsIntents : AIIntentListCreator
    {
        public PoliticsIntents(AIType type, AIDifficultyMode difficulty)
            : base(type, difficulty)
        {
            AddPoliticsCounterIntents();
            AddPoliticsWaitingForVassalIntents();
            AddPoliticsWaitingForSpoilsSelection();
            AddPoliticsWaitingForSpoilsPlacement();
        }

        public List<AIIntent> PoliticsCounterIntents { get; private set; }

        public List<AIIntent> PoliticsWaitingForVassalIntents { get; private set; }

        public List<AIIntent> PoliticsWaitingForSpoilsSelection { get; private set; }

        public List<AIIntent> PoliticsWaitingForSpoilsPlacement { get; set; }

        private void AddPoliticsWaitingForSpoilsPlacement()
        {
            PoliticsWaitingForSpoilsPlacement = new List<AIIntent>();
            var intents = PoliticsWaitingForSpoilsPlacement;
            // Uses the same property-spoils call with a false flag as the joust spoils list.
            factory.AddPropertySpoils(intents, false);
        }

        private void AddPoliticsCounterIntents()
        {
            PoliticsCounterIntents = new List<AIIntent>();
            var intents = PoliticsCounterIntents;
            factory.AddPlayAllyCard(intents);
            // Resigning is appended after the ally play, so it comes last in this list; the vassal
            // list below ends the same way.
            factory.AddResignPoliticsIntent(intents);
        }

        private void AddPoliticsWaitingForVassalIntents()
        {
            PoliticsWaitingForVassalIntents = new List<AIIntent>();
            var intents = PoliticsWaitingForVassalIntents;
            // In the vassal list, counters using a lord are appended before counters played from
            // hand.
            factory.AddPlayVassalCounterLord(intents);
            factory.AddPlayVassalCounterFromHand(intents);
            factory.AddResignPoliticsIntent(intents);
        }

        private void AddPoliticsWaitingForSpoilsSelection()
        {
            PoliticsWaitingForSpoilsSelection = new List<AIIntent>();
            var intents = PoliticsWaitingForSpoilsSelection;
            factory.AddChooseStolenCard(intents);
        }
    }
}
