using System;
using System.Collections.Generic;
using Assets.Scripts.AI;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

// Class to provide possible game actions for the AI.
// AddIntent provides the intent the AI may take. Add conditions within the taking of the intent to invalidate it for the AI to take.
// An example: Inside AddSiegeFief an optimal intent would follow the following structure:
// Intent is the action provided by IntentFactory.
// 1 - Define the AIIntent. This is a collection of the requirements to take the intent.
// 2 - Define the Action. This is an action (order from the client) on the match.
// 3- Specify required decisions.
// 		For example look at the AIDecisions contained within AddSiegeFief.
// AIIntent defines the decisions under the hood. IntentFactory's purpose is to define the action and the decisions for those actions
public abstract partial class IntentFactory {
	public virtual void AddSiegeFief(List<AIIntent> intents, bool requirePrinceOrVassal = false, bool isVikingAttack = false) {
		CustomAIDecision intentsCustomDecision = null;
		var intent = new AIIntent {
			Name = "Siege Property",
			IntentTarget = PlayerGroup.OpponentPlayers, // who we target
			// This action is not taken here. It's just the rule, but not the action
			// Each intent takes on specific checks to continue on. This is defined below.
			Action = (intentParam) => {
				var match = AIIntent.Match;
				var player = intentParam.TargetPlayer; // Find a player in the rule
				return new AttackAction(match, match.CurrentPlayer(), player, intentParam.TargetFief, ActionType.AttackSiege, isVikingAttack);
			},
		};

		intentsCustomDecision = new CustomAIDecision();
		intent.CurrentPlayerRequirements.Add(intentsCustomDecision);
		intentsCustomDecision.CustomDecision = (intentParam) => {
			var match = AIIntent.Match;
			var current = match.CurrentPlayer(); // Defines curent player

			// Viking attacks are never skipped as mean actions.
			if(!isVikingAttack && ShouldSkipOverMeanAction()) {
				return false;
			}

			// AI is set to medium or easy - limit vassal targeting.
			// Only target fiefs with Princes or Vassals on them.
			// This seems a little messy because there is a ShouldSkipOverMeanAction check going on, but this is because of how harshly we want to treat swapping lords versus a low deck amount and cathedrals.
			if(requirePrinceOrVassal) {
				// Requires that the current player's own fiefs include one led by a Prince or
				// Vassal, not the target's.
				var hasLordPlayer = current.Fiefs.Any((item) => { return item.Lord != null && (item.Lord.Type == CardType.Prince || item.Lord.Type == CardType.Vassal); });
				if(!hasLordPlayer) {
					return false;
				}
			}

			//Return false if no remaining possible player to attack.
			var targetedPlayers = GetSpecializedPossibleTargetPlayersForIntent(intent);
			// When no opponent can be targeted, the intent is dropped before any force is
			// computed.
			if(targetedPlayers.Count == 0) {
				return false;
			}

			// Don't target our enemy during low deck panic if the church controller holds a cathedral
			// and we have church cards both in our hand and on our fiefs.
			if(AIDifficulty != AIDifficultyMode.Low && current.Deck.Cards.Count < LowDeckPanicCardCount) {
				// This block runs only outside Low difficulty and when the current deck is below
				// LowDeckPanicCardCount. All four conditions must hold to cancel the siege.
				var targetPlayer = match.PlayerWithChurchControl();
				if(targetPlayer != null && targetPlayer.Fiefs.Any(x => x.Properties.Any(y => y.Type.Equals(CardType.Cathedral)))) {
					if(current.Hand.Any(x => x.Type.Equals(CardType.Church))) {
						if (current.Fiefs.Any(x => x.Properties.Any(y => y.Type.Equals(CardType.Church)))) {
							return false;
						}
					}
				}
			}

			// Since we are after their main castle, we want to see if we can still eventually ping their main castle if we hit each defense with every card we have, ignoring any defensive win check.
			var player = (isVikingAttack) ? match.VikingsPlayer : current;
			// Two forces are built from the same player. The last argument false gives the full
			// force and true gives the safe force; the checks below use both.
			var fullPotentialAttackersForce = GetMilitaryForce(player, true, int.MaxValue, false);
			var fullPotentialAttackers = fullPotentialAttackersForce.CardOriginPairs.ToList();
			var potentialFullAttackDamage = fullPotentialAttackers.Sum(x => x.Card.Type.TypeDamage());
			var potentialSafeAttackersForce = GetMilitaryForce(player, true, int.MaxValue, true);
			var potentialSafeAttackers = potentialSafeAttackersForce.CardOriginPairs.ToList();

			Func<IFief, bool> forceCheck = (fief) => {
				// The fiefs come from GetAllFilteredFiefs over targetedPlayers, so a matching
				// owner is expected here.
				var opposingPlayer = targetedPlayers.FirstOrDefault(x => x.Fiefs.Contains(fief));
				var opposingForce = GetMilitaryForce(opposingPlayer, false, int.MaxValue, false);
				var opposingCards = opposingForce.CardOriginPairs.ToList();
				var largeHandMargin = opposingPlayer.Hand.Count > 3 ? 1 : 0;
				var fiefHitPoints = fief.Anchor.Type.TypeHitPoints();
				var opponentPotentialDamageAbsorption = opposingPlayer.GetPotentialDamageAbsorption(false, true);

				// Take the direct route when total potential damage covers every absorber plus the
				// anchor's hit points plus 1 when the rival holds more than three cards. Example:
				// damage 7 against absorption 3, hit points 2 and a hand of 4 gives 7 >= 6, so the
				// fief qualifies.
				if(potentialFullAttackDamage >= opponentPotentialDamageAbsorption + fiefHitPoints + largeHandMargin) {
					return true;
				}
				// Otherwise only the safe attackers count, and they must get through the rival's
				// towers plus the anchor's hit points.
				var canDamageSafely = ForceCanMeaningfullyDamageOpposingForce(potentialSafeAttackers, opposingCards, opposingPlayer.Towers.Count + fiefHitPoints);
				return canDamageSafely;
			};

			// Determine what throughput we'll consider for forcing a punch through
			var attackerForce = GetMilitaryForce(player, false, int.MaxValue, false);
			var attackers = attackerForce.CardOriginPairs.ToList();
			// Lords and the King count as sticky attackers. All other attackers count as
			// disposable.
			var stickyAttackers = attackers.Count(x => x.Card.Type.IsLordCardType() || x.Card.Type == CardType.King);
			var disposableAttackers = attackers.Count - stickyAttackers;

			Comparison<IFief> defenseOrdering = (IFief x, IFief y) => {
				var result = 0;
				// Players are compared by estimated damage only for non-Low difficulty and
				// non-Viking attacks, and only when the two fiefs belong to different players.
				// Otherwise the fief tie-breakers below decide.
				if (AIDifficulty != AIDifficultyMode.Low && !isVikingAttack) {
					var xPlayer = targetedPlayers.FirstOrDefault(f => f.Fiefs.Contains(x));
					var yPlayer = targetedPlayers.FirstOrDefault(f => f.Fiefs.Contains(y));
					if (xPlayer != yPlayer) {
						//I compute the remaining damage in a roundabout way here.
						var xDamage = Math.Max(disposableAttackers, Math.Max(EstimatedDefensiveDamageForPlayer(xPlayer) - stickyAttackers, 0));
						var yDamage = Math.Max(disposableAttackers, Math.Max(EstimatedDefensiveDamageForPlayer(yPlayer) - stickyAttackers, 0));
						result = xDamage.CompareTo(yDamage);
					}
				}
				
				if (result == 0) {
					// The operands are reversed so the order is descending: more properties first,
					// then fiefs with a lord, then Prince lords, then a higher anchor hit point
					// total.
					result = y.Properties.Count.CompareTo(x.Properties.Count);
    			}
				if (result == 0) {
					result = (y.Lord != null).CompareTo(x.Lord != null);
				}
				// The previous step leaves result at 0 only when both fiefs have a lord or neither
				// does, so x.Lord is not null here.
				if (result == 0 && y.Lord != null) {
					result = (y.Lord.Type == CardType.Prince).CompareTo(x.Lord.Type == CardType.Prince);
				}
				if (result == 0) {
					result = y.Anchor.Type.TypeHitPoints().CompareTo(x.Anchor.Type.TypeHitPoints());
				}
				return result;
			};

			// This is where the target player and target fief are set.
			// The ordering and the filter are applied together. The first fiefs in the resulting
			// list are the preferred targets.
			var filteredList = intentParam.GetAllFilteredFiefs(targetedPlayers, customComparator: defenseOrdering, customFiefReq: forceCheck);
			if (filteredList.Count == 0) {
				return false;
			}

			// This sets TargetPlayer and TargetFief on intentParam, and the Action lambda later
			// reads those values.
			intentParam.GetAndSetTargetPlayerAndFief(filteredList, targetedPlayers);
			// This is just a check to see if target player and target fief have been set.
			if (intentParam.TargetFief == null || intentParam.TargetPlayer == null) {
				return false;
			}
			// Return the match from the intent, the player who has the intent (as opposed to all others),
			// & the target that is pertinent to the intent
			return AttackAction.PlayerCanAttack(match, match.CurrentPlayer(), isVikingAttack);
		};
		//end intents custom decision

		// finally, add
		intents.Add(intent);
	}

