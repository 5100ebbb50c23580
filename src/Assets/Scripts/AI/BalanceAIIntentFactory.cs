/*
 * Narrows an intent's targets to the opponents with the highest weighted threat score.
 * GetSpecializedPossibleTargetPlayersForIntent takes the base factory's target list. It scores
 * each living player except the current one with PlayerValueForPlayer, then keeps only the targets
 * found among the top scorers.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

namespace Assets.Scripts.AI
{
    public class BalanceAIIntentFactory : IntentFactory
    {
        public BalanceAIIntentFactory() : base() { }

        public override List<IPlayer> GetSpecializedPossibleTargetPlayersForIntent(AIIntent intent)
        {
            var possiblePlayers = GetPossibleTargetPlayersForIntent(intent);
            if (possiblePlayers.Count > 0)
            {
                var match = AIIntent.Match;
                var currentPlayer = match.CurrentPlayer();


                float mostDangerousPlayerValue = 0;
                var mostDangerousPlayers = new List<IPlayer>();
                // Ties are kept, so every player matching the best score stays. The best score
                // starts at 0, so negative scores never enter the list, and if every opponent
                // scores negative, no filtering happens.
                foreach (IPlayer player in match.LivingPlayers.Where(item => !item.Equals(currentPlayer)))
                {
                    float playerValue = PlayerValueForPlayer(player);
                    if (playerValue > mostDangerousPlayerValue)
                    {
                        mostDangerousPlayerValue = playerValue;
                        mostDangerousPlayers.Clear();
                        mostDangerousPlayers.Add(player);
                    }
                    else if (playerValue == mostDangerousPlayerValue)
                        mostDangerousPlayers.Add(player);
                }
                // If none of the top scorers is in possiblePlayers, the list comes back empty.
                if (mostDangerousPlayers.Count > 0)
                    possiblePlayers.RemoveAll(item => !mostDangerousPlayers.Contains(item));
            }
            return possiblePlayers;
        }

        /// <summary>
        /// Example: 3 damage, 4 hand cards, 2 tokens, and 2 fiefs holding 3 properties, plus 1
        /// tower, give 3 + 1 + 1 + 1.5 + 1.5 + 0.25 = 8.25.
        /// </summary>
        float PlayerValueForPlayer(IPlayer player)
        {
            return player.GetPotentialDamageDealt(false) + player.Hand.Count * .25f + AIIntent.Match.Vikings.TokenDictionary[player] * .5f +
                player.Fiefs.Count * .75f + player.Fiefs.Sum(item => item.Properties.Count) * .5f + player.Towers.Count * .25f;
        }
    }
}
