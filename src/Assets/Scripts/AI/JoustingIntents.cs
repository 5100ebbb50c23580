/*
 * Builds the AI's three jousting intent lists in the constructor: one for choosing an ante, one
 * for choosing a tilter, and one for placing spoils. Each list is filled by the inherited factory,
 * except for one entry intent that is built in this file. That entry intent's action and
 * requirement run the same champion lookup. So while the match state is unchanged, a passing
 * requirement means the action will find a champion and not throw.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.AI
{
    public class JoustingIntents : AIIntentListCreator
    {
        public JoustingIntents(AIType type, AIDifficultyMode difficulty)
            : base(type, difficulty)
        {
            // Each builder assigns its own property, so all three lists are non-null once
            // construction finishes.
            AddJoustSelectAnte();
            AddJoustSelectTilter();
            AddJoustPlaceSpoils();
        }

        public List<AIIntent> JoustSelectAnte
        {
            get; private set;
        }

        public List<AIIntent> JoustSelectTilter
        {
            get; private set;
        }

        public List<AIIntent> JoustPlaceSpoils
        {
            get; private set;
        }

        private void AddJoustSelectAnte()
        {
            JoustSelectAnte = new List<AIIntent>();
            var intents = JoustSelectAnte;
            // The calls append to the same list in this sequence: the true-flag ante, then both
            // opt-out entries, then the false-flag ante.
            factory.AddJoustAnte(intents, true);
            factory.AddJoustOptOutAction(intents, false);
            factory.AddJoustOptOutAction(intents, true);
            factory.AddJoustAnte(intents, false);
        }

        private void AddJoustSelectTilter()
        {
            JoustSelectTilter = new List<AIIntent>();
            var intent = JoustSelectTilter;
            AIIntent enterJoust = null;
            enterJoust = CreateEnterJoust();
            intent.Add(enterJoust);
            // The custom entry intent goes into the list ahead of whatever the not-entering call
            // appends.
            factory.AddNotEnteringWithTilter(intent);
        }

        private void AddJoustPlaceSpoils()
        {
            JoustPlaceSpoils = new List<AIIntent>();
            var intents = JoustPlaceSpoils;
            factory.AddGetFiefSpoils(intents);
            factory.AddPropertySpoils(intents, false);
        }

        private AIIntent CreateEnterJoust()
        {
            AIIntent entryIntent = new AIIntent();
            entryIntent.Name = "Enter Joust with Champion from Hand";
            // Throws instead of returning null when no champion is found; the requirement below
            // returns false in that same case.
            entryIntent.Action = (AIIntent intentParam) =>
            {
                IMatch match = AIIntent.Match;
                // The free-spoils flag is passed into the lookup, so the chosen champion can
                // differ depending on whether free spoils are claimable on entry.
                bool freeSpoilsOnEntry = factory.CanEnterJoustAndFreeJoustSpoilsAreClaimableOnEntry();
                CardOriginPair champion = factory.GetJoustTilterPair(freeSpoilsOnEntry);
                if (champion == null)
                {
                    throw new Exception("tried to joust impossible card/location");
                }
                return new JoustEntryAction(match, match.CurrentPlayer(), champion.Card, champion.Origin,
                    match.CurrentTurn().MainAction as IJoustParentAction);
            };
            CustomAIDecision anyChampionsThisIsLethal = new CustomAIDecision();
            entryIntent.CurrentPlayerRequirements.Add(anyChampionsThisIsLethal);
            // Repeats the action's lookup and defers to JoustEntryAction.CanPerformAction with the
            // same arguments the action will use, so the check and the action agree on card and
            // origin.
            anyChampionsThisIsLethal.CustomDecision = (AIIntent intentParam) =>
            {
                IMatch match = AIIntent.Match;
                bool freeSpoilsOnEntry = factory.CanEnterJoustAndFreeJoustSpoilsAreClaimableOnEntry();
                CardOriginPair champion = factory.GetJoustTilterPair(freeSpoilsOnEntry);
                if (champion == null)
                {
                    return false;
                }
                return JoustEntryAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), champion.Card, champion.Origin,
                    match.CurrentTurn().MainAction as IJoustParentAction);
            };

            return entryIntent;
        }
    }
}
