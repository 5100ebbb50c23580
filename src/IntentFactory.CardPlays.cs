/*
 * Builds the AI's card-play intents, each as an AIIntent that the method appends to the caller's
 * list. Each intent pairs an Action lambda, which builds the game action, with requirement checks
 * that gate it: declarative AIDecision entries and a CustomAIDecision lambda. Most custom lambdas
 * end by calling the same action's CanPerformAction with the same card or fief the Action lambda
 * would use. The lambdas read the match from the static AIIntent.Match when they run, not when the
 * intent is built, so they always see the current turn's state. Difficulty checks inside lambdas
 * are read at evaluation time; checks outside them are fixed when the factory method runs.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.AI;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public abstract partial class IntentFactory
{
    /// <summary>
    /// Registers an intent to play a Castle card as a new fief. The default onlyBuildIfHasLessThan
    /// of int.MaxValue means the fief-count cap never applies.
    /// </summary>
    public virtual void AddBuildFief(List<AIIntent> intents, int onlyBuildIfHasLessThan = int.MaxValue)
    {
        var intent = new AIIntent();
        intent.Name = "Play Fief";
        intents.Add(intent);

        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        // The Castle card is looked up when the action is built, so it reflects the hand at that
        // moment.
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            var fiefCard = intentParam.GetCurrentPlayerCardInHand(CardType.Castle);
            return new BuildFiefAction(match, match.CurrentPlayer(), fiefCard);
        };

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            // The cap is ignored on Low difficulty. For example, with a cap of 3 and a player
            // holding 3 fiefs, Normal returns false here, while Low goes on to the
            // CanPerformAction check.
            if (match.CurrentPlayer().Fiefs.Count >= onlyBuildIfHasLessThan && AIDifficulty != AIDifficultyMode.Low)
                return false;

            var card = intentParam.GetCurrentPlayerCardInHand(CardType.Castle);
            var player = match.CurrentPlayer();
            return BuildFiefAction.CanPerformAction(match, player, card);
        };
    }


    /// <summary>
    /// Registers a second fief-building intent for when the deck is running out. It stacks
    /// declarative requirements on the current player before the final legality check.
    /// </summary>
    public virtual void AddBuildFiefLowDeckConcern(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intent.Name = "Play Fief Low Deck Panic";
        intents.Add(intent);

        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            var fiefCard = intentParam.GetCurrentPlayerCardInHand(CardType.Castle);
            return new BuildFiefAction(match, match.CurrentPlayer(), fiefCard);
        };

        // Requires a Castle in hand. The next two conditions also require a Prince and a Banner in
        // hand.
        var conditionOne = new AIDecision();
        intent.CurrentPlayerRequirements.Add(conditionOne);
        conditionOne.QuantityDecision = QuantityDecision.WithAny;
        conditionOne.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
        conditionOne.CardType = CardType.Castle;

        var conditionTwo = new AIDecision();
        intent.CurrentPlayerRequirements.Add(conditionTwo);
        conditionTwo.QuantityDecision = QuantityDecision.WithAny;
        conditionTwo.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
        conditionTwo.CardType = CardType.Prince;

        var conditionThree = new AIDecision();
        intent.CurrentPlayerRequirements.Add(conditionThree);
        conditionThree.QuantityDecision = QuantityDecision.WithAny;
        conditionThree.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
        conditionThree.CardType = CardType.Banner;

        // The same FiefWithNoLord category as the slot-prince intent, but with IsNot set on this
        // decision.
        var conditionFour = new AIDecision();
        intent.CurrentPlayerRequirements.Add(conditionFour);
        conditionFour.QuantityDecision = QuantityDecision.WithAny;
        conditionFour.QuantifiableCategory = QuantifiableCategory.FiefWithNoLord;
        conditionFour.IsNot = true;

        var conditionFive = new AIDecision();
        intent.CurrentPlayerRequirements.Add(conditionFive);
        conditionFive.QuantityDecision = QuantityDecision.LessThan;
        conditionFive.QuantifiableCategory = QuantifiableCategory.CardsInDeck;
        // The deck threshold comes from LowDeckConcernCardCount, shared with the other low-deck
        // intents below.
        conditionFive.QuantityNumber = LowDeckConcernCardCount;

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            var card = intentParam.GetCurrentPlayerCardInHand(CardType.Castle);
            var player = match.CurrentPlayer();
            return BuildFiefAction.CanPerformAction(match, player, card);
        };
    }

    /// <summary>
    /// Registers an intent to install a Prince as lord of a fief. The fief comes from the target
    /// decisions, not from the requirements.
    /// </summary>
    public virtual void AddSlotPrinceLowDeckConcern(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intent.Name = "Slot prince on fief";
        intents.Add(intent);

        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        // Both this action and the custom rule take the fief from intentParam.GetTargetFief(), so
        // the legality check and the play use the same target.
        intent.Action = intentParam => new InstallLordAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(),
            intentParam.GetCurrentPlayerCardInHand(CardType.Prince), 
            intentParam.GetTargetFief());

        // These two entries go into CurrentPlayerTargetDecisions: a fief with no lord, preferring
        // the one with the most Property.
        var conditionOne = new AIDecision();
        intent.CurrentPlayerTargetDecisions.Add(conditionOne);
        conditionOne.QuantityDecision = QuantityDecision.WithAny;
        conditionOne.QuantifiableCategory = QuantifiableCategory.FiefWithNoLord;

        var conditionTwo = new AIDecision();
        intent.CurrentPlayerTargetDecisions.Add(conditionTwo);
        conditionTwo.QuantityDecision = QuantityDecision.WithMost;
        conditionTwo.QuantifiableCategory = QuantifiableCategory.Property;

        // The only declarative requirement is the low-deck condition, so this intent is considered
        // only when the deck is below LowDeckConcernCardCount.
        var conditionFive = new AIDecision();
        intent.CurrentPlayerRequirements.Add(conditionFive);
        conditionFive.QuantityDecision = QuantityDecision.LessThan;
        conditionFive.QuantifiableCategory = QuantifiableCategory.CardsInDeck;
        conditionFive.QuantityNumber = LowDeckConcernCardCount;

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            return InstallLordAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(),
                intentParam.GetCurrentPlayerCardInHand(CardType.Prince), intentParam.GetTargetFief());
        };
    }

    /// <summary>
    /// Registers an intent to start a joust with a Banner. Unlike most methods here, the intent is
    /// appended to the list only after its requirement is attached.
    /// </summary>
    public virtual void AddStartJoust(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intent.Name = "Start a joust";
        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            // The Banner is read from the captured intent object rather than from intentParam.
            return new JoustParentAction(match, match.CurrentPlayer(), intent.GetCurrentPlayerCardInHand(CardType.Banner));
        };   

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            // A null tilter pair means no suitable card to joust with, so the joust is refused
            // outright.
            var tilterPair = GetJoustTilterPair(false);
            if (tilterPair == null)
                return false;

            // Refuses when the Banner about to be spent is the player's last one.
            var isLastBanner = GetIfHasOneAndLastBannerInHand(match.CurrentPlayer());
            if (isLastBanner)
                return false;

            // A player counts as a joust target with more than one fief, or with properties on
            // their only fief; a player with no fiefs does not count.
            var joustTargetCount = SafeLinq.Count(match.LivingPlayers, x => x.Fiefs.Count > 1 || (x.Fiefs.Count == 1 && x.Fiefs[0].Properties.Count > 0));
            if (joustTargetCount == 0)
                return false;

            // Stricter rules for non-Low difficulty. These are evaluated on each check, so
            // changing AIDifficulty affects intents that already exist.
            if (AIDifficulty != AIDifficultyMode.Low)
            {
                // The target count can never exceed the living-player count, so this demands that
                // every living player qualifies. With 3 living players and only 2 qualifying, the
                // joust is refused.
                if (joustTargetCount < match.LivingPlayers.Count)
                    return false;

                // A Vassal is never used as the tilter at this difficulty.
                if (tilterPair.Card.Type == CardType.Vassal)
                    return false;

                // A tilter other than a Champion is refused if any other living player has a
                // Champion installed as lord on one of their fiefs.
                if (tilterPair.Card.Type != CardType.Champion && SafeLinq.Any(match.LivingPlayers,
                        x => !x.Equals(match.CurrentPlayer()) && SafeLinq.Any(x.Fiefs,
                            y => y.Lord != null && y.Lord.Type == CardType.Champion)))
                    return false;
            }

            return JoustParentAction.CanPerformAction(match, match.CurrentPlayer(), intent.GetCurrentPlayerCardInHand(CardType.Banner));
        };

        intents.Add(intent);
    }

    /// <summary>
    /// Registers an intent to choose the ante card for a joust already in progress. No IntentTarget
    /// is set here.
    /// </summary>
    public virtual void AddJoustAnte(List<AIIntent> intents, bool requireFreeSpoilsToClaim)
    {
        var intent = new AIIntent();
        intents.Add(intent);
        intent.Name = "Select Joust Ante";
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            // The action and the custom rule each work out the free-spoils flag and the ante card
            // on their own; they do not share a result.
            var hasFreeSpoilsOnJoustEntry = CanEnterJoustAndFreeJoustSpoilsAreClaimableOnEntry();
            var card = GetJoustAnte(hasFreeSpoilsOnJoustEntry);
            // The `as` cast yields null when the turn's main action is not an IJoustParentAction.
            return new JoustSelectAnteAction(match, match.CurrentPlayer(), card, match.CurrentTurn().MainAction as IJoustParentAction);
        };

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            var hasFreeSpoilsOnJoustEntry = CanEnterJoustAndFreeJoustSpoilsAreClaimableOnEntry();
            // When requireFreeSpoilsToClaim is true, the ante is offered only if free joust spoils
            // can be claimed on entry; otherwise this gate is skipped.
            if (requireFreeSpoilsToClaim && !hasFreeSpoilsOnJoustEntry)
                return false;

            var card = GetJoustAnte(hasFreeSpoilsOnJoustEntry);
            return JoustSelectAnteAction.CanPerformAction(match, match.CurrentPlayer(), card);
        };   
    }

    /// <summary>
    /// Registers an intent to answer a joust without entering a tilter. Both card arguments are
    /// null for the action and for its legality check alike.
    /// </summary>
    public virtual void AddNotEnteringWithTilter(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intent.Name = "Not entering with a tilter";
        intents.Add(intent);

        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            return new JoustEntryAction(match, match.CurrentPlayer(), null, null, match.CurrentTurn().MainAction as IJoustParentAction);
        };

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            var result = JoustEntryAction.CanPerformAction(match, match.CurrentPlayer(), null, null, match.CurrentTurn().MainAction as IJoustParentAction);
            return result;
        };   
    }

    /// <summary>
    /// Registers an intent that plays a CoronatePrinceAction with a Banner. The Banner is read from
    /// the captured intent.
    /// </summary>
    public virtual void AddReshuffleDeck(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intent.Name = "Reshuffle deck";
        intents.Add(intent);
        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            return new CoronatePrinceAction(match, match.CurrentPlayer(), intent.GetCurrentPlayerCardInHand(CardType.Banner));
        };

        // AIDifficulty is read once, when this method runs. An intent built on Low never gets the
        // low-deck requirement, even if difficulty changes later.
        if (AIDifficulty != AIDifficultyMode.Low)
        {
            var conditionOne = new AIDecision();
            intent.CurrentPlayerRequirements.Add(conditionOne);
            conditionOne.QuantityDecision = QuantityDecision.LessThan;
            conditionOne.QuantifiableCategory = QuantifiableCategory.CardsInDeck;
            conditionOne.QuantityNumber = LowDeckConcernCardCount;
        }
        
        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            return CoronatePrinceAction.CanPerformAction(match, match.CurrentPlayer(),
                intent.GetCurrentPlayerCardInHand(CardType.Banner));
        };       
    }

    /// <summary>
    /// Registers an intent to send a Monk as emissary. It is gated only by SendEmissaryAction's own
    /// legality check.
    /// </summary>
    public virtual void AddSendMonkEmissary(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intent.Name = "Send Monk";
        intents.Add(intent);

        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            return new SendEmissaryAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Monk));
        };

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            return SendEmissaryAction.CanPerformAction(match, match.CurrentPlayer(),
                intentParam.GetCurrentPlayerCardInHand(CardType.Monk));
        };
    }

    /// <summary>
    /// Registers an intent to send a Vassal as emissary. It is gated by how Viking tokens are
    /// spread among players.
    /// </summary>
    public virtual void AddSendVassalEmissary(List<AIIntent> intents, bool requireReasonableVikingChance = true)
    {
        var intent = new AIIntent();
        intent.Name = "Send Vassal";
        intents.Add(intent);

        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            return new SendEmissaryAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Vassal));
        };

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            var currentPlayer = match.CurrentPlayer();
            var playerVikingTokens = match.Vikings.TokenDictionary[currentPlayer];
            var totalVikingTokens = match.Vikings.TokenCount();
            // Float division gives the player's share of all tokens. For example, 7 of 10 is 0.70,
            // which refuses. With zero tokens in total, 0f/0 is NaN; the comparison is then false
            // and the check passes.
            if (((float)playerVikingTokens / totalVikingTokens) >= .70f)
                return false;

            // When enabled, refuses if any other living player holds more than 3 tokens above the
            // current player. With the current player on 2, an opponent on 6 (difference 4)
            // refuses, while 5 (difference 3) does not.
            if (requireReasonableVikingChance)
            {
                foreach (var player in match.LivingPlayers)
                {
                    if (currentPlayer.Equals(player))
                        continue;

                    var otherVikingTokens = match.Vikings.TokenDictionary[player];
                    if ((otherVikingTokens - playerVikingTokens) > 3)
                        return false;
                }
            }

            return SendEmissaryAction.CanPerformAction(match, currentPlayer,
                intentParam.GetCurrentPlayerCardInHand(CardType.Vassal));
        };
    }

    /// <summary>
    /// Registers an intent to add a Cathedral property to a fief. The target fief is read from the
    /// captured intent in both lambdas.
    /// </summary>
    public virtual void AddPlayCathedral(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intent.Name = "Play Cathedral";
        intents.Add(intent);

        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = intentParams =>
        {
            var match = AIIntent.Match;
            return new AddPropertyAction(match, match.CurrentPlayer(), intentParams.GetCurrentPlayerCardInHand(CardType.Cathedral), intent.GetTargetFief());
        };

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParams =>
        {
            var match = AIIntent.Match;
            return AddPropertyAction.CanPerformAction(match, match.CurrentPlayer(), intentParams.GetCurrentPlayerCardInHand(CardType.Cathedral), intent.GetTargetFief());
        };
    }

    /// <summary>
    /// Registers an intent to add a Church property to the fief that intentParam targets.
    /// </summary>
    public virtual void AddPlayChurch(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intents.Add(intent);
        intent.Name = "Play Church to control battles";
        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            return new AddPropertyAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Church), intentParam.GetTargetFief());
        };

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            return AddPropertyAction.CanPerformAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Church), intentParam.GetTargetFief());        
        };
    }

    /// <summary>
    /// Registers an intent to play a Banquet card.
    /// </summary>
    public virtual void AddPlayBanquet(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intents.Add(intent);
        intent.Name = "Play Banquet";
        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            return new BanquetAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Banquet));
        };

        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            // A deck of 3 or fewer cards refuses the Banquet; 4 or more goes on to the legality
            // check.
            if (match.CurrentPlayer().Deck.Cards.Count <= 3)
                return false;

            return BanquetAction.CanPerformAction(match, match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Banquet));
        };
    }

    /// <summary>
    /// Registers an intent to tower one card in a two-player match before the first full round of
    /// turns ends.
    /// </summary>
    public virtual void AddPlayFirstTurnTowersInADuel(List<AIIntent> intents)
    {
        var intent = new AIIntent();
        intents.Add(intent);
        intent.Name = "Place Towers First Turn In A Duel";
        intent.IntentTarget = PlayerGroup.CurrentPlayer;
        intent.Action = intentParam =>
        {
            var match = AIIntent.Match;
            var action = new CreateTowersAction(match, match.CurrentPlayer());
            var cardToTower = GetCardToTower(match, null);
            action.AddTower(cardToTower);
            return action;
        };
        var customRule = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(customRule);
        customRule.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            var player = match.CurrentPlayer();
            // Refuses once the player already has two towers.
            const int duelTowerLimit = 2;
            if (player.Towers.Count >= duelTowerLimit)
                return false;

            // Only the opening round qualifies; after every player has had a turn, this intent
            // never passes.
            if (match.IsOneFullRoundOfTurnsCompleted())
                return false;

            if (player.Hand.Count == 0)
                return false;

            // Restricts the intent to matches of exactly two players, counted over all players
            // rather than only living ones.
            if (match.Players.Count != 2)
                return false;

            // Treachery and Castle cards are never chosen for a tower in this check.
            var cardTypesNotToTower = new List<CardType>{CardType.Treachery, CardType.Castle};
            // While a banner play is the turn's main action, a Banner is not towered either.
            if (match.CurrentTurn().MainAction != null && match.CurrentTurn().MainAction is PlayBannerAction)
                cardTypesNotToTower.Add(CardType.Banner);
            // A null result means the hand has no card outside the excluded types, so there is
            // nothing to tower.
            var cardToTower = GetCardToTower(match, cardTypesNotToTower);
            if (cardToTower == null)
                return false;

            return CreateTowersAction.CanPerformAction(match, player);
        };
    }


}
