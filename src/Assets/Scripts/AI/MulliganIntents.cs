/*
 * Builds one list of mulligan intents in the constructor by asking the inherited factory for a
 * mulligan intent with the flag set true, then false, in that order.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;

namespace Assets.Scripts.AI
{
    public class MulliganIntents : AIIntentListCreator
    {
        public MulliganIntents(AIType type, AIDifficultyMode difficulty)
            : base(type, difficulty)
        {
            AddMulliganIntents();
        }

        public List<AIIntent> MulliganIntentsList { get; set; }


        private void AddMulliganIntents()
        {
            MulliganIntentsList = new List<AIIntent>();
            var intents = MulliganIntentsList;

            factory.AddMulliganIntent(intents, true);
            factory.AddMulliganIntent(intents, false);
        }
    }
}