	public virtual void AddRaidProperty(List<AIIntent> intents, bool requirePrinceOrVassal = false, bool isVikingAttack = false) {
		CustomAIDecision intentsCustomDecision = null;
		var intent = new AIIntent {
			Name = "Raid property",
			IntentTarget = PlayerGroup.OpponentPlayers,
			Action = (intentParam) => {
				var match = AIIntent.Match;
				var player = intentParam.TargetPlayer;
				return new AttackAction(match, match.CurrentPlayer(), player, intentParam.TargetFief, ActionType.AttackRaid, isVikingAttack);
			},
		};
		intentsCustomDecision = new CustomAIDecision();
		intent.CurrentPlayerRequirements.Add(intentsCustomDecision);
		intentsCustomDecision.CustomDecision = (intentParam) => {
			var match = AIIntent.Match;
			var current = match.CurrentPlayer();

			// AI is set to medium or easy - limit vassal targeting.
			// Only target fiefs with Princes or Vassals on them.
			if(requirePrinceOrVassal) {
				var hasLordPlayer = current.Fiefs.Any((item) => { return item.Lord != null && (item.Lord.Type == CardType.Prince || item.Lord.Type == CardType.Vassal); });
				if(!hasLordPlayer) {
					return false;
				}
			}

			var targetedPlayers = GetSpecializedPossibleTargetPlayersForIntent(intent);
			if(targetedPlayers.Count == 0) {
				return false;
			}
			var filteredList = intentParam.GetAllFilteredFiefs(targetedPlayers);
			if(filteredList.Count == 0) {
				return false;
			}
			intentParam.GetAndSetTargetPlayerAndFief(filteredList, targetedPlayers);

			if(intentParam.TargetFief == null || intentParam.TargetPlayer == null) {
				return false;
			}
			return AttackAction.PlayerCanAttack(match, match.CurrentPlayer(), isVikingAttack);
		};
		//end intents custom decision

		var decision = new AIDecision {
			QuantifiableCategory = QuantifiableCategory.Property,
			QuantityDecision = QuantityDecision.MoreThan,
			QuantityNumber = 1
		};

		// Only loot fiefs holding more than one property.
		intent.OpponentTargetFiefDecisions.Add(decision);

		// This is a second requirement on the same fief: besides holding more than one property,
		// the fief must hold at least one Land.
		decision = new AIDecision {
			QuantifiableCategory = QuantifiableCategory.Property,
			QuantityDecision = QuantityDecision.MoreThan,
			CardType = CardType.Land,
			QuantityNumber = 0
		};

		intent.OpponentTargetFiefDecisions.Add(decision);
		intents.Add(intent);
	}

