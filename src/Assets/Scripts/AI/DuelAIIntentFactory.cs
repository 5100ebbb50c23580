/*
 * Duel variant of the intent factory. It adds a tower intent that allows at most one tower and
 * narrows which hand card may be turned into a tower. The intent's Action and its requirement both
 * call the overridden GetCardToTower, so the action uses the same card choice the requirement
 * tested.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

namespace Assets.Scripts.AI
{
    public class DuelAIIntentFactory : IntentFactory
    {
        public DuelAIIntentFactory() : base() { }

        public void AddSingularTower(List<AIIntent> intents)
        {
            AIIntent intent = new AIIntent();
            intents.Add(intent);
            intent.Name = "Place Singular Tower";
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

                // The requirement fails on an empty hand, once the player already owns one tower,
                // or when GetCardToTower finds no card.
                var maxTowers = 1;
                if (player.Hand.Count == 0)
                    return false;
                var cardToTower =
                    GetCardToTower(match);
                if (player.Towers.Count >= maxTowers)
                    return false;
                if (cardToTower == null)
                    return false;
                return true;
            };
        }

        /// <summary>
        /// Returns the first hand card left after two exclusions, or null. A Prince is held back
        /// only when it is the sole Prince in hand, no Prince remains in the deck and no fief has a
        /// Prince lord. Example: a hand of Prince and Vassal with no other Prince anywhere returns
        /// Vassal, and a hand holding only that Prince returns null.
        /// </summary>
        protected override CymeMex.Models.v1.ICard GetCardToTower(CymeMex.Models.v1.IMatch match, List<CardType> cardTypesNotToTower = null)
        {
            var player = match.CurrentPlayer();
            IEnumerable<ICard> cardsToTower = player.Hand;
            if(cardsToTower.Count(item => item.Type == CardType.Prince) == 1) 
            {
                if(!player.Deck.Cards.Any(item => item.Type == CardType.Prince))
                {
                    if(!player.Fiefs.Any(item => item.Lord != null && item.Lord.Type == CardType.Prince))
                        cardsToTower = cardsToTower.Where(item => item.Type != CardType.Prince);
                }
            }
            // Banners are also held back whenever GetIfHasOneAndLastBannerInHand reports true for
            // the player.
            if(GetIfHasOneAndLastBannerInHand(player))
            {
                cardsToTower = cardsToTower.Where(item => item.Type != CardType.Banner);
            }
            return cardsToTower.FirstOrDefault();
        }
    }
}
