/*
 * Builds the intent factory for an AI by mapping each AIType value to its factory class in the
 * switch, then passes the chosen difficulty mode on to that factory. The protected field leaves
 * the factory open to subclasses.
 */
using CymeMex.Models.v1;

namespace Assets.Scripts.AI
{
    public class AIIntentListCreator
    {
        protected IntentFactory factory;

        public AIIntentListCreator(AIType type, AIDifficultyMode difficulty)
        {
            switch (type)
            {
                case AIType.Default:
                    factory = new DefaultAIIntentFactory();
                    break;
                case AIType.Duel:
                    factory = new DuelAIIntentFactory();
                    break;
                case AIType.DuelRushDefense:
                    factory = new RushDefenseAIIntentFactory();
                    break;
                case AIType.Balance:
                    factory = new BalanceAIIntentFactory();
                    break;
                case AIType.Offensive:
                    factory = new OffensiveAIIntentFactory();
                    break;
                case AIType.Defensive:
                    factory = new DefensiveAIIntentFactory();
                    break;
                case AIType.Revenge:
                    factory = new RevengeAIIntentFactory();
                    break;
                case AIType.SecondaryDuel:
                    factory = new SecondaryDuelAIIntentFactory();
                    break;
            }
            // Runs after the switch, so the difficulty is applied to whichever factory the type
            // selected.
            factory.AIDifficulty = difficulty;
        }
    }
}
