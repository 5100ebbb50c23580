/*
 * Extends the intent factory with duel-specific AI intents: a treachery play against opponents
 * with several mercenaries, a vassal emissary gated on Viking bead and token counts, a tower play,
 * and a defense-force chooser for attacks. Each method appends a new AIIntent to the caller's
 * list. It gives that intent an Action lambda that builds the game action, plus requirements that
 * decide whether the intent applies. Every lambda reads the match through the static
 * AIIntent.Match when it runs, so it sees whatever match is current at that moment. In the
 * treachery intent, the custom requirement also picks and stores the target player and army leader
 * that its Action later reads, so that requirement must run first.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

namespace Assets.Scripts.AI
{
    public class SecondaryDuelAIIntentFactory : IntentFactory
    {
        /// <summary>
        /// Targets opponents with more than one fielded mercenary leader, and needs a treachery
        /// card in the current player's hand.
        /// </summary>
        public void AddTreacheryOnMercenaryIfTheyHaveMultiple(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intents.Add(intent);
            intent.Name = "Play treachery on mercenary if they have more than one";
            intent.IntentTarget = PlayerGroup.OpponentPlayers;
            intent.Action = (AIIntent intentParam) =>
            {
                IMatch match = AIIntent.Match;
                // TargetPlayer and TargetArmyLeader are not set here; they come from
                // GetAndSetTargetPlayerAndArmyLeader in the custom requirement below.
                return new TreacheryAction(match, match.CurrentPlayer(), 
                    intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), intentParam.TargetPlayer, intentParam.TargetArmyLeader);
            };

            AIDecision opponentTargetArmyLeaderDecision = new AIDecision();
            intent.OpponentTargetPlayerDecisions.Add(opponentTargetArmyLeaderDecision);
            // The player filter is configured as more than one fielded army leader of mercenary
            // type: two mercenaries pass this count, one does not.
            opponentTargetArmyLeaderDecision.QuantifiableCategory = QuantifiableCategory.SpecificFieldedArmyLeader;
            opponentTargetArmyLeaderDecision.QuantityDecision = QuantityDecision.MoreThan;
            opponentTargetArmyLeaderDecision.QuantityNumber = 1;
            opponentTargetArmyLeaderDecision.CardType = CardType.Mercenary;
            // The leader filter accepts any mercenary leader once the player has passed the
            // stricter count above.
            intent.OpponentTargetLeaderDecisions.Add(new AIDecision { QuantifiableCategory = QuantifiableCategory.SpecificFieldedArmyLeader, QuantityDecision = QuantityDecision.WithAny, CardType = CardType.Mercenary });

            AIDecision currentPlayerHasTreachery = new AIDecision();
            intent.CurrentPlayerRequirements.Add(currentPlayerHasTreachery);
            currentPlayerHasTreachery.QuantityDecision = QuantityDecision.WithAny;
            currentPlayerHasTreachery.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
            currentPlayerHasTreachery.CardType = CardType.Treachery;

            CustomAIDecision targetOpponentWithMultipleMercenaries = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(targetOpponentWithMultipleMercenaries);
            targetOpponentWithMultipleMercenaries.CustomDecision = (AIIntent intentParam) =>
            {
                IMatch match = AIIntent.Match;
                List<IPlayer> possibleTargetPlayers = GetSpecializedPossibleTargetPlayersForIntent(intentParam);
                // With no candidate opponents there is nothing to target, so the intent is
                // rejected before any leader search.
                if (possibleTargetPlayers.Count == 0)
                {
                    return false;
                }
                // Orders leaders by how many armies are slotted, so 2 slotted sorts before 3.
                // Equal non-zero counts fall back to the damage of each leader's first slotted
                // army type. Equal counts of zero compare as equal without touching index 0,
                // because the Count > 0 guard holds for both leaders when their counts match.
                Comparison<IArmyLeader> armyLeaderComparison = (IArmyLeader x, IArmyLeader y) =>
                {
                    var sizeComparison = x.SlottedArmies.Count.CompareTo(y.SlottedArmies.Count);
                    if (sizeComparison == 0 && x.SlottedArmies.Count > 0)
                    {
                        sizeComparison = x.SlottedArmies[0].Type.TypeDamage().CompareTo(y.SlottedArmies[0].Type.TypeDamage());
                    }
                    return sizeComparison;
                };
                var allFilteredArmyLeaders = intentParam.GetAllFilteredArmyLeaders(possibleTargetPlayers, armyLeaderComparison);
                // Side effect: stores the chosen target player and leader on the intent, which
                // both the check below and the Action then use.
                intentParam.GetAndSetTargetPlayerAndArmyLeader(allFilteredArmyLeaders, possibleTargetPlayers);
                return TreacheryAction.CanPerformAction(match, match.CurrentPlayer(),
                    intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), intentParam.TargetPlayer, intentParam.TargetArmyLeader);
            };
        }

        /// <summary>
        /// Virtual, so a subclass can replace the gating rules.
        /// </summary>
        public virtual void AddSendVassalEmissaryWithSpecialRequirements(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intent.Name = "Send Vassal";
            intents.Add(intent);
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (AIIntent intentParam) =>
            {
                IMatch match = AIIntent.Match;
                return new SendEmissaryAction(match, match.CurrentPlayer(),
                    intentParam.GetCurrentPlayerCardInHand(CardType.Vassal));
            };

            CustomAIDecision customAIDecision = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(customAIDecision);
            customAIDecision.CustomDecision = (AIIntent intentParam) =>
            {
                IMatch match = AIIntent.Match;
                // Only considers sending a vassal when at most one Viking bead remains; with two
                // or more it declines.
                if (match.Vikings.RemainingBeads() > 1)
                {
                    return false;
                }
                // The opponent is whichever of the first two players is not current, so the match
                // needs at least two players.
                IPlayer opponentPlayer = match.Players[0].Equals(match.CurrentPlayer()) ? match.Players[1] : match.Players[0];
                // Also declines once the Vikings have drawn army cards and the opponent holds
                // exactly one Viking token.
                if (match.Vikings.HaveDrawnArmyCards && match.Vikings.TokenDictionary[opponentPlayer] == 1)
                {
                    return false;
                }
                return SendEmissaryAction.CanPerformAction(match, match.CurrentPlayer(),
                    intentParam.GetCurrentPlayerCardInHand(CardType.Vassal));
            };
        }

        /// <summary>
        /// Overrides the base tower intent with a stricter trigger: three or more counter cards in
        /// hand and no tower creation yet this turn.
        /// </summary>
        public override void AddPlayTower(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            intents.Add(intent);
            intent.Name = "Place Tower";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (AIIntent intentParam) =>
            {
                IMatch match = AIIntent.Match;
                var action = new CreateTowersAction(match, match.CurrentPlayer());
                // Only the first counter card in hand is added as a tower, so one run of this
                // action adds one tower.
                ICard ally = match.CurrentPlayer().Hand.FirstOrDefault(x => x.Type == CardType.Counter);
                if (ally == null)
                {
                    throw new Exception("AI tried to tower allies card that did not exist");
                }
                action.AddTower(ally);
                return action;
            };

            CustomAIDecision hasTowers = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(hasTowers);
            hasTowers.CustomDecision = (AIIntent intentParam) =>
            {
                IMatch match = AIIntent.Match;
                IPlayer player = match.CurrentPlayer();
                // Stops a second tower action within the same turn.
                if (match.CurrentTurn().Actions.Any(x => x.Type.Equals(ActionType.CreateTowers)))
                {
                    return false;
                }

                // More than two means at least three; with three counters, one becomes a tower and
                // two stay in hand.
                return player.Hand.Count(x => x.Type == CardType.Counter) > 2 && CreateTowersAction.CanPerformAction(match, player);
            };
        }

        /// <summary>
        /// Overrides defense selection. Returns either a resignation or a
        /// MilitaryForceSelectionAction whose force is built by the first of five branches whose
        /// condition holds.
        /// </summary>
        public override void AddBattleWaitingForDefenseForceSelection(List<AIIntent> intents)
        {
            AIIntent intent = null;

            intent = new AIIntent();
            intents.Add(intent);
            intent.Name = "Select Defense force";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (AIIntent intentParam) =>
            {
                IMatch match = AIIntent.Match;
                AttackAction attackAction = match.CurrentTurn().MainAction as AttackAction;

                IPlayer player = match.CurrentPlayer();

                // Every later step, including the lord reordering and the first-card branches,
                // depends on the order of this candidate list.
                var possibleCards = GetMilitaryForceInList(player, true);
                // With no candidates the AI resigns, which also keeps the later possibleCards[0]
                // lookups away from an empty list.
                if (possibleCards.Count == 0)
                {
                    return new ResignMilitaryBattleAction(match, match.CurrentPlayer(),
                        match.CurrentTurn().MainAction as IAttackAction);
                }

                int damageWeNeedToTake = attackAction.AttackForce.Damage();
                // Each tower absorbs one point unless the towers are the ones under attack; for
                // example, attack damage 5 with 1 tower leaves 4.
                if (attackAction.Type != ActionType.AttackTowers)
                {
                    damageWeNeedToTake -= AIIntent.Match.CurrentPlayer().Towers.Count;
                }

                if (attackAction.Type == ActionType.AttackSiege)
                {
                    var fief = attackAction.TargetFief;
                    int hpOnDefenseUnits = fief.Anchor.Type.TypeHitPoints();
                    // A siege also lets the fief's anchor soak all but one of its hit points;
                    // continuing the example, anchor hit points of 3 lower 4 to 2.
                    damageWeNeedToTake -= hpOnDefenseUnits - 1;
                    // Moves the fief's lord to the front of the candidates so it is tried first,
                    // but a king already in first place keeps that slot and the lord goes second.
                    if (fief.Lord != null && possibleCards.Any(item => item.Card == fief.Lord))
                    {
                        var removed = possibleCards.FirstOrDefault(item => item.Card == fief.Lord);
                        possibleCards.Remove(removed);
                        var insertIndex = possibleCards.Count > 0 && possibleCards[0].Card.Type == CardType.King ? 1 : 0;
                        possibleCards.Insert(insertIndex, removed);
                    }
                }

                // When towers and anchor cover the whole attack, the AI commits no defenders and
                // resigns.
                if (damageWeNeedToTake <= 0)
                {
                    return new ResignMilitaryBattleAction(match, match.CurrentPlayer(),
                        match.CurrentTurn().MainAction as IAttackAction);
                }

                IMilitaryForce potentialAiForce = new DukedomMilitaryForce(AIIntent.Match, player);
                var enemyGrabAmount = attackAction.AttackForce.CardOriginPairs.Count;
                var numberOfMercs = attackAction.AttackForce.CardOriginPairs.Count(x => x.Card.Type == CardType.Mercenary);
                // Discounts all mercenaries but one from the attacker's card count: 4 attacking
                // cards with 3 mercenaries give 4 - 2 = 2, while zero or one mercenary leaves all
                // 4.
                var amountSparedForMercs = enemyGrabAmount - Math.Max(0, numberOfMercs - 1);
                var defendingDamage = possibleCards.Sum(x => x.Card.Type.TypeDamage());
                // True when the candidates' total damage reaches that discounted count.
                bool areMilitarySwaps = defendingDamage >= amountSparedForMercs;

                // Adds candidates in order, skipping any the force rejects, until the added damage
                // reaches the full attacking card count, not the discounted one, or the list runs
                // out.
                if (areMilitarySwaps)
                {
                    int damageAdded = 0;
                    foreach (var cardOriginPair in possibleCards)
                    {
                        if (
                            potentialAiForce.CanAdd(cardOriginPair.Card, cardOriginPair.Origin))
                        {
                            potentialAiForce.Add(cardOriginPair.Card, cardOriginPair.Origin);
                            damageAdded += cardOriginPair.Card.Type.TypeDamage();
                            if (damageAdded >= enemyGrabAmount)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (possibleCards.Count >= damageWeNeedToTake && attackAction.Type != ActionType.AttackTowers)
                {
                    // With at least one candidate per point of remaining damage, only the first
                    // damageWeNeedToTake cards are tried. A rejected card is not replaced by a
                    // later one, so the force can end up short.
                    for (var i = 0; i < damageWeNeedToTake; i++)
                    {
                        var possibleMilitaryPair = possibleCards[i];
                        if (
                            potentialAiForce.CanAdd(possibleMilitaryPair.Card, possibleMilitaryPair.Origin))
                        {
                            potentialAiForce.Add(possibleMilitaryPair.Card, possibleMilitaryPair.Origin);
                        }
                    }
                }
                else if ((attackAction.Type == ActionType.AttackTowers &&
                          player.Fiefs.Count(x => x.Lord != null) + player.Towers.Count > damageWeNeedToTake) ||
                         (attackAction.Type == ActionType.AttackRaid &&
                          player.Fiefs.Count(x => x.Lord != null) + attackAction.TargetFief.Properties.Count >
                          damageWeNeedToTake))
                {
                    // Tower attacks and raids where lorded fiefs plus towers or raided properties
                    // exceed the damage: only candidates located in a fief are used. Counting
                    // stops once that many have been added.
                    int amount = damageWeNeedToTake;
                    int i = 0;
                    foreach (var item in possibleCards.Where(x => x.Origin.WrappedLocation is IFief))
                    {
                        if (potentialAiForce.CanAdd(item.Card, item.Origin))
                        {
                            potentialAiForce.Add(item.Card, item.Origin);
                            i++;
                        }
                        if (i >= amount)
                        {
                            break;
                        }
                    }

                }
                else if (attackAction.Type == ActionType.AttackSiege && player.Fiefs.Count == 1)
                {
                    // Siege against a player with a single fief: commits just the first candidate,
                    // which after the reordering above may be the king or the fief's lord.
                    var firstPair = possibleCards[0];
                    if (potentialAiForce.CanAdd(firstPair.Card, firstPair.Origin))
                    {
                        potentialAiForce.Add(firstPair.Card, firstPair.Origin);
                    }
                }
                else
                {
                    // Fallback: if the first candidate would come from hand the AI resigns;
                    // otherwise it commits only that one card.
                    var firstPair = possibleCards[0];
                    if (firstPair.Origin.Matches(GameLocation.Hand))
                    {
                        return new ResignMilitaryBattleAction(match, match.CurrentPlayer(),
                            match.CurrentTurn().MainAction as IAttackAction);
                    }
                    if (
                            potentialAiForce.CanAdd(firstPair.Card, firstPair.Origin))
                    {
                        potentialAiForce.Add(firstPair.Card, firstPair.Origin);
                    }
                }

                // The force is empty if CanAdd rejected every candidate that was tried.
                return new MilitaryForceSelectionAction(match, AIIntent.Match.CurrentPlayer(), attackAction, false)
                {
                    SelectedMilitaryForce = potentialAiForce
                };
            };
        }
    }
}
