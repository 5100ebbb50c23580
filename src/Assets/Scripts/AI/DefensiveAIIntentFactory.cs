/*
 * Replaces the tower-placing intent so the current player only stops building towers once it is
 * the strongest and already has three. The intent's Action wraps the card chosen by GetCardToTower
 * in a CreateTowersAction. Its custom requirement runs the same card check and also compares
 * strength with every other living player and the Vikings player, and the intent applies only when
 * that requirement returns true.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

namespace Assets.Scripts.AI
{
    public class DefensiveAIIntentFactory : IntentFactory
    {
        public DefensiveAIIntentFactory() : base() { }

        #region Party Building

        public override void AddPlayTower(List<AIIntent> intents)
        {
            AIIntent intent = new AIIntent();
            intents.Add(intent);
            intent.Name = "Place Tower";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = delegate(AIIntent intentParam)
            {
                var match = AIIntent.Match;

                var action = new CreateTowersAction(match, match.CurrentPlayer());
                var cardToTower =
                    GetCardToTower(match);
                action.AddTower(cardToTower);
                return action;
            };

            CustomAIDecision decision = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(decision);
            decision.CustomDecision = delegate(AIIntent intentParam)
            {
                var match = AIIntent.Match;
                var player = match.CurrentPlayer();

                // The cap only applies once the player counts as strongest; a weaker player keeps
                // adding towers with no limit.
                var maxTowers = 3;
                if (player.Hand.Count == 0)
                    return false;
                var cardToTower =
                    GetCardToTower(match);
                if (cardToTower == null)
                    return false;

                // Own strength is the number of card-origin pairs in the player's full military
                // force. Each other living player is measured the same way, but the Vikings player
                // is measured with Damage() instead.
                var playerPower = 
                    IntentFactory.GetMilitaryForce(player, false, int.MaxValue)
                    .CardOriginPairs.Count;
                var numberOfHighestOtherPlayerThreat = 0;
                foreach (IPlayer player2 in AIIntent.Match.LivingPlayers
                    .Where(item => item != player))
                {
                    numberOfHighestOtherPlayerThreat = Math.Max(numberOfHighestOtherPlayerThreat,
                         IntentFactory.GetMilitaryForce(player2, false, int.MaxValue).CardOriginPairs.Count);
                }
                numberOfHighestOtherPlayerThreat = Math.Max(numberOfHighestOtherPlayerThreat,
                    IntentFactory.GetMilitaryForce(AIIntent.Match.VikingsPlayer, false, int.MaxValue).Damage());
                // Owned towers count on the player's side. Example: a force of 3 plus 2 towers
                // against a top threat of 5 gives 5 <= 5, so the player is strongest. With only 2
                // towers it still returns true.
                var playerIsStrongest = numberOfHighestOtherPlayerThreat <= playerPower + player.Towers.Count;

                if (playerIsStrongest && player.Towers.Count >= maxTowers)
                    return false;

                return true;
            };
        }

        #endregion
    }
}
