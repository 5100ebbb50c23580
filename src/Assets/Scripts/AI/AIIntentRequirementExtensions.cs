/*
 * Decides whether an AI intent's requirements hold, and counts game quantities for players, fiefs
 * and army leaders. The intent check walks the current player's requirement decisions and then the
 * opponents', asking each decision through its own AreRequirementsMet. The static overload picks
 * the players of a group and succeeds when any one of them meets the decision, using either a
 * comparison with other players' counts or a comparison with a fixed number. Every such comparison
 * reduces to a GetFulfillmentCount overload. The remaining helpers total damage, hit points and
 * free slots from the force returned by IntentFactory.GetMilitaryForce.
 */
using System;
using Assets.Scripts.AI;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using System.Collections.Generic;

namespace Assets.Scripts.AI
{
    public static class AIIntentRequirementExtensions
    {
        /// <summary>
        /// Current-player requirements are checked before opponent requirements, and the method
        /// returns false at the first unmet decision. An intent with both lists empty returns true.
        /// </summary>
        public static bool AreRequirementsMet(this AIIntent intent, IMatch match)
        {
            foreach (IAIDecision decision in intent.CurrentPlayerRequirements)
            {
                var areMet = decision.AreRequirementsMet(PlayerGroup.CurrentPlayer, intent, match);

                if (!areMet)
                {
                    return false;
                }
            }

            foreach (IAIDecision decision in intent.OpponentRequirements)
            {
                var areMet = decision.AreRequirementsMet(PlayerGroup.OpponentPlayers, intent, match);

                if (!areMet)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when at least one player in the group satisfies the decision. Any succeeds without
        /// looking at players. An empty group, such as a match with no other players, leaves
        /// playersMatch false for every other kind.
        /// </summary>
        public static bool AreRequirementsMet(AIDecision decision, PlayerGroup playerGroup, IMatch match)
        {
            var playersMatch = false;

            if (decision.QuantityDecision == QuantityDecision.Any)
            {
                playersMatch = true;
            }
            else if (decision.QuantityDecision.IsRelativeToOtherPlayer())
            {
                foreach (var currentPlayer in GetPlayersFor(playerGroup, match))
                {
                    if (currentPlayer.FulfillsRelativeRequirements(decision, match))
                    {
                        playersMatch = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (var currentPlayer in GetPlayersFor(playerGroup, match))
                {
                    if (currentPlayer.FulfillsAbsoluteRequirements(decision))
                    {
                        playersMatch = true;
                        break;
                    }
                }
            }
            return playersMatch;
        }

        /// <summary>
        /// The players are yielded lazily. CurrentPlayer yields just that player, and any other
        /// group yields every player in match.Players except the current one. For these interface
        /// types, != is reference equality.
        /// </summary>
        private static IEnumerable<IPlayer> GetPlayersFor(PlayerGroup playerGroup, IMatch match)
        {
            var currentPlayer = match.CurrentPlayer();

            if (playerGroup == PlayerGroup.CurrentPlayer)
            {
                yield return currentPlayer;
            }
            else
            {
                foreach (var player in match.Players)
                {
                    if (player != currentPlayer)
                    {
                        yield return player;
                    }
                }
            }
        }

        /// <summary>
        /// Compares this player's count with another player's count for the same decision. IsNot
        /// negates each comparison result. Example: LessThanCurrentPlayer with this player holding
        /// 3 cards and the current player 5 gives 3 &lt; 5, true, and false when IsNot is set.
        /// </summary>
        public static bool FulfillsRelativeRequirements(this IPlayer player, AIDecision aiDecision, IMatch match)
        {
            var fulfillmentCount = player.GetFulfillmentCount(aiDecision);

            if (aiDecision.QuantityDecision == QuantityDecision.LessThanCurrentPlayer)
            {
                if (player == match.CurrentPlayer())
                {
                    throw new Exception("Error - comparing player against itself");
                }
                var compare = fulfillmentCount < match.CurrentPlayer().GetFulfillmentCount(aiDecision);
                if (aiDecision.IsNot)
                {
                    return !compare;
                }
                return compare;
            }

            if (aiDecision.QuantityDecision == QuantityDecision.LessThanVikings)
            {
                var compare = fulfillmentCount < match.VikingsPlayer.GetFulfillmentCount(aiDecision);
                if (aiDecision.IsNot)
                {
                    return !compare;
                }
                return compare;
            }

            if (aiDecision.QuantityDecision == QuantityDecision.MoreThanCurrentPlayer)
            {
                if (player == match.CurrentPlayer())
                {
                    throw new Exception("Error - comparing player against itself");
                }
                var compare = fulfillmentCount > match.CurrentPlayer().GetFulfillmentCount(aiDecision);
                if (aiDecision.IsNot)
                {
                    return !compare;
                }
                return compare;
            }

            // Minimum and maximum counts over every other player in match.Players. With no other
            // players, max stays 0 and min stays int.MaxValue, so both "any opponent" comparisons
            // come out false for non-negative counts before IsNot is applied.
            var maxOpponentCount = 0;
            var minOpponentCount = int.MaxValue;
            foreach (var opponent in match.Players)
            {
                if (opponent != player)
                {
                    var opponentCompareCount = opponent.GetFulfillmentCount(aiDecision);
                    maxOpponentCount = Math.Max(maxOpponentCount, opponentCompareCount);
                    minOpponentCount = Math.Min(minOpponentCount, opponentCompareCount);
                }
            }

            // Beating any one opponent is enough, so the minimum is compared. Example: opponents
            // at 2 and 6 and this player at 4 gives 4 > 2, true.
            if (aiDecision.QuantityDecision == QuantityDecision.MoreThanAnyOpponent)
            {
                var compare = fulfillmentCount > minOpponentCount;
                if (aiDecision.IsNot)
                {
                    return !compare;
                }
                return compare;
            }

            // Trailing any one opponent is enough, so the maximum is compared. With the same
            // counts, 4 < 6 is true.
            if (aiDecision.QuantityDecision == QuantityDecision.LessThanAnyOpponent)
            {
                var compare = fulfillmentCount < maxOpponentCount;
                if (aiDecision.IsNot)
                {
                    return !compare;
                }
                return compare;
            }

            // The opponent is taken from the current turn's main action through
            // GetCurrentOpponent.
            if (aiDecision.QuantityDecision == QuantityDecision.MoreThanCurrentOpponent)
            {
                var opponent = player.GetCurrentOpponent(match);
                var compare = fulfillmentCount > opponent.GetFulfillmentCount(aiDecision);
                if (aiDecision.IsNot)
                {
                    return !compare;
                }
                return compare;
            }

            if (aiDecision.QuantityDecision == QuantityDecision.LessThanCurrentOpponent)
            {
                var opponent = player.GetCurrentOpponent(match);
                var compare = fulfillmentCount < opponent.GetFulfillmentCount(aiDecision);
                if (aiDecision.IsNot)
                {
                    return !compare;
                }
                return compare;
            }

            // Reached only by kinds that reach this method but match none of the branches above.
            throw new NotImplementedException("The following isn't implemented: " + aiDecision.QuantityDecision);
        }

        /// <summary>
        /// If this player is not the actor of the turn's main action, the actor is the opponent. If
        /// this player is the actor, the opponent is the target player of a politics or attack
        /// action, and any other action type throws.
        /// </summary>
        private static IPlayer GetCurrentOpponent(this IPlayer player, IMatch match)
        {
            var turn = match.CurrentTurn();
            var action = turn.MainAction;
            if (player != action.Actor)
            {
                return action.Actor;
            }
            if (action is IPoliticsAction)
            {
                return ((IPoliticsAction)action).TargetPlayer;
            }
            if (action is IAttackAction)
            {
                return ((IAttackAction)action).TargetPlayer;
            }
            throw new NotImplementedException("Getting opponent for " + action + " not implemented");
        }

        /// <summary>
        /// True for the kinds FulfillsRelativeRequirements compares against other players.
        /// </summary>
        public static bool IsRelativeToOtherPlayer(this QuantityDecision quantityDecision)
        {
            switch (quantityDecision)
            {
                case QuantityDecision.MoreThanAnyOpponent:
                case QuantityDecision.LessThanAnyOpponent:
                case QuantityDecision.MoreThanCurrentOpponent:
                case QuantityDecision.LessThanCurrentOpponent:
                case QuantityDecision.MoreThanCurrentPlayer:
                case QuantityDecision.LessThanCurrentPlayer:
                case QuantityDecision.LessThanVikings:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Compares the player's count with the fixed QuantityNumber, and WithAny means a count of
        /// at least one. IsNot is applied after the switch. Example: MoreThan with QuantityNumber 2
        /// and a count of 3 is true, or false with IsNot.
        /// </summary>
        public static bool FulfillsAbsoluteRequirements(this IPlayer player, AIDecision aiDecision)
        {
            var fulfillmentCount = player.GetFulfillmentCount(aiDecision);

            var toReturn = false;

            switch (aiDecision.QuantityDecision)
            {
                case QuantityDecision.Exactly:
                    toReturn = fulfillmentCount == aiDecision.QuantityNumber;
                    break;
                case QuantityDecision.MoreThan:
                    toReturn = fulfillmentCount > aiDecision.QuantityNumber;
                    break;
                case QuantityDecision.LessThan:
                    toReturn = fulfillmentCount < aiDecision.QuantityNumber;
                    break;
                case QuantityDecision.WithAny:
                    toReturn = (fulfillmentCount > 0);
                    break;
                case QuantityDecision.WithMost:
                    throw new Exception("WithFewest and WithMost should not be used in requirements, only targeting");
                case QuantityDecision.WithFewest:
                    throw new Exception("WithFewest and WithMost should not be used in requirements, only targeting");
                default:
                    throw new NotImplementedException("No case support for " + aiDecision.QuantityDecision +
                                                      " within FulfillsAbsoluteRequirements member.");
            }

            if (aiDecision.IsNot)
            {
                return !toReturn;
            }
            return toReturn;
        }

        /// <summary>
        /// Maps each quantifiable category to a number for one player. A null player throws before
        /// any counting.
        /// </summary>
        public static int GetFulfillmentCount(this IPlayer player, AIDecision aiDecision)
        {
            if (player == null)
            {
                throw new ArgumentException("The player argument is null and it shouldn't be");
            }

            var toReturn = 0;

            switch (aiDecision.QuantifiableCategory)
            {
                case QuantifiableCategory.ArmyPool:
                    toReturn = player.ArmyHand.Count;
                    break;
                case QuantifiableCategory.CardsInDeck:
                    toReturn = player.Deck.NumberOfCardsRemaining();
                    break;
                case QuantifiableCategory.CardsInHand:
                    toReturn = player.Hand.Count;
                    break;
                case QuantifiableCategory.FiefWithLord:
                case QuantifiableCategory.FiefWithPrinceLord:
                case QuantifiableCategory.FiefWithChampionLord:
                case QuantifiableCategory.FiefWithVassalLord:
                case QuantifiableCategory.FiefWithNonPrinceLord:
                case QuantifiableCategory.FiefWithNoLord:
                case QuantifiableCategory.FiefWithProperty:
                case QuantifiableCategory.FiefWithNoMarket:
                    // Fief-condition categories count fiefs whose own count is above zero, so a
                    // fief with two matching properties adds one. Example: three fiefs, two with a
                    // lord, gives FiefWithLord 2.
                    foreach (var fief in player.Fiefs)
                    {
                        var foundClause = fief.GetFulfillmentCount(aiDecision) > 0;
                        if (foundClause)
                        {
                            toReturn++;
                        }
                    }
                    break;
                case QuantifiableCategory.Fief:
                    toReturn = player.Fiefs.Count;
                    break;
                // Counts the player's army leaders whose anchor card has the decision's CardType.
                case QuantifiableCategory.SpecificFieldedArmyLeader:
                    foreach (var lord in player.ArmyLeaders)
                    {
                        if (lord.Anchor.Type == aiDecision.CardType)
                        {
                            toReturn++;
                        }
                    }
                    break;
                // Total of slotted armies across all of the player's army leaders. The SlottedArmy
                // case below computes the same sum.
                case QuantifiableCategory.GarrisonedArmy:
                    foreach (var lord in player.ArmyLeaders)
                    {
                        toReturn += lord.SlottedArmies.Count;
                    }
                    break;
                case QuantifiableCategory.InPlayBanner:

                    toReturn = player.BannersContainer.BannerCards.Count;
                    break;
                // 1 when the player is king, otherwise 0.
                case QuantifiableCategory.King:
                    if (player.IsKing)
                    {
                        toReturn = 1;
                    }
                    break;
                case QuantifiableCategory.SlottedArmy:
                    foreach (var lord in player.ArmyLeaders)
                    {
                        toReturn += lord.SlottedArmies.Count;
                    }
                    break;
                // The three Potential categories build the force with the same arguments. The
                // second argument is false, the position GetPotentialDamageDealt fills with
                // considerInHand. PotentialArmy counts army-type cards, PotentialDamage sums
                // TypeDamage, and PotentialDefense counts every card-origin pair rather than
                // summing hit points.
                case QuantifiableCategory.PotentialArmy:
                    var militaryForce = IntentFactory.GetMilitaryForce(player, false, int.MaxValue, false);
                    toReturn = militaryForce.CardOriginPairs.Where(item => item.Card.Type.IsArmyCardType()).Count();

                    break;
                case QuantifiableCategory.PotentialDamage:
                    var force = IntentFactory.GetMilitaryForce(player, false, int.MaxValue, false);
                    toReturn = force.CardOriginPairs.Sum(pair => pair.Card.Type.TypeDamage());

                    break;
                case QuantifiableCategory.PotentialDefense:
                    var defenseForce = IntentFactory.GetMilitaryForce(player, false, int.MaxValue, false);
                    toReturn = defenseForce.CardOriginPairs.Count;

                    break;
                // Total properties across all the player's fiefs, whatever their type.
                case QuantifiableCategory.Property:
                    foreach (var fief in player.Fiefs)
                    {
                        toReturn += fief.Properties.Count;
                    }
                    break;
                // Counts the cards in hand of the decision's CardType.
                case QuantifiableCategory.SpecificCardInHand:
                    foreach (var card in player.Hand)
                    {
                        if (card.Type == aiDecision.CardType)
                        {
                            toReturn++;
                        }
                    }
                    break;
                case QuantifiableCategory.Tower:
                    toReturn = player.Towers.Count;
                    break;
                default:
                    throw new NotImplementedException("The following isn't implemented: " +
                                                      aiDecision.QuantifiableCategory);
            }
            return toReturn;
        }

        /// <summary>
        /// Adds each leader's free slots (MaxSlottedArmies minus slotted) to the room left for
        /// fielded armies. Example: leaders with maximum 3 holding 1 and 3 give 2 + 0, and a
        /// fielded maximum of 4 with one card in ArmyHand adds 3, for a total of 5.
        /// </summary>
        public static int GetOpenArmySlots(this IPlayer player)
        {
            var toReturn = 0;

            foreach (var item in player.ArmyLeaders.Select(leader => leader.MaxSlottedArmies() - leader.SlottedArmies.Count))
            {
                toReturn += item;
            }

            toReturn += player.GetMaximumFieldedArmies() - player.ArmyHand.Count;

            return toReturn;
        }

        /// <summary>
        /// Sums TypeDamage over every card in the force. considerInHand is passed straight to
        /// GetMilitaryForce.
        /// </summary>
        public static int GetPotentialDamageDealt(this IPlayer player, bool considerInHand)
        {
            var force = IntentFactory.GetMilitaryForce(player, considerInHand, int.MaxValue, false);
            var damageDealt = 0;
            foreach (var originPair in force.CardOriginPairs)
            {
                damageDealt += originPair.Card.Type.TypeDamage();
            }
            return damageDealt;
        }

        /// <summary>
        /// Sums TypeHitPoints over the force, then adds one per tower unless considerTowers is
        /// false. considerTowers defaults to true.
        /// </summary>
        public static int GetPotentialDamageAbsorption(this IPlayer player, bool considerInHand,
                                                              bool considerTowers = true)
        {
            var force = IntentFactory.GetMilitaryForce(player, considerInHand, int.MaxValue, false);
            var toReturn = 0;
            foreach (var originPair in force.CardOriginPairs)
            {
                toReturn += originPair.Card.Type.TypeHitPoints();
            }
            if (considerTowers)
            {
                toReturn += player.Towers.Count;
            }
            return toReturn;
        }

        /// <summary>
        /// Counts only lord-type cards, at their hit points, and King cards, at 1 each. All other
        /// cards in the force add nothing, and the hand is never included. Example: a lord type
        /// worth 2 hit points, a King and one tower with considerTowers gives 4.
        /// </summary>
        public static int GetStickyDamageAbsorption(this IPlayer player, bool considerTowers)
        {
            var force = IntentFactory.GetMilitaryForce(player, false, int.MaxValue, false);
            var toReturn = 0;
            foreach (var originPair in force.CardOriginPairs)
            {
                if (originPair.Card.Type.IsLordCardType())
                {
                    toReturn += originPair.Card.Type.TypeHitPoints();
                }
                else if (originPair.Card.Type == CardType.King)
                {
                    toReturn += 1;
                }
            }
            if (considerTowers)
            {
                toReturn += player.Towers.Count;
            }
            return toReturn;
        }

        /// <summary>
        /// Per-fief count, mostly 0 or 1. A lord condition that fails breaks out of the switch and
        /// falls to the final return 0, while unknown categories throw.
        /// </summary>
        public static int GetFulfillmentCount(this IFief fief, AIDecision decision)
        {
            switch (decision.QuantifiableCategory)
            {
                case QuantifiableCategory.Fief:
                    return 1;
                case QuantifiableCategory.FiefWithLord:
                    if (fief.Lord != null)
                    {
                        return 1;
                    }
                    break;
                case QuantifiableCategory.FiefWithPrinceLord:
                    if (fief.Lord != null && fief.Lord.Type == CardType.Prince)
                    {
                        return 1;
                    }
                    break;
                case QuantifiableCategory.FiefWithVassalLord:
                    if (fief.Lord != null && fief.Lord.Type == CardType.Vassal)
                    {
                        return 1;
                    }
                    break;
                case QuantifiableCategory.FiefWithChampionLord:
                    if (fief.Lord != null && fief.Lord.Type == CardType.Champion)
                    {
                        return 1;
                    }
                    break;
                case QuantifiableCategory.FiefWithNoLord:
                    if (fief.Lord == null)
                    {
                        return 1;
                    }
                    break;
                case QuantifiableCategory.FiefWithNonPrinceLord:
                    if (fief.Lord != null && fief.Lord.Type != CardType.Prince)
                    {
                        return 1;
                    }
                    break;
                // Returns 0 as soon as any Marketplace is found, otherwise 1, including for a fief
                // with no properties.
                case QuantifiableCategory.FiefWithNoMarket:
                    {
                        foreach (var card in fief.Properties)
                        {
                            if (card.Type == CardType.Marketplace)
                            {
                                return 0;
                            }
                        }
                        return 1;
                    }
                case QuantifiableCategory.FiefWithProperty:
                case QuantifiableCategory.Property:
                    // For the four listed property types, only properties of that type are
                    // counted. Any other CardType counts all properties. Example: a fief with
                    // Church, Church and Land gives 2 for Church, and 3 for an unlisted type.
                    switch (decision.CardType)
                    {
                        case CardType.Marketplace:
                        case CardType.Church:
                        case CardType.Cathedral:
                        case CardType.Land:
                            {
                                var toReturn = 0;
                                foreach (var prop in fief.Properties)
                                {
                                    if (prop.Type == decision.CardType)
                                    {
                                        toReturn++;
                                    }
                                }
                                return toReturn;
                            }
                    }
                    return fief.Properties.Count;
                default:
                    throw new NotImplementedException("The following isn't implemented: " +
                                                      decision.QuantifiableCategory);
            }
            return 0;
        }

        /// <summary>
        /// Per-leader count: SlottedArmy gives the number of slotted armies, and
        /// SpecificFieldedArmyLeader gives 1 when the anchor's type matches the decision's
        /// CardType, else 0. Other categories throw.
        /// </summary>
        public static int GetFulfillmentCount(this IArmyLeader leader, AIDecision decision)
        {
            switch (decision.QuantifiableCategory)
            {
                case QuantifiableCategory.SlottedArmy:
                    return leader.SlottedArmies.Count;
                case QuantifiableCategory.SpecificFieldedArmyLeader:
                    if (leader.Anchor.Type == decision.CardType)
                    {
                        return 1;
                    }
                    return 0;

                default:
                    throw new NotImplementedException("The following isn't implemented: " +
                                                      decision.QuantifiableCategory);
            }
        }
    }
}
