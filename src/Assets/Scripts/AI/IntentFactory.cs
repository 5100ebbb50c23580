/*
 * Builds the AI's candidate intents for the current player: placing towers, ending the turn,
 * installing lords and princes, and the low-deck "panic" moves that raid, siege or tower-attack an
 * opponent holding a Cathedral, or play a Church. Each Add method creates one AIIntent, adds it to
 * the caller's list, and gives it a name, a target group, an Action lambda that builds the game
 * action, and requirements. Requirements are declarative AIDecision filters or CustomAIDecision
 * lambdas. All lambdas read the match from the static AIIntent.Match when they run, not when the
 * intent is built. In the attack intents, TargetPlayer and TargetFief are only set inside the
 * custom decision, so the decision must run on the same parameter before the Action reads them.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.AI;
    public abstract partial class IntentFactory
    {
        #region Functions

        /// <summary>
        /// Adds a tower intent that is only chosen when the strongest threat from an opponent or
        /// the Vikings outweighs this player's own force plus the towers already built.
        /// </summary>
        public virtual void AddPlayTower(List<AIIntent> intents)
        {
            var intent = new AIIntent();
            // The intent is added before it is configured; the list holds the same object, so the
            // later settings still apply to the listed entry.
            intents.Add(intent);
            intent.Name = "Place Tower";
            intent.IntentTarget = PlayerGroup.CurrentPlayer;
            intent.Action = (intentParam) =>
            {
                var match = AIIntent.Match;
                var createTowersAction = new CreateTowersAction(match, match.CurrentPlayer());
                // The card is chosen again here rather than kept from the decision, so it comes
                // from GetCardToTower on the match as it stands when the action is built.
                var card = this.GetCardToTower(match);
                createTowersAction.AddTower(card);

                return createTowersAction;
            };
            var playerCanPlaceTower = new CustomAIDecision();
            intent.CurrentPlayerRequirements.Add(playerCanPlaceTower);
            playerCanPlaceTower.CustomDecision = (intentParam) =>
            {
                var match = AIIntent.Match;
                var player = match.CurrentPlayer();
                // With an empty hand there is nothing to turn into a tower, so the intent is
                // rejected before any force is measured.
                if (player.Hand.Count == 0) { return false; }

                var card = this.GetCardToTower(match);
                if (card == null) { return false; }

                // Own strength is the count of card-origin pairs in the military force, not its
                // damage, and the opponents below are measured the same way.
                var myHighestForce = GetMilitaryForce(player, false).CardOriginPairs.Count;
                var playerWithHighestMilitaryCount = 0;
                foreach (var opponent in match.LivingPlayers.Where(item => item != player))
                {
                    // Keeps the largest opponent count; the current player is excluded, and with
                    // no other living player this stays 0.
                    playerWithHighestMilitaryCount = Math.Max(playerWithHighestMilitaryCount, GetMilitaryForce(opponent, false).CardOriginPairs.Count);
                }
                var viking = match.Vikings;
                var vikingBeadsRemaining = viking.RemainingBeads();
                var vikingOpponentMilitary = 0;

                // If the Vikings have drawn army cards, their actual force damage is used.
                // Otherwise they count only when no beads remain, or one remains and the player
                // has not attacked this round (&& binds before ||). The estimate is then (players
                // + 1) * 1.33 truncated, e.g. 4 players gives 5 * 1.33 = 6.65, so 6. In every
                // other case the Viking threat stays 0.
                if (viking.HaveDrawnArmyCards) { vikingOpponentMilitary = GetMilitaryForce(match.VikingsPlayer, false).Damage(); }
                else
                    if (vikingBeadsRemaining == 0 || vikingBeadsRemaining == 1 && !viking.PlayerHasAttackedThisRound)
                    { vikingOpponentMilitary = (int)((match.Players.Count + 1) * 1.33f); }

                // The threat used is whichever is larger, the strongest opponent or the Vikings.
                playerWithHighestMilitaryCount = Math.Max(playerWithHighestMilitaryCount, vikingOpponentMilitary);

                //Adding the random to the AIDifficulty makes it so that we always do good towers sometimes
                if (this.AIDifficulty != AIDifficultyMode.High)
                {
                    // Below High difficulty, random.Next(3) is subtracted from the threat, which
                    // makes the comparison below pass less often, so towers are built less
                    // reliably.
                    var random = new OrtusRandom();
                    var randomModifier = random.Next(3);
                    playerWithHighestMilitaryCount -= randomModifier;
                }
                

                // Each existing tower counts as one unit of defence. Example: threat 5, own force
                // 3 and 1 tower gives 5 > 4, so the tower is placed. With a second tower it
                // becomes 5 > 5, which is false.
                var towerIsGood = playerWithHighestMilitaryCount > (myHighestForce + player.Towers.Count);

                return towerIsGood;
            };
        }

        /// <summary>
        /// Adds an end-turn intent; no requirements are attached here, so nothing in this method
        /// restricts when it may be chosen.
        /// </summary>
        public virtual void AddEndTurn(List<AIIntent> intents)
        {
            var endTurnActionIntent = new AIIntent();
            endTurnActionIntent.Name = "End Turn";
            intents.Add(endTurnActionIntent);
            endTurnActionIntent.IntentTarget = PlayerGroup.CurrentPlayer;
            endTurnActionIntent.Action = (intentParam) =>
            {
                // The end-turn action receives the current player and that player's Deck.
                return new EndTurnAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), AIIntent.Match.CurrentPlayer().Deck);
            };
        }

        /// <summary>
        /// Adds an intent to install a Prince from hand on the fief picked by
        /// GetSlotPrinceTargetFief.
        /// </summary>
        public virtual void AddSlotPrince(List<AIIntent> intents)
        {
            var slotPrinceOnFiefIntent = new AIIntent();
            slotPrinceOnFiefIntent.Name = "Slot prince on fief";
            intents.Add(slotPrinceOnFiefIntent);
            slotPrinceOnFiefIntent.IntentTarget = PlayerGroup.CurrentPlayer;
            slotPrinceOnFiefIntent.Action = (intentParam) =>
            {
                // GetSlotPrinceTargetFief is called again here and in the check below, so the
                // action uses whatever fief it returns at build time.
                return new InstallLordAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Prince), this.GetSlotPrinceTargetFief());
            };
            var playerCanInstallPrince = new CustomAIDecision();
            slotPrinceOnFiefIntent.CurrentPlayerRequirements.Add(playerCanInstallPrince);
            playerCanInstallPrince.CustomDecision = (intentParam) =>
            {
                // The decision passes exactly the arguments the action will use to
                // InstallLordAction.CanPerformAction. The intent is therefore only eligible when
                // that install is allowed for the same card and fief.
                return InstallLordAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Prince), this.GetSlotPrinceTargetFief());
            };
        }

        /// <summary>
        /// Adds a low-deck raid on an opponent fief holding exactly one Cathedral. It is chosen
        /// only when the player has no Church in hand or in play, and the attack is judged strong
        /// enough.
        /// </summary>
        public virtual void AddRaidCathedralLowDeckPanic(List<AIIntent> intents, bool isVikingAttack = false)
        {
            var raidCathedralLowDeckPanicIntent = new AIIntent();
            raidCathedralLowDeckPanicIntent.Name = "Kill cathedral for bequeathal";
            raidCathedralLowDeckPanicIntent.IntentTarget = PlayerGroup.OpponentPlayers;
            raidCathedralLowDeckPanicIntent.Action = (intentParam) =>
            {
                var match = AIIntent.Match;
                // Target player and fief come from the parameter, set by
                // GetAndSetTargetPlayerAndFief in the decision below.
                return new AttackAction(match, match.CurrentPlayer(), intentParam.TargetPlayer, intentParam.TargetFief, ActionType.AttackRaid, isVikingAttack);
            };
            var customAiForDamage = new CustomAIDecision();
            raidCathedralLowDeckPanicIntent.CurrentPlayerRequirements.Add(customAiForDamage);
            customAiForDamage.CustomDecision = (intentParam) =>
            {
                var match = AIIntent.Match;
                var attackingPlayer = match.CurrentPlayer();
                // Candidate opponents for this intent; with none there is nothing to raid.
                var targetedPlayers = this.GetPossibleTargetPlayersForIntent(raidCathedralLowDeckPanicIntent);
                if (targetedPlayers.Count == 0) { return false; }
                if (attackingPlayer.Hand.Any(x => x.Type.Equals(CardType.Church)))
                {
                    // Skip this iteration as we already have a church in hand.
                    return false;
                }
                if (attackingPlayer.Fiefs.Any(x => x.Properties.Any(y => y.Type.Equals(CardType.Church))))
                {
                    // Skip this iteration as we already have a church on a fief.
                    return false;
                }
                // For a Viking attack the damage is taken from the Vikings player, while
                // permission to attack is still checked for the current player further down.
                var atkPlayer = (isVikingAttack) ? match.VikingsPlayer : attackingPlayer;
                var potentialAttack = atkPlayer.GetPotentialDamageDealt(true);
                // Accepts a fief if the raid clears it by one of three margins. The first is
                // absorption plus its property count. The second is absorption plus 1 for Vikings
                // or 2 otherwise. The third is sticky absorption plus 2 for Vikings or 3
                // otherwise. Example: attack 4, absorption 3, 3 properties, sticky 1, not Viking:
                // 4 >= 6 fails, 4 >= 5 fails, 4 >= 4 passes.
                var searchForAllSafeFiefs = new Func<IFief, bool>(fief =>
                {
                    var playerTargeted = targetedPlayers.FirstOrDefault(x => x.Fiefs.Contains(fief));
                    var damageAbsorption = playerTargeted.GetPotentialDamageAbsorption(false, true);
                    var stickyDamageAbsorption = playerTargeted.GetStickyDamageAbsorption(true);
                    if (potentialAttack >= damageAbsorption + fief.Properties.Count) { return true; } // Can burn fief completely
                    var vikingIntentModifier = (isVikingAttack) ? 1 : 2;
                    if (potentialAttack >= damageAbsorption + vikingIntentModifier) { return true; }
                    vikingIntentModifier = (isVikingAttack) ? 2 : 3;
                    if (potentialAttack >= stickyDamageAbsorption + vikingIntentModifier) { return true; } // Can burn fief completely last hit
                    return false;
                });

                // The Cathedral filter from OpponentTargetFiefDecisions and this damage predicate
                // together narrow the fiefs; an empty result rejects the intent.
                var fiefsWithCathedrals = intentParam.GetAllFilteredFiefs(targetedPlayers, null, searchForAllSafeFiefs);
                if (fiefsWithCathedrals.Count == 0) { return false; }
                // Stores the chosen player and fief on the parameter for the Action; the null
                // check afterwards rejects the intent if either was not set.
                intentParam.GetAndSetTargetPlayerAndFief(fiefsWithCathedrals, targetedPlayers);

                if (intentParam.TargetFief == null || intentParam.TargetPlayer == null) { return false; }

                // The final answer is whether the current player may attack at all, for Viking or
                // normal attacks as flagged.
                var playerCanAttack = AttackAction.PlayerCanAttack(match, attackingPlayer, isVikingAttack);

                return playerCanAttack;
            };
            // The target fief must hold exactly one Cathedral property.
            var targetFiefWithCathedralReq = new AIDecision();
            targetFiefWithCathedralReq.QuantifiableCategory = QuantifiableCategory.Property;
            targetFiefWithCathedralReq.QuantityDecision = QuantityDecision.Exactly;
            targetFiefWithCathedralReq.CardType = CardType.Cathedral;
            targetFiefWithCathedralReq.QuantityNumber = 1;
            raidCathedralLowDeckPanicIntent.OpponentTargetFiefDecisions.Add(targetFiefWithCathedralReq);

            // Panic only applies while the current player's deck has fewer than
            // LowDeckPanicCardCount cards.
            var lowCardsRequirement = new AIDecision();
            lowCardsRequirement.QuantifiableCategory = QuantifiableCategory.CardsInDeck;
            lowCardsRequirement.QuantityDecision = QuantityDecision.LessThan;
            lowCardsRequirement.QuantityNumber = LowDeckPanicCardCount;
            raidCathedralLowDeckPanicIntent.CurrentPlayerRequirements.Add(lowCardsRequirement);

            intents.Add(raidCathedralLowDeckPanicIntent);
        }

        /// <summary>
        /// Same shape as the raid intent, but it uses a siege and a stricter test: the attack must
        /// cover absorption plus the fief's anchor hit points.
        /// </summary>
        public virtual void AddSiegeCathedralLowDeckPanic(List<AIIntent> intents, bool isVikingAttack = false)
        {
            var siegeCathedralLowDeckPanicIntent = new AIIntent();
            siegeCathedralLowDeckPanicIntent.Name = "Kill cathedral for bequeathal 2";
            siegeCathedralLowDeckPanicIntent.IntentTarget = PlayerGroup.OpponentPlayers;
            siegeCathedralLowDeckPanicIntent.Action = (intentParam) =>
            {
                var match = AIIntent.Match;
                var currentPlayer = match.CurrentPlayer();
                // Builds a siege attack on the fief and player set by the decision below.
                var attackAction = new AttackAction(match, currentPlayer, intentParam.TargetPlayer, intentParam.TargetFief, ActionType.AttackSiege, isVikingAttack);
                return attackAction;
            };
            var customAiForSiege = new CustomAIDecision();
            siegeCathedralLowDeckPanicIntent.CurrentPlayerRequirements.Add(customAiForSiege);
            customAiForSiege.CustomDecision = (intentParam) =>
            {
                var match = AIIntent.Match;
                var attackingPlayer = match.CurrentPlayer();
                var targetedPlayers = this.GetPossibleTargetPlayersForIntent(siegeCathedralLowDeckPanicIntent);
                if (targetedPlayers.Count == 0) { return false; }
                if (attackingPlayer.Hand.Any(x => x.Type.Equals(CardType.Church)))
                {
                    // Skip this iteration as we already have a church in hand.
                    return false;
                }
                if (attackingPlayer.Fiefs.Any(x => x.Properties.Any(y => y.Type.Equals(CardType.Church))))
                {
                    // Skip this iteration as we already have a church on a fief.
                    return false;
                }

                var atkPlayer = (isVikingAttack) ? match.VikingsPlayer : attackingPlayer;
                var potentialAttack = atkPlayer.GetPotentialDamageDealt(true);
                // Accepts a fief when the attack covers absorption plus the hit points of the
                // anchor's type. Example: attack 7, absorption 3, anchor HP 4 gives 7 >= 7, so the
                // fief qualifies.
                var searchForAllSafeFiefs = new Func<IFief, bool>(fief =>
                {
                    var fiefHp = fief.Anchor.Type.TypeHitPoints();
                    var playerTargeted = targetedPlayers.FirstOrDefault(x => x.Fiefs.Contains(fief));
                    var damageAbsorption = playerTargeted.GetPotentialDamageAbsorption(false, true);
                    return potentialAttack >= damageAbsorption + fiefHp;
                });

                // An empty result means no Cathedral fief can be sieged successfully, so the
                // intent is rejected.
                var fiefsWithCathedrals = intentParam.GetAllFilteredFiefs(targetedPlayers, null, searchForAllSafeFiefs);
                if (fiefsWithCathedrals.Count == 0) { return false; }
                intentParam.GetAndSetTargetPlayerAndFief(fiefsWithCathedrals, targetedPlayers);

                if (intentParam.TargetFief == null || intentParam.TargetPlayer == null) { return false; }

                var playerCanAttack = AttackAction.PlayerCanAttack(match, attackingPlayer, isVikingAttack);

                return playerCanAttack;
            };
            var targetFiefWithCathedralReq = new AIDecision();
            targetFiefWithCathedralReq.QuantifiableCategory = QuantifiableCategory.Property;
            targetFiefWithCathedralReq.QuantityDecision = QuantityDecision.Exactly;
            targetFiefWithCathedralReq.CardType = CardType.Cathedral;
            targetFiefWithCathedralReq.QuantityNumber = 1;
            siegeCathedralLowDeckPanicIntent.OpponentTargetFiefDecisions.Add(targetFiefWithCathedralReq);

            var lowCardsRequirement = new AIDecision();
            lowCardsRequirement.QuantifiableCategory = QuantifiableCategory.CardsInDeck;
            lowCardsRequirement.QuantityDecision = QuantityDecision.LessThan;
            lowCardsRequirement.QuantityNumber = LowDeckPanicCardCount;
            siegeCathedralLowDeckPanicIntent.CurrentPlayerRequirements.Add(lowCardsRequirement);

            // The intent is added only after all requirements are attached; the list holds the
            // same object either way.
            intents.Add(siegeCathedralLowDeckPanicIntent);
        }

        /// <summary>
        /// Adds a low-deck attack on the towers of an opponent who has any towers and any fief with
        /// a Cathedral. Low difficulty never uses it.
        /// </summary>
        public virtual void AddAttackCathedralTowersLowDeckPanic(List<AIIntent> intents, bool isVikingAttack = false)
        {
            var attackCathedralTowersLowDeckPanicIntent = new AIIntent();
            intents.Add(attackCathedralTowersLowDeckPanicIntent);
            attackCathedralTowersLowDeckPanicIntent.Name = "Attack opponent towers.";
            attackCathedralTowersLowDeckPanicIntent.IntentTarget = PlayerGroup.OpponentPlayers;
            attackCathedralTowersLowDeckPanicIntent.Action = (intentParam) =>
            {
                var match = AIIntent.Match;
                // Tower attacks pass no fief; only the target player set in the decision is used.
                var attackAction = new AttackAction(match, match.CurrentPlayer(), intentParam.TargetPlayer, null, ActionType.AttackTowers, isVikingAttack);
                return attackAction;
            };
            var customAi = new CustomAIDecision();
            attackCathedralTowersLowDeckPanicIntent.CurrentPlayerRequirements.Add(customAi);
            customAi.CustomDecision = (intentParam) =>
            {
                if (this.AIDifficulty == AIDifficultyMode.Low)
                {
                    // Low AI does not do tower attack.
                    return false;
                }

                var match = AIIntent.Match;
                var attackingPlayer = match.CurrentPlayer();
                var targetedPlayers = this.GetPossibleTargetPlayersForIntent(attackCathedralTowersLowDeckPanicIntent);
                if (targetedPlayers.Count == 0) { return false; }
                if (attackingPlayer.Hand.Any(x => x.Type.Equals(CardType.Church)))
                {
                    // Skip this iteration as we already have a church in hand.
                    return false;
                }
                if (attackingPlayer.Fiefs.Any(x => x.Properties.Any(y => y.Type.Equals(CardType.Church))))
                {
                    // Skip this iteration as we already have a church on a fief.
                    return false;
                }

                // Only the first candidate opponent is considered. TargetPlayer is set before the
                // checks below, so it stays set even when the intent is then rejected.
                var playerTargeted = targetedPlayers.FirstOrDefault();
                intentParam.TargetPlayer = playerTargeted;

                if (playerTargeted == null || !AttackAction.PlayerCanAttack(match, match.CurrentPlayer(), isVikingAttack)) { return false; }
                // Viking tower attacks skip the damage margin test once the attack is permitted.
                if (isVikingAttack) { return true; }

                // The current player's damage must exceed the target's sticky absorption by more
                // than 2. Example: sticky 3 requires at least 6, since 5 <= 5 rejects.
                var damageMargin = 2;

                var potentialAttack = attackingPlayer.GetPotentialDamageDealt(false);
                var stickyDamageAbsorption = playerTargeted.GetStickyDamageAbsorption(false);
                if (potentialAttack <= stickyDamageAbsorption + damageMargin) { return false; }

                return true;
            };
            // The opponent must have at least one tower.
            var opponentWithTowerReq = new AIDecision();
            opponentWithTowerReq.QuantifiableCategory = QuantifiableCategory.Tower;
            opponentWithTowerReq.QuantityDecision = QuantityDecision.WithAny;
            attackCathedralTowersLowDeckPanicIntent.OpponentTargetPlayerDecisions.Add(opponentWithTowerReq);

            // The opponent must also have at least one fief holding a Cathedral.
            var opponentWithCathedralReq = new AIDecision();
            opponentWithCathedralReq.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
            opponentWithCathedralReq.QuantityDecision = QuantityDecision.WithAny;
            opponentWithCathedralReq.CardType = CardType.Cathedral;
            attackCathedralTowersLowDeckPanicIntent.OpponentTargetPlayerDecisions.Add(opponentWithCathedralReq);

            var lowCardsRequirement = new AIDecision();
            lowCardsRequirement.QuantifiableCategory = QuantifiableCategory.CardsInDeck;
            lowCardsRequirement.QuantityDecision = QuantityDecision.LessThan;
            lowCardsRequirement.QuantityNumber = LowDeckPanicCardCount;
            attackCathedralTowersLowDeckPanicIntent.CurrentPlayerRequirements.Add(lowCardsRequirement);
        }

        /// <summary>
        /// Adds a low-deck intent to play a Church from hand onto the fief returned by
        /// GetTargetFief.
        /// </summary>
        public virtual void AddPlayChurchLowDeckPanic(List<AIIntent> intents)
        {
            var playChurchLowDeckPanic = new AIIntent();
            intents.Add(playChurchLowDeckPanic);
            playChurchLowDeckPanic.Name = "Play Church to bequeth soon";
            playChurchLowDeckPanic.IntentTarget = PlayerGroup.CurrentPlayer;
            playChurchLowDeckPanic.Action = (intentParam) =>
            {
                var match = AIIntent.Match;
                return new AddPropertyAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Church), intentParam.GetTargetFief());
            };
            var playerCanPlayChurch = new CustomAIDecision();
            playChurchLowDeckPanic.CurrentPlayerRequirements.Add(playerCanPlayChurch);
            playerCanPlayChurch.CustomDecision = (intentParam) =>
            {
                var match = AIIntent.Match;
                // Uses the same card and fief arguments as the Action, so the intent is only
                // eligible when AddPropertyAction allows that placement.
                return AddPropertyAction.CanPerformAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Church), intentParam.GetTargetFief());
            };

            // A fief filter for exactly one Cathedral is attached to this intent's opponent-target
            // fief decisions.
            var opponentTargetFiefHasCathedral = new AIDecision();
            opponentTargetFiefHasCathedral.QuantifiableCategory = QuantifiableCategory.Property;
            opponentTargetFiefHasCathedral.QuantityDecision = QuantityDecision.Exactly;
            opponentTargetFiefHasCathedral.CardType = CardType.Cathedral;
            opponentTargetFiefHasCathedral.QuantityNumber = 1;
            playChurchLowDeckPanic.OpponentTargetFiefDecisions.Add(opponentTargetFiefHasCathedral);

            var lowCardsRequirement = new AIDecision();
            lowCardsRequirement.QuantifiableCategory = QuantifiableCategory.CardsInDeck;
            lowCardsRequirement.QuantityDecision = QuantityDecision.LessThan;
            lowCardsRequirement.QuantityNumber = LowDeckPanicCardCount;
            playChurchLowDeckPanic.CurrentPlayerRequirements.Add(lowCardsRequirement);
        }

        /// <summary>
        /// Adds a low-deck intent that replaces the lord already on one of the player's fiefs with
        /// a Prince from hand.
        /// </summary>
        public virtual void AddReplaceLordWithPrinceLowDeckPanic(List<AIIntent> intents)
        {
            var slotPrinceOnFiefIntent = new AIIntent();
            slotPrinceOnFiefIntent.Name = "Slot prince on fief even if there is one occupied due to low card count.";
            intents.Add(slotPrinceOnFiefIntent);
            slotPrinceOnFiefIntent.IntentTarget = PlayerGroup.CurrentPlayer;
            slotPrinceOnFiefIntent.Action = (intentParam) =>
            {
                var fief = intentParam.GetTargetFief();
                // The fief's current Lord is passed as the one being replaced.
                return new ReplaceLordAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Prince), fief.Lord, fief);
            };
            // The player must have at least one fief to act on.
            var currentTargetReq = new AIDecision();
            slotPrinceOnFiefIntent.CurrentPlayerTargetDecisions.Add(currentTargetReq);
            currentTargetReq.QuantityDecision = QuantityDecision.WithAny;
            currentTargetReq.QuantifiableCategory = QuantifiableCategory.Fief;
            // A Prince and a Banner must both be in hand, although only the Prince is passed to
            // the action.
            var princeInHandReq = new AIDecision();
            slotPrinceOnFiefIntent.CurrentPlayerRequirements.Add(princeInHandReq);
            princeInHandReq.QuantityDecision = QuantityDecision.WithAny;
            princeInHandReq.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
            princeInHandReq.CardType = CardType.Prince;
            var bannerInHandReq = new AIDecision();
            slotPrinceOnFiefIntent.CurrentPlayerRequirements.Add(bannerInHandReq);
            bannerInHandReq.QuantityDecision = QuantityDecision.WithAny;
            bannerInHandReq.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
            bannerInHandReq.CardType = CardType.Banner;
            // Like the other panic intents, it only applies below LowDeckPanicCardCount cards in
            // the deck.
            var lowCardCount = new AIDecision();
            slotPrinceOnFiefIntent.CurrentPlayerRequirements.Add(lowCardCount);
            lowCardCount.QuantityDecision = QuantityDecision.LessThan;
            lowCardCount.QuantifiableCategory = QuantifiableCategory.CardsInDeck;
            lowCardCount.QuantityNumber = LowDeckPanicCardCount;

            var playerCanInstall = new CustomAIDecision();
            slotPrinceOnFiefIntent.CurrentPlayerRequirements.Add(playerCanInstall);
            playerCanInstall.CustomDecision = (intentParam) =>
            {
                var fief = intentParam.GetTargetFief();
                // Checks the exact replacement the Action will build, with the same card, lord and
                // fief.
                return ReplaceLordAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Prince), fief.Lord, fief);
            };

        }

        /// <summary>
        /// Adds an intent to install a lord card of the given cardType on the fief chosen by
        /// GetSlotNonPrinceTargetFief. The intent name is built from that card type.
        /// </summary>
        public virtual void AddSlotLord(List<AIIntent> intents, CardType cardType, bool requireSafety = true)
        {
            var slotLordOnFiefIntent = new AIIntent();
            slotLordOnFiefIntent.Name = "Slot " + cardType.ToString() + " on fief";
            intents.Add(slotLordOnFiefIntent);
            slotLordOnFiefIntent.IntentTarget = PlayerGroup.CurrentPlayer;
            slotLordOnFiefIntent.Action = (intentParam) =>
            {
                return new InstallLordAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(cardType), this.GetSlotNonPrinceTargetFief());
            };
            var playerCanInstall = new CustomAIDecision();
            slotLordOnFiefIntent.CurrentPlayerRequirements.Add(playerCanInstall);
            playerCanInstall.CustomDecision = (intentParam) =>
            {
                // With requireSafety set and difficulty above Low, the player must already hold
                // more than one fief. A player with a single fief is rejected. When requireSafety
                // is false, or on Low, the check is skipped.
                if (requireSafety && this.AIDifficulty != AIDifficultyMode.Low)
                {
                    // This fief-count requirement is built fresh on each evaluation and checked
                    // directly, not attached to the intent's requirement list.
                    var fiefCountGreaterThanOne = new AIDecision();
                    fiefCountGreaterThanOne.QuantityDecision = QuantityDecision.MoreThan;
                    fiefCountGreaterThanOne.QuantifiableCategory = QuantifiableCategory.Fief;
                    fiefCountGreaterThanOne.QuantityNumber = 1;
                    var result = fiefCountGreaterThanOne.AreRequirementsMet(PlayerGroup.CurrentPlayer, intentParam, AIIntent.Match);
                    if (!result) { return false; }
                }
                // Eligibility then rests on InstallLordAction.CanPerformAction with the same card
                // and fief lookup the Action uses.
                return InstallLordAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(cardType), this.GetSlotNonPrinceTargetFief());
            };
        }
        #endregion
    }
