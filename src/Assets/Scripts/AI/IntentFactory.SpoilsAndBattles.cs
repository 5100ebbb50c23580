/*
 * Builds the AI's candidate intents for installing monks, playing mercenaries, banners and troop
 * training, placing spoils, and making battle choices. Each Add method creates an AIIntent,
 * appends it to the caller's list, targets the current player, and attaches an Action lambda that
 * builds the game action to perform. Most also attach requirements: declarative AIDecision filters
 * and a CustomAIDecision that usually ends in the same action's CanPerformAction check with the
 * arguments the Action lambda will pass. Every lambda reads the static AIIntent.Match when it
 * runs, not when the intent is built, so it sees the match state at evaluation time. The
 * church-decides, ransom and force-selection intents carry no requirements. The helpers at the end
 * compute the damage figures used when choosing an attacking force.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

using Assets.Scripts.AI;
	public abstract partial class IntentFactory
	{
		/// <summary>
		/// Adds an intent to install a Monk from hand on one of the current player's fiefs. The
		/// three target decisions describe the wanted fief: one with no lord, one holding a Church
		/// property, and the one with the fewest properties. Only the first two are also
		/// requirements, so the intent needs at least one lordless fief and at least one fief with
		/// a church, while the fewest-properties decision only shapes target choice. The custom
		/// check then confirms that the chosen monk card and target fief form a legal
		/// InstallLordAction.
		/// </summary>
		public virtual void AddSlotMonkOnChurch(List<AIIntent> intents)
		{
			var slotMonkIntent = new AIIntent();
			slotMonkIntent.Name = "Slot monk on fief with church";
			intents.Add(slotMonkIntent);
			slotMonkIntent.IntentTarget = PlayerGroup.CurrentPlayer;
			// The monk card and target fief come from intentParam at run time, so they match
			// whatever the target decisions selected.
			slotMonkIntent.Action = (intentParam) => new InstallLordAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Monk), intentParam.GetTargetFief());
			var fiefWithUnassignedChurch = new AIDecision();
			slotMonkIntent.CurrentPlayerTargetDecisions.Add(fiefWithUnassignedChurch);
			fiefWithUnassignedChurch.QuantityDecision = QuantityDecision.WithAny;
			fiefWithUnassignedChurch.QuantifiableCategory = QuantifiableCategory.FiefWithNoLord;

			slotMonkIntent.CurrentPlayerRequirements.Add(fiefWithUnassignedChurch);

			var fiefWithChurch = new AIDecision();
			slotMonkIntent.CurrentPlayerTargetDecisions.Add(fiefWithChurch);
			fiefWithChurch.QuantityDecision = QuantityDecision.WithAny;
			fiefWithChurch.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
			fiefWithChurch.CardType = CardType.Church;
			slotMonkIntent.CurrentPlayerRequirements.Add(fiefWithChurch);

			var fiefWithLeastProperties = new AIDecision();
			slotMonkIntent.CurrentPlayerTargetDecisions.Add(fiefWithLeastProperties);
			fiefWithLeastProperties.QuantityDecision = QuantityDecision.WithFewest;
			fiefWithLeastProperties.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;

			var hasValidTargets = new CustomAIDecision();
			slotMonkIntent.CurrentPlayerRequirements.Add(hasValidTargets);
			hasValidTargets.CustomDecision = (intentParam) => InstallLordAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Monk), intentParam.GetTargetFief());
		}

		public virtual void AddPlayMercenary(List<AIIntent> intents, bool requireArmyPool = true)
		{
			// check if the current player has any mercenaries
			var playMercenaryAction = new AIIntent();
			playMercenaryAction.Name = "Play Mercenary";
			// With requireArmyPool the intent name gains a suffix so the two variants can be told
			// apart.
			if(requireArmyPool)
			{
				playMercenaryAction.Name += " while troops are available";
			}
			playMercenaryAction.IntentTarget = PlayerGroup.CurrentPlayer;
			intents.Add(playMercenaryAction);
			playMercenaryAction.Action = (intentParam) => new PlaceMercenaryAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Mercenary));
			// The army-pool requirement is only added in the default mode; with false the intent
			// depends solely on PlaceMercenaryAction.CanPerformAction.
			if(requireArmyPool)
			{
				var hasArmyPool = new AIDecision();
				playMercenaryAction.CurrentPlayerRequirements.Add(hasArmyPool);
				hasArmyPool.QuantifiableCategory = QuantifiableCategory.ArmyPool;
				hasArmyPool.QuantityDecision = QuantityDecision.WithAny;
			}
			var hasValidTargets = new CustomAIDecision();
			playMercenaryAction.CurrentPlayerRequirements.Add(hasValidTargets);
			hasValidTargets.CustomDecision = (intentParam) => PlaceMercenaryAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Mercenary));
		}

		/// <summary>
		/// Adds an intent to train troops. By default training is refused when the player has no
		/// open army slots, so the AI does not train troops it cannot field; passing false leaves
		/// only the TrainTroopsAction legality check.
		/// </summary>
		public virtual void AddTrainTroops(List<AIIntent> intents, bool requireAbilityToUseTrainedTroops = true)
		{
			var trainTroopIntent = new AIIntent();
			intents.Add(trainTroopIntent);
			trainTroopIntent.Name = "Train Troop";
			trainTroopIntent.IntentTarget = PlayerGroup.CurrentPlayer;

			trainTroopIntent.Action = (intentParam) => new TrainTroopsAction(AIIntent.Match, AIIntent.Match.CurrentPlayer());

			var hasValidTargets = new CustomAIDecision();
			trainTroopIntent.CurrentPlayerRequirements.Add(hasValidTargets);
			hasValidTargets.CustomDecision = (intentParam) =>
			{
				var currentPlayer = AIIntent.Match.CurrentPlayer();
				// With zero or negative open slots this returns false before the action check is
				// consulted.
				if(requireAbilityToUseTrainedTroops && currentPlayer.GetOpenArmySlots() <= 0)
				{
					return false;
				}
				return TrainTroopsAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer());
			};
		}
		/// <summary>
		/// Adds an intent to play a Banner and begin a bid for the crown.
		/// </summary>
		public virtual void AddBannerCardToStartBecomingKing(List<AIIntent> intents)
		{
			var playBannerAction = new AIIntent();
			playBannerAction.Name = "Start trying to become king";
			intents.Add(playBannerAction);
			playBannerAction.IntentTarget = PlayerGroup.CurrentPlayer;
			playBannerAction.Action = (intentParam) => new PlayBannerAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Banner));
			// check if the current player has any banners in their hand
			if(AIDifficulty != AIDifficultyMode.Low)
			{
				var hasBannerCardInHand = new AIDecision();
				playBannerAction.CurrentPlayerRequirements.Add(hasBannerCardInHand);
				hasBannerCardInHand.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
				hasBannerCardInHand.QuantityDecision = QuantityDecision.MoreThan;
				hasBannerCardInHand.QuantityNumber = 1;
				hasBannerCardInHand.CardType = CardType.Banner;
			}
			var hasValidTargets = new CustomAIDecision();
			playBannerAction.CurrentPlayerRequirements.Add(hasValidTargets);
			hasValidTargets.CustomDecision = (intentParam) => PlayBannerAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Banner));
		}

		/// <summary>
		/// Adds an intent to play a Banner only when doing so puts the current player clearly ahead
		/// of every other player while no king exists.
		/// </summary>
		public virtual void AddPlayBannerToBecomeKing(List<AIIntent> intents)
		{
			var playBannerAction = new AIIntent();
			playBannerAction.Name = "Player Banner if can become king";
			intents.Add(playBannerAction);
			playBannerAction.IntentTarget = PlayerGroup.CurrentPlayer;
			playBannerAction.Action = (intentParam) => new PlayBannerAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Banner));
			// check if the current player has any banners in their hand
			var hasBannerCardInHand = new AIDecision();
			playBannerAction.CurrentPlayerRequirements.Add(hasBannerCardInHand);
			hasBannerCardInHand.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
			hasBannerCardInHand.QuantityDecision = QuantityDecision.MoreThan;
			hasBannerCardInHand.QuantityNumber = 1;
			hasBannerCardInHand.CardType = CardType.Banner;
			var hasValidTargets = new CustomAIDecision();
			playBannerAction.CurrentPlayerRequirements.Add(hasValidTargets);
			hasValidTargets.CustomDecision = (intentParam) =>
			{
				var match = AIIntent.Match;
				// Once any player is king this intent is never chosen.
				if(match.King() != null)
				{
					return false;
				}
				var currentPlayer = match.CurrentPlayer();
				// play the banner if the current player has more than always has more than other players
				int currentBannerCount = SafeLinq.Count(currentPlayer.Hand, item => item.Type == CardType.Banner);
				// The total counts banners still in hand plus banners already played into the
				// player's BannersContainer.
				currentBannerCount += currentPlayer.BannersContainer.BannerCards.Count;
				int targetBannerCount = GetMostBannerCountByNonCurrentPlayer();
				// The lead must exceed the best rival by more than one. Example: 2 in hand and 2
				// played give 4; against a rival at 2, 4 > 3 is true; against a rival at 3, 4 > 4
				// is false.
				var willWin = currentBannerCount > targetBannerCount + 1;
				// GetIfHasOneAndLastBannerInHand vetoes the play even when the count test passes.
				var willBeTied = GetIfHasOneAndLastBannerInHand(match.CurrentPlayer());
				return willWin && !willBeTied && PlayBannerAction.CanPerformAction(match, currentPlayer, intentParam.GetCurrentPlayerCardInHand(CardType.Banner));
			};
		}

		/// <summary>
		/// Adds a banner intent aimed at keeping a rival from pulling far ahead in the race for the
		/// crown. It is skipped when ShouldSkipOverMeanAction returns true or when a king already
		/// exists.
		/// </summary>
		public virtual void AddBannerCardToPreventKing(List<AIIntent> intents)
		{
			var playBannerAction = new AIIntent();
			playBannerAction.Name = "Player Banner to try to become king";
			intents.Add(playBannerAction);
			playBannerAction.IntentTarget = PlayerGroup.CurrentPlayer;
			playBannerAction.Action = (intentParam) => new PlayBannerAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Banner));
			// check if the current player has any banners in their hand
			playBannerAction.CurrentPlayerRequirements.Add(GetHasCardInHandDecision(CardType.Banner));
			var hasValidTargets = new CustomAIDecision();
			playBannerAction.CurrentPlayerRequirements.Add(hasValidTargets);
			hasValidTargets.CustomDecision = (intentParam) =>
			{
				if(ShouldSkipOverMeanAction())
				{
					return false;
				}
				var match = AIIntent.Match;
				if(match.King() != null)
				{
					return false;
				}
				var currentPlayer = match.CurrentPlayer();
				// play the banner if the current player has more than always has more than other players
				int currentBannerCount = SafeLinq.Count(currentPlayer.Hand, item => item.Type == CardType.Banner);
				int bannerCountInPlay = currentPlayer.BannersContainer.BannerCards.Count;
				int targetBannerCount = GetMostBannerCountByNonCurrentPlayer();
				var willBeTied = GetIfHasOneAndLastBannerInHand(match.CurrentPlayer());
				// Three tests must hold: the player's total banners (hand plus played) reach at
				// least the top rival's count minus one, the banners already played are still
				// fewer than that rival's count, and the tie veto is false. Example: 1 in hand, 1
				// played, rival at 3 gives 2 >= 2 and 1 < 3, so the banner is played; with 3
				// already played the second test fails.
				return currentBannerCount + bannerCountInPlay >= targetBannerCount - 1 && !willBeTied && bannerCountInPlay < targetBannerCount && PlayBannerAction.CanPerformAction(match, currentPlayer, intentParam.GetCurrentPlayerCardInHand(CardType.Banner));
			};
		}

		/// <summary>
		/// Adds an intent to place one unplaced property card from the current spoils onto a fief.
		/// isRansom selects which pool is read: the ransom spoils of the current attack action, or
		/// the spoils of the current spoils-placement action.
		/// </summary>
		public virtual void AddPropertySpoils(List<AIIntent> intents, bool isRansom = false)
		{
			CustomAIDecision getValidSpoils = null;
			// filterSpoils keeps only property-type cards that are not yet in the matching placed
			// list. Both the requirement and the Action call it again, so each sees the spoils
			// that remain at that moment.
			var filterSpoils = new System.Func<IMatch, List<ICard>>((match) =>
			{
				List<ICard> spoils;
				if(isRansom)
				{
					// In ransom mode the current turn's MainAction must be an IAttackAction, and
					// otherwise an ISpoilsPlacementParentAction, or the cast throws.
					var attackAction = (IAttackAction)match.CurrentTurn().MainAction;
					spoils = SafeLinq.Where(attackAction.RansomSpoils, card => card.Type.IsPropertyType() && !attackAction.PlacedRansomSpoils.Contains(card)).ToList();
				}
				else
				{
					var parentAction = (ISpoilsPlacementParentAction)match.CurrentTurn().MainAction;
					spoils = SafeLinq.Where(parentAction.Spoils, card => card.Type.IsPropertyType() && !parentAction.PlacedSpoils.Contains(card)).ToList();
				}
				return spoils;
			});

			var addPropertyToFief = new AIIntent();
			intents.Add(addPropertyToFief);
			addPropertyToFief.Name = "Place Property Spoils";
			addPropertyToFief.IntentTarget = PlayerGroup.CurrentPlayer;
			addPropertyToFief.Action = (intentParam) =>
			{
				var match = AIIntent.Match;
				var spoils = filterSpoils.Invoke(match);
				ICard card;
				IFief targetFief;
				// GetSpoilsTargets chooses both the card and its fief from the filtered list. The
				// requirement below runs the same selection, so the Action builds the pair that
				// passed the check, provided the match has not changed in between.
				GetSpoilsTargets(spoils, out card, out targetFief);
				return new SpoilsAddPropertyAction(match, match.CurrentPlayer(), card, targetFief, match.CurrentTurn().MainAction as ISpoilsPlacementParentAction);
			};
			getValidSpoils = new CustomAIDecision();
			addPropertyToFief.CurrentPlayerRequirements.Add(getValidSpoils);

			getValidSpoils.CustomDecision = (intentParam) =>
			{
				var match = AIIntent.Match;
				var spoils = filterSpoils.Invoke(match);
				ICard card;
				IFief targetFief;
				GetSpoilsTargets(spoils, out card, out targetFief);
				// When the filtered list yields no card the requirement returns false before the
				// legality check runs.
				return card != null && SpoilsAddPropertyAction.CanPerformAction(match, match.CurrentPlayer(), card, match.CurrentTurn().MainAction as ISpoilsPlacementParentAction);
			};
		}

		/// <summary>
		/// Adds an intent to take a fief from spoils, with its anchor chosen by
		/// GetFiefAnchorFromSpoils. The requirement rejects the intent when no anchor is found, and
		/// otherwise checks the same anchor with SpoilsAddFiefAction.CanPerformAction.
		/// </summary>
		public virtual void AddGetFiefSpoils(List<AIIntent> intents)
		{
			var addFiefAction = new AIIntent();
			intents.Add(addFiefAction);
			addFiefAction.Name = "Place Fief Spoils";
			addFiefAction.IntentTarget = PlayerGroup.CurrentPlayer;
			addFiefAction.Action = (intentParam) =>
												 {
													 var match = AIIntent.Match;
													 var potentialFief = GetFiefAnchorFromSpoils();
													 return new SpoilsAddFiefAction(match, match.CurrentPlayer(), potentialFief, match.CurrentTurn().MainAction as ISpoilsPlacementParentAction);
												 };
			// validate properties with spoils
			var validateFiefAdditionAgainstSpoils = new CustomAIDecision();
			addFiefAction.CurrentPlayerRequirements.Add(validateFiefAdditionAgainstSpoils);
			validateFiefAdditionAgainstSpoils.CustomDecision = (intentParam) =>
			{
				var match = AIIntent.Match;
				var potentialFief = GetFiefAnchorFromSpoils();
				return potentialFief != null && SpoilsAddFiefAction.CanPerformAction(match, match.CurrentPlayer(), potentialFief, match.CurrentTurn().MainAction as ISpoilsPlacementParentAction);
			};
		}

		/// <summary>
		/// Adds an unconditional intent that answers a church-decides battle prompt, with the
		/// outcome card coming from GetChurchDecidesBattleOutcome for the current attack action.
		/// </summary>
		public virtual void AddChurchDecides(List<AIIntent> intents)
		{
			var churchDecidesIntent = new AIIntent();
			intents.Add(churchDecidesIntent);
			churchDecidesIntent.Name = "Church decides intent";
			churchDecidesIntent.IntentTarget = PlayerGroup.CurrentPlayer;
			churchDecidesIntent.Action = (intentParam) =>
			                             	{
			                             		var match = AIIntent.Match;
			                             		var attackAction = match.CurrentTurn().MainAction as IAttackAction;
			                             		var outcome = GetChurchDecidesBattleOutcome(match, attackAction);
			                             		return new ChurchDecidesAction(match, match.CurrentPlayer(), attackAction, outcome);
			                             	};
		}


		/// <summary>
		/// Chooses which battle outcome card the current player imposes. When
		/// ShouldSkipOverMeanAction is true, the player returns BattleNormal unless it is the
		/// defender and stands to lose something. Otherwise an attacker picks an attack win, a
		/// defender picks a defender win, a bystander in a Viking attack backs the Vikings only if
		/// it controls them, and any other bystander picks the side of the weaker force.
		/// </summary>
		protected virtual CardType GetChurchDecidesBattleOutcome(IMatch match, IAttackAction attackAction)
		{
			var choosingPlayer = match.CurrentPlayer();
			if(ShouldSkipOverMeanAction())
			{
				bool mean = false;
				// This cast requires the concrete AttackAction type, because the doomed-fief,
				// doomed-property and doomed-tower queries are used.
				var action = (AttackAction)attackAction;
				if(attackAction.TargetPlayer.Equals(choosingPlayer))
				{
					// A doomed fief, any doomed property, or more than one doomed tower counts as
					// a real loss for the defending player.
					if(action.AttackedFiefIsDoomed() || action.NumberOfDoomedProperties() > 0 || action.NumberOfDoomedTowers() > 1)
					{
						mean = true;
					}
					// Looks up the choosing player's own force selection; a card sent from
					// somewhere other than a fief or the hand also marks the outcome as one worth
					// deciding.
					var selectionAction = (MilitaryForceSelectionAction)attackAction.SubActions.FirstOrDefault(x => x is MilitaryForceSelectionAction && ((MilitaryForceSelectionAction)x).Actor.Equals(choosingPlayer));
					if (selectionAction != null)
					{
						if (selectionAction.SelectedMilitaryForce.CardOriginPairs.Any(x => !(x.Origin.WrappedLocation is IFief) && !x.Origin.WrappedLocation.Equals(GameLocation.Hand))) //if any of the troops sent are not in the hand, they are not locked/won't fight
						{
							mean = true;
						}
					}
				}

				if (!mean)
				{
					return CardType.BattleNormal;
				}
			}

			var outcome = CardType.Unknown;
			var playerIsAttacker = attackAction.Actor == choosingPlayer;
			var playerIsDefender = attackAction.TargetPlayer == choosingPlayer;

			if(playerIsAttacker)
			{
				outcome = CardType.BattleAttackWins;
			}
			else if(playerIsDefender)
			{
				outcome = CardType.BattleDefenderWins;
			}
			else if (attackAction.IsVikingAttack)
			{
				var controlVikings = match.Vikings.DoesPlayerControlVikings(choosingPlayer);
				if (controlVikings)
					outcome = CardType.BattleAttackWins;
				else
					outcome = CardType.BattleNormal;
			}
			else
			{
				// Bystander case: first compare how many cards in each committed force came from
				// fiefs.
				var attackerPropertiesInForce = SafeLinq.Count(attackAction.AttackForce.CardOriginPairs, x => x.Origin.WrappedLocation is IFief);
				var defenderPropertiesInForce = SafeLinq.Count(attackAction.DefenseForce.CardOriginPairs, x => x.Origin.WrappedLocation is IFief);
				// On a tie, each side's score becomes its full available military force plus every
				// card already committed, so the comparison switches from fief-origin cards to all
				// cards.
				if(attackerPropertiesInForce == defenderPropertiesInForce)
				{
					// have to project forces if they are equal before deciding which force to select
					attackerPropertiesInForce = GetMilitaryForce(attackAction.Actor, false, int.MaxValue, false).CardOriginPairs.Count;
					attackerPropertiesInForce += attackAction.AttackForce.CardOriginPairs.Count;
					defenderPropertiesInForce = GetMilitaryForce(attackAction.TargetPlayer, false, int.MaxValue, false).CardOriginPairs.Count;
					defenderPropertiesInForce += attackAction.DefenseForce.CardOriginPairs.Count;
				}
				// Ties go to the defender. Example: a tied projection of 5 against 5 gives
				// BattleDefenderWins; 2 fief cards against 1 also gives BattleDefenderWins, while
				// 1 against 2 gives BattleAttackWins.
				if(attackerPropertiesInForce >= defenderPropertiesInForce)
				{
					outcome = CardType.BattleDefenderWins;
				}
				else
				{
					outcome = CardType.BattleAttackWins;
				}
			}
			return outcome;
		}

		/// <summary>
		/// Adds an unconditional intent that answers a ransom prompt for the current attack action;
		/// AddRansomToAction fills in the ransom before the action is returned.
		/// </summary>
		public virtual void AddSelectRansom(List<AIIntent> intents)
		{
			var selectRansomIntent = new AIIntent();
			intents.Add(selectRansomIntent);
			selectRansomIntent.Name = "Select Ransom";
			selectRansomIntent.IntentTarget = PlayerGroup.CurrentPlayer;
			selectRansomIntent.Action = (intentParam) =>
			{
				var match = AIIntent.Match;
				var ransomAction = new MilitaryRansomAction(match, match.CurrentPlayer(), match.CurrentTurn().MainAction as IAttackAction);
				// add any spoils in the inventory
				AddRansomToAction(ransomAction, match);
				return ransomAction;
			};
		}


		/// <summary>
		/// Adds an unconditional intent whose Action delegates the whole defending force choice to
		/// CreateDefendingMilitaryForceSelectionAction.
		/// </summary>
		public virtual void AddBattleWaitingForDefenseForceSelection(List<AIIntent> intents)
		{
			AIIntent selectDefendingMilitaryForce = null;
			selectDefendingMilitaryForce = new AIIntent();
			intents.Add(selectDefendingMilitaryForce);
			selectDefendingMilitaryForce.Name = "Select Defense force";
			selectDefendingMilitaryForce.IntentTarget = PlayerGroup.CurrentPlayer;
			selectDefendingMilitaryForce.Action = (intentParam) => CreateDefendingMilitaryForceSelectionAction();
		}

		/// <summary>
		/// Adds an unconditional intent that picks an attacking force, sized by the damage the
		/// attack needs and the damage the defender is expected to deal.
		/// </summary>
		public virtual void AddBattleWaitingForAttackForceSelection(List<AIIntent> intents)
		{
			AIIntent selectAttackingMilitaryForce = null;
			selectAttackingMilitaryForce = new AIIntent();
			intents.Add(selectAttackingMilitaryForce);
			selectAttackingMilitaryForce.Name = "Attack Select Force";
			selectAttackingMilitaryForce.IntentTarget = PlayerGroup.CurrentPlayer;
			selectAttackingMilitaryForce.Action = (intentParam) =>
							{
								var match = AIIntent.Match;
								var attackAction = (IAttackAction) match.CurrentTurn().MainAction;
                                var desiredDamage = DesiredAttackingDamageForAttack(attackAction);
                                var estimatedDamage = EstimatedDefensiveDamageForPlayer(attackAction.TargetPlayer);
                                // When OrtusRandom.Value is below 0.3, both figures grow by the
                                // target's hand size divided by three with integer division, to
                                // allow for cards the defender might still play. Example: 7 cards
                                // add 2 to each, and 2 cards add nothing.
                                if (OrtusRandom.Value < .3f)
                                {
                                    var luckToAdd = attackAction.TargetPlayer.Hand.Count / 3;
                                    desiredDamage += luckToAdd;
                                    estimatedDamage += luckToAdd;
                                }
                                IOrtusAction action = CreateAttackingMilitaryForceSelectionAction(desiredDamage, estimatedDamage);
                                return action;
							};
		}

        /// <summary>
        /// Estimates the damage the attack must deal: every card in the target's full military
        /// force, plus one per tower, plus a term for the attack type. A raid adds the target
        /// fief's property count, a siege adds the anchor's hit points plus one, and other attack
        /// types add nothing. Example: a force of 3, 1 tower, and a siege on an anchor with 2 hit
        /// points give 3 + 1 + 3 = 7.
        /// </summary>
        private int DesiredAttackingDamageForAttack(IAttackAction attackAction)
        {
            var damageNeeded = 0;
            damageNeeded += GetMilitaryForce(attackAction.TargetPlayer, false, Int32.MaxValue, false).CardOriginPairs.Count;
            damageNeeded += attackAction.TargetPlayer.Towers.Count;
            switch (attackAction.Type)
            {
                case ActionType.AttackRaid:
                    damageNeeded += attackAction.TargetFief.Properties.Count;
                    break;
                case ActionType.AttackSiege:
                    damageNeeded += attackAction.TargetFief.Anchor.Type.TypeHitPoints() + 1;
                    break;
                default:
                    break;
            }
            return damageNeeded;
        }

        /// <summary>
        /// Estimates the damage a player's full military force would deal. Lord cards and cards
        /// whose origin is an army leader add their TypeDamage, other army cards add 1.5 each, and
        /// cards of other types add nothing.
        /// </summary>
        private int EstimatedDefensiveDamageForPlayer(IPlayer player)
        {
            var defensiveForce = GetMilitaryForce(player, false, Int32.MaxValue, false);
            var damageExpected = 0f;
            foreach (var pair in defensiveForce.CardOriginPairs)
            {
                if (pair.Card.Type.IsLordCardType() || pair.Origin.WrappedLocation is IArmyLeader)
                {
                    damageExpected += pair.Card.Type.TypeDamage();
                }else if (pair.Card.Type.IsArmyCardType())
                {
                    damageExpected += 1.5f;
                }
            }
            // The cast truncates the fractional sum. Example: three army cards give 4.5, which
            // becomes 4; two army cards and a lord with damage 2 give 5.0, which becomes 5.
            var castExpectedDamage = (int) damageExpected;
            // Low difficulty subtracts rand.Next(2) and clamps the result at zero so the estimate
            // cannot go negative; Medium adds rand.Next(2) with no clamp; other modes keep the
            // exact truncated figure.
            if (AIDifficulty.Equals(AIDifficultyMode.Low))
            {
                var rand = new OrtusRandom();
                castExpectedDamage -= rand.Next(2);
                castExpectedDamage = Math.Max(0, castExpectedDamage);
            }else if (AIDifficulty.Equals(AIDifficultyMode.Medium))
            {
                var rand = new OrtusRandom();
                castExpectedDamage += rand.Next(2);
            }
            return castExpectedDamage;
        }

    }