	public virtual void AddTreacheryCathedralLowDeckPanic(List<AIIntent> intents) {
		CustomAIDecision intentsCustomDecision = null;
		var intent = new AIIntent {
			Name = "Treachery on fief with cathedral and no prince",
		};
		// The intent is added before it is configured. The list holds the reference, so the
		// settings below still apply.
		intents.Add(intent);
		intent.IntentTarget = PlayerGroup.OpponentPlayers;
		intent.Action = (intentParam) => {
			return new TreacheryAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), intentParam.TargetPlayer, intentParam.TargetFief);
		};
		var decision = new AIDecision {
			QuantityDecision = QuantityDecision.WithAny,
			QuantifiableCategory = QuantifiableCategory.SpecificCardInHand,
			CardType = CardType.Treachery
		};

		// The Treachery card check comes before the custom decision in CurrentPlayerRequirements.
		intent.CurrentPlayerRequirements.Add(decision);

		intentsCustomDecision = new CustomAIDecision();
		intent.CurrentPlayerRequirements.Add(intentsCustomDecision);
		intentsCustomDecision.CustomDecision = (intentParam) => {

			// Don't play this on easy mode.
			if(AIDifficulty == AIDifficultyMode.Low) {
				return false;
			}

			//Return false if no remaining possible player to attack.
			var targetedPlayers = GetPossibleTargetPlayersForIntent(intent);
			if(targetedPlayers.Count == 0) {
				return false;
			}
			var filteredFiefs = intentParam.GetAllFilteredFiefs(targetedPlayers);
			//Return false if no remaining possible player to attack.
			if(filteredFiefs.Count == 0) {
				return false;
			}
			intentParam.GetAndSetTargetPlayerAndFief(filteredFiefs, targetedPlayers);

			if(intentParam.TargetFief == null || intentParam.TargetPlayer == null) {
				return false;
			}
			return TreacheryAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), intentParam.TargetPlayer, intentParam.TargetFief);
		};

		// The target fief needs a lord that is not a Prince and exactly one Cathedral.
		decision = new AIDecision {
			QuantityDecision = QuantityDecision.WithAny,
			QuantifiableCategory = QuantifiableCategory.FiefWithNonPrinceLord,
		};
		intent.OpponentTargetFiefDecisions.Add(decision);

		decision = new AIDecision {
			QuantifiableCategory = QuantifiableCategory.Property,
			QuantityDecision = QuantityDecision.Exactly,
			CardType = CardType.Cathedral,
			QuantityNumber = 1
		};
		intent.OpponentTargetFiefDecisions.Add(decision);

		// This deck-size rule matches the low-deck panic check in AddSiegeFief, which uses the
		// same threshold.
		decision = new AIDecision {
			QuantifiableCategory = QuantifiableCategory.CardsInDeck,
			QuantityDecision = QuantityDecision.LessThan,
			QuantityNumber = LowDeckPanicCardCount
		};
		intent.CurrentPlayerRequirements.Add(decision);

	}

	public virtual void AddIntrigueCathedralLowDeckPanic(List<AIIntent> intents) {
		CustomAIDecision intentsCustomDecision = null;
		var intent = new AIIntent {
			Name = "Play intrigue on enemy fief",
		};
		intents.Add(intent);
		intent.IntentTarget = PlayerGroup.OpponentPlayers;
		intent.Action = (intentParam) => {
			return new IntrigueAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Intrigue), intentParam.TargetPlayer, intentParam.TargetFief);
		};

		var decision = new AIDecision {
			QuantityDecision = QuantityDecision.WithAny,
			QuantifiableCategory = QuantifiableCategory.SpecificCardInHand,
			CardType = CardType.Intrigue
		};
		intent.CurrentPlayerRequirements.Add(decision);

		intentsCustomDecision = new CustomAIDecision();
		intent.CurrentPlayerRequirements.Add(intentsCustomDecision);
		intentsCustomDecision.CustomDecision = (intentParam) => {

			//Return false if no remaining possible player to attack.
			var targetedPlayers = GetPossibleTargetPlayersForIntent(intent);
			if(targetedPlayers.Count == 0) {
				return false;
			}
			var filteredFiefs = intentParam.GetAllFilteredFiefs(targetedPlayers);
			//Return false if no remaining possible player to attack.
			if(filteredFiefs.Count == 0) {
				return false;
			}
			intentParam.GetAndSetTargetPlayerAndFief(filteredFiefs, targetedPlayers);

			if(intentParam.TargetFief == null || intentParam.TargetPlayer == null) {
				return false;
			}
			return IntrigueAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Intrigue), intentParam.TargetPlayer, intentParam.TargetFief);
		};

		// Unlike the treachery variant, this has no lord requirement and no difficulty gate.
		decision = new AIDecision {
			QuantifiableCategory = QuantifiableCategory.Property,
			QuantityDecision = QuantityDecision.Exactly,
			CardType = CardType.Cathedral,
			QuantityNumber = 1
		};
		intent.OpponentTargetFiefDecisions.Add(decision);

		decision = new AIDecision {
			QuantifiableCategory = QuantifiableCategory.CardsInDeck,
			QuantityDecision = QuantityDecision.LessThan,
			QuantityNumber = LowDeckPanicCardCount
		};
		intent.CurrentPlayerRequirements.Add(decision);

	}

	public virtual void AddAttackTowers(List<AIIntent> intents, bool isVikingAttack = false) {
		var intent = new AIIntent();
		intents.Add(intent);
		intent.Name = "Attack opponent towers.";
		intent.IntentTarget = PlayerGroup.OpponentPlayers;
		intent.Action = (intentParam) => {
			var match = AIIntent.Match;
			var targetPlayer = intentParam.TargetPlayer;
			// A tower attack passes no fief.
			return new AttackAction(match, match.CurrentPlayer(), targetPlayer, null, ActionType.AttackTowers, isVikingAttack);
		};

		var decision = new AIDecision {
			QuantifiableCategory = QuantifiableCategory.Tower,
			QuantityDecision = QuantityDecision.WithAny,
		};
		intent.OpponentTargetPlayerDecisions.Add(decision);

		var intentsCustomDecision = new CustomAIDecision();
		intent.CurrentPlayerRequirements.Add(intentsCustomDecision);
		intentsCustomDecision.CustomDecision = (intentParam) => {
			var match = AIIntent.Match;
			var player = match.CurrentPlayer();

			if(!AttackAction.PlayerCanAttack(match, player, isVikingAttack)) {
				return false;
			}

			//Return false if no remaining possible player to attack.
			var targetPlayers = GetSpecializedPossibleTargetPlayersForIntent(intent);
			if(targetPlayers.Count == 0) {
				return false;
			}
			// A Viking attack takes the first target. The player's own attack needs its damage to
			// exceed the target's sticky absorption, towers included, by more than 2.
			intentParam.TargetPlayer = isVikingAttack ? targetPlayers.FirstOrDefault()
				: targetPlayers.FirstOrDefault(x => player.GetPotentialDamageDealt(false) > x.GetStickyDamageAbsorption(true) + 2);
			return intentParam.TargetPlayer != null;
		};

	}

	public virtual void AddPlayIntrigueOnMercenary(List<AIIntent> intents, bool careAboutOpponentVassals = true) {
		var intent = new AIIntent();
		intents.Add(intent);
		intent.Name = "Play intrigue on mercenary";
		intent.IntentTarget = PlayerGroup.OpponentPlayers;
		intent.Action = (intentParam) => {
			var match = AIIntent.Match;
			return new IntrigueAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Intrigue), intentParam.TargetPlayer, intentParam.TargetArmyLeader);
		};
		var intentsCustomDecision = new CustomAIDecision();
		intent.CurrentPlayerRequirements.Add(intentsCustomDecision);
		intentsCustomDecision.CustomDecision = (intentParam) => {
			// At times we don't want to force a camp discard by intriguing on vassals,
			// but we still want to check to see if we can before settling on this decision.

			// If we don't have a great tech advantage or decent camps count, occasionally kill vassals for the sake of killing.
			if(ShouldSkipOverMeanAction()) {
				return false;
			}
			else if(careAboutOpponentVassals && CymeMex.Models.v1.OrtusRandom.Value < 0.33f) {
				//varying decision
				careAboutOpponentVassals = false;
			}

			var match = AIIntent.Match;
			var targetedPlayers = GetSpecializedPossibleTargetPlayersForIntent(intentParam);
			if(targetedPlayers.Count == 0) {
				return false;
			}
			// Ascending order puts leaders with the fewest slotted armies first. Ties go to the
			// lower damage of each leader's first slotted army, and the Count > 0 guard keeps the
			// index in range.
			Comparison<IArmyLeader> ordering = (x, y) => {
				var result = x.SlottedArmies.Count.CompareTo(y.SlottedArmies.Count);
				if (result == 0 && x.SlottedArmies.Count > 0) {
					result = x.SlottedArmies[0].Type.TypeDamage().CompareTo(y.SlottedArmies[0].Type.TypeDamage());
                }
				return result;
			};
			var filteredLeaders = intentParam.GetAllFilteredArmyLeaders(targetedPlayers, ordering);
			intentParam.GetAndSetTargetPlayerAndArmyLeader(filteredLeaders, targetedPlayers);

			// Special logic to not always play the game. Unless we're dominant, cancel out of this intent.
			// We don't want to waste turns constantly killing of vassals.
			if (AIDifficulty != AIDifficultyMode.Low && careAboutOpponentVassals && !PlayerHasSuperiorPoliticalForceForTarget(intentParam, canBeEqual: false)) {
				return false;
			}
			return IntrigueAction.CanPerformAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Intrigue), intentParam.TargetPlayer, intentParam.TargetArmyLeader);
		};
		var decision = new AIDecision();
		intent.OpponentTargetPlayerDecisions.Add(decision);
		intent.OpponentTargetLeaderDecisions.Add(decision);
		decision.QuantifiableCategory = QuantifiableCategory.SpecificFieldedArmyLeader;
		decision.QuantityDecision = QuantityDecision.WithAny;
		decision.CardType = CardType.Mercenary;
	}

	public virtual void AddTreacheryOnMercenary(List<AIIntent> intents, bool careAboutOpponentVassals = true) {
		var intent = new AIIntent();
		intents.Add(intent);
		intent.Name = "Play treachery on mercenary";
		intent.IntentTarget = PlayerGroup.OpponentPlayers;
		intent.Action = (intentParam) => {
			var match = AIIntent.Match;
			return new TreacheryAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), intentParam.TargetPlayer, intentParam.TargetArmyLeader);
		};

		var decision = new AIDecision();
		intent.OpponentTargetPlayerDecisions.Add(decision);
		intent.OpponentTargetLeaderDecisions.Add(decision);
		decision.QuantifiableCategory = QuantifiableCategory.SpecificFieldedArmyLeader;
		decision.QuantityDecision = QuantityDecision.WithAny;
		decision.CardType = CardType.Mercenary;

		decision = new AIDecision();
		intent.CurrentPlayerRequirements.Add(decision);
		decision.QuantityDecision = QuantityDecision.WithAny;
		decision.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
		decision.CardType = CardType.Treachery;
		var intentsCustomDecision = new CustomAIDecision();
		intent.CurrentPlayerRequirements.Add(intentsCustomDecision);
		intentsCustomDecision.CustomDecision = (intentParam) => {
            // Unlike the intrigue version, this has no mean-action skip. Only the random roll can
            // clear the flag, and once cleared it stays cleared for later evaluations.
            if (careAboutOpponentVassals && CymeMex.Models.v1.OrtusRandom.Value < 0.33f) {
                //varying decision
                careAboutOpponentVassals = false;
            }

            var match = AIIntent.Match;
			var targetedPlayers = GetSpecializedPossibleTargetPlayersForIntent(intentParam);
			if(targetedPlayers.Count == 0) {
				return false;
			}
			Comparison<IArmyLeader> ordering = (x, y) => {
				var result = x.SlottedArmies.Count.CompareTo(y.SlottedArmies.Count);
				if (result == 0 && x.SlottedArmies.Count > 0) {
					result = x.SlottedArmies[0].Type.TypeDamage().CompareTo(y.SlottedArmies[0].Type.TypeDamage());
                }
				return result;
			};
			var filteredLeaders = intentParam.GetAllFilteredArmyLeaders(targetedPlayers, ordering);
			intentParam.GetAndSetTargetPlayerAndArmyLeader(filteredLeaders, targetedPlayers);
			// Special logic to not always play the game. Unless we're dominant, cancel out of this intent.
			// We don't want to waste turns constantly killing of vassals.
            if (AIDifficulty != AIDifficultyMode.Low && careAboutOpponentVassals && !PlayerHasSuperiorPoliticalForceForTarget(intentParam, canBeEqual: false)) {
                return false;
            }

			return TreacheryAction.CanPerformAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), intentParam.TargetPlayer, intentParam.TargetArmyLeader);
		};

	}
}
