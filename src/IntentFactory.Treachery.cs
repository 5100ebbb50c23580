/*
 * Builds AI intents for playing a Treachery card against an opponent's hand or a fief, plus
 * helpers for vassal comparison, property and hand checks, spoils choices, attack targeting and
 * banner counts. Each Add method creates an AIIntent, appends it to the caller's list, and gives
 * it an Action lambda that builds a TreacheryAction. It also attaches declarative AIDecision
 * requirements and one CustomAIDecision lambda that gates on difficulty, chance, vassal strength
 * and TreacheryAction.CanPerformAction. Every lambda reads the shared static AIIntent.Match for
 * the match and its current player.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.AI;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public abstract partial class IntentFactory
{
    /// <summary>
    /// This houses a bunch of logic that determines when AIs should play treachery on a player <b>if he has enough cards in hand</b>. 
    /// </summary>
    /// <param name="requireTwoOrMoreCards">Does the target of the treachery have to have more one card in hand before we play this?</param>
    /// <param name="careAboutOpponentVassals">Don't play treachery on opponent as long there is a vassal under another lord.</param>
    public virtual void AddTreacheryOnPlayerHand(List<AIIntent> intents, bool requireTwoOrMoreCards = true, bool careAboutOpponentVassals = true)
    {
        var intent = new AIIntent();
        intent.Name = "Treachery on player hand";
        intents.Add(intent);
        intent.IntentTarget = PlayerGroup.OpponentPlayers;
        intent.Action = intentParam =>
        {
            var player = this.GetAndSetTargetPlayerForIntent(intentParam);
            // The target is resolved again through GetAndSetTargetPlayerForIntent rather than read
            // from a stored field, and the Treachery is aimed at that player's hand.
            return new TreacheryAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), player, GameLocation.Hand);
        };
        var currentPlayerTreacheryInHand = new AIDecision();
        intent.CurrentPlayerRequirements.Add(currentPlayerTreacheryInHand);
        // WithAny on SpecificCardInHand with CardType Treachery means the current player needs at
        // least one Treachery in hand.
        currentPlayerTreacheryInHand.QuantityDecision = QuantityDecision.WithAny;
        currentPlayerTreacheryInHand.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
        currentPlayerTreacheryInHand.CardType = CardType.Treachery;
        if (requireTwoOrMoreCards)
        {
            var decisionNumberOfCardsInHand = new AIDecision();
            intent.OpponentRequirements.Add(decisionNumberOfCardsInHand);
            // MoreThan with QuantityNumber 1 on CardsInHand passes only when the opponent holds
            // two or more cards; a one-card hand fails.
            decisionNumberOfCardsInHand.QuantityDecision = QuantityDecision.MoreThan;
            decisionNumberOfCardsInHand.QuantityNumber = 1;
            decisionNumberOfCardsInHand.QuantifiableCategory = QuantifiableCategory.CardsInHand;
        }

        var decisionIfHasPlayerSpecializedForceForTarget = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(decisionIfHasPlayerSpecializedForceForTarget);
        // Checks run in order and the first failure returns false, so the costlier target lookup
        // and CanPerformAction are reached only on Medium-or-higher difficulty when the
        // mean-action skip did not trigger.
        decisionIfHasPlayerSpecializedForceForTarget.CustomDecision = intentParam =>
        {
            if (this.AIDifficulty == AIDifficultyMode.Low)
            {
                return false;
            }

            if (ShouldSkipOverMeanAction())
            {
                return false;
            }

            // Roughly one evaluation in three drops the vassal caution. Because the parameter is
            // captured by this lambda, once cleared it stays false for every later evaluation of
            // this intent.
            if (careAboutOpponentVassals)
            {
                if (OrtusRandom.Value < 0.33f)
                {
                    careAboutOpponentVassals = false;
                }
            }

            var player = this.GetAndSetTargetPlayerForIntent(intentParam);
            if (player == null)
            {
                return false;
            }

            if (AIDifficulty != AIDifficultyMode.Low)
            {
                // With canBeEqual false, an opponent with at least as many vassals as the current
                // player blocks the play while caution is still on. An opponent with zero vassals
                // never blocks it.
                if (!PlayerHasSuperiorPoliticalForceForTarget(intentParam, false))
                {
                    if (careAboutOpponentVassals)
                    {
                        return false;
                    }
                }
            }

            return TreacheryAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), player, GameLocation.Hand);
        };
    }

    public virtual void AddTreacheryOnFiefWithNoPrince(List<AIIntent> intents, bool careAboutOpponentVassals = true)
    {
        var intent = new AIIntent();
        intent.Name = "Treachery on fief with no prince";
        intents.Add(intent);
        intent.IntentTarget = PlayerGroup.OpponentPlayers;
        // Reads TargetPlayer and TargetFief that the custom decision below stores through
        // GetAndSetTargetPlayerAndFief, so it depends on that decision having been evaluated
        // first.
        intent.Action = intentParam => new TreacheryAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), intentParam.TargetPlayer, intentParam.TargetFief);
        var decisionToPlayTreachery = new AIDecision();
        intent.CurrentPlayerRequirements.Add(decisionToPlayTreachery);
        decisionToPlayTreachery.QuantityDecision = QuantityDecision.WithAny;
        decisionToPlayTreachery.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
        decisionToPlayTreachery.CardType = CardType.Treachery;

        var decisionOnTargetPlayer = new AIDecision();
        intent.OpponentRequirements.Add(decisionOnTargetPlayer);
        decisionOnTargetPlayer.QuantityDecision = QuantityDecision.WithAny;
        // FiefWithNonPrinceLord restricts opponents to those holding at least one fief whose lord
        // is not a prince.
        decisionOnTargetPlayer.QuantifiableCategory = QuantifiableCategory.FiefWithNonPrinceLord;

        // The same decision object also filters which of the opponent's fiefs may be chosen as the
        // target.
        intent.OpponentTargetFiefDecisions.Add(decisionOnTargetPlayer);

        var decisionIfHasPlayerSpecializedForceForTarget = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(decisionIfHasPlayerSpecializedForceForTarget);
        decisionIfHasPlayerSpecializedForceForTarget.CustomDecision = intentParam =>
        {
            var match = AIIntent.Match;
            
            if (this.AIDifficulty == AIDifficultyMode.Low)
            {
                return false;
            }

            if (ShouldSkipOverMeanAction())
            {
                return false;
            }

            if (careAboutOpponentVassals)
            {
                if (OrtusRandom.Value < 0.33f)
                {
                    careAboutOpponentVassals = false;
                }
            }

            var possibleTargetPlayers = this.GetSpecializedPossibleTargetPlayersForIntent(intent);
            if (possibleTargetPlayers.Count == 0)
            {
                return false;
            }
            var currentPlayer = match.CurrentPlayer();
            // Intrigue and Treachery are counted together as politics cards, and more than four
            // (five or more) marks the current player's deck as politics-heavy.
            var politicsCardsInDeck = currentPlayer.Deck.Cards.Count(card => card.Type == CardType.Intrigue || card.Type == CardType.Treachery);
            bool currentPlayerIsPolitics = politicsCardsInDeck > 4;

            // Sorts best targets first: more properties, then a higher anchor hit-point value,
            // then a lord type that depends on the deck. For example, a fief with 3 properties
            // gives 3.CompareTo(1) = 1 against one with 1, so it sorts ahead. On ties, a politics
            // deck puts vassal-lorded fiefs first and other decks put champion-lorded fiefs first,
            // because true compares above false.
            Comparison<IFief> fiefOrdering = (x, y) =>
            {
                int comparison = (y.Properties.Count).CompareTo(x.Properties.Count);
                if (comparison == 0)
                {
                    comparison = (y.Anchor.Type.TypeHitPoints().CompareTo(x.Anchor.Type.TypeHitPoints()));
                }

                // The lord tie-break applies only when both fiefs have a lord; otherwise equal
                // fiefs keep comparison 0.
                if (comparison == 0 && y.Lord != null && x.Lord != null)
                {
                    if (currentPlayerIsPolitics)
                    {
                        comparison = (y.Lord.Type == CardType.Vassal).CompareTo(x.Lord.Type == CardType.Vassal);
                    }
                    else
                    {
                        comparison = (y.Lord.Type == CardType.Champion).CompareTo(x.Lord.Type == CardType.Champion);
                    }
                }

                return comparison;
            };
            var fiefs = intentParam.GetAllFilteredFiefs(possibleTargetPlayers, fiefOrdering);
            if (fiefs.Count == 0)
            {
                return false;
            }

            // This call stores the chosen player and fief on intentParam, and the Action above
            // later reads those stored values.
            intentParam.GetAndSetTargetPlayerAndFief(fiefs, possibleTargetPlayers);
            if (intentParam.TargetFief == null || intentParam.TargetPlayer == null)
            {
                return false;
            }
            
            // On non-Low difficulty the vassal comparison runs against the player just stored. Low
            // difficulty has already returned false above.
            if (this.AIDifficulty != AIDifficultyMode.Low)
            {
                if (!PlayerHasSuperiorPoliticalForceForTarget(intentParam, false))
                {
                    if (careAboutOpponentVassals)
                    {
                        return false;
                    }
                }
            }

            return TreacheryAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), intentParam.TargetPlayer, intentParam.TargetFief);
        };
    }

    /// <param name="careAboutOpponentVassals">Don't play treachery on opponent as long there is a vassal under another lord.</param>
    public virtual void AddTreacheryOnFiefWithPrince(List<AIIntent> intents, bool careAboutOpponentVassals = true)
    {
        var intent = new AIIntent();
        intent.Name = "Treachery on fief with prince";
        intents.Add(intent);
        intent.IntentTarget = PlayerGroup.OpponentPlayers;
        intent.Action = intentParam =>
        {
            var player = this.GetAndSetTargetPlayerForIntent(intentParam);
            // The target fief is resolved from the player through GetTargetFief, which may return
            // null.
            return new TreacheryAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), player, intentParam.GetTargetFief(player));
        };
        var decisionIfHasCardInHand = new AIDecision();
        intent.CurrentPlayerRequirements.Add(decisionIfHasCardInHand);
        decisionIfHasCardInHand.QuantityDecision = QuantityDecision.WithAny;
        decisionIfHasCardInHand.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
        decisionIfHasCardInHand.CardType = CardType.Treachery;

        var decisionOnTargetPlayer = new AIDecision();
        intent.OpponentRequirements.Add(decisionOnTargetPlayer);
        decisionOnTargetPlayer.QuantityDecision = QuantityDecision.WithAny;
        decisionOnTargetPlayer.QuantifiableCategory = QuantifiableCategory.FiefWithPrinceLord;
        
        // The prince-lord decision doubles as the fief filter, so only prince-held fiefs are
        // eligible.
        intent.OpponentTargetFiefDecisions.Add(decisionOnTargetPlayer);
        
        var decisionIfHasPlayerSpecializedForceForTarget = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(decisionIfHasPlayerSpecializedForceForTarget);
        decisionIfHasPlayerSpecializedForceForTarget.CustomDecision = intentParam =>
        {
            if (careAboutOpponentVassals)
            {
                if (OrtusRandom.Value < 0.33f)
                {
                    careAboutOpponentVassals = false;
                }
            }

            var player = this.GetAndSetTargetPlayerForIntent(intentParam);
            if (player == null)
            {
                return false;
            }
            if (this.AIDifficulty != AIDifficultyMode.Low)
            {
                if (!PlayerHasSuperiorPoliticalForceForTarget(intentParam, false))
                {
                    if (careAboutOpponentVassals)
                    {
                        return false;
                    }
                }
            }
            var fief = intentParam.GetTargetFief(player);
            // A null fief short-circuits to false before CanPerformAction is called.
            return fief != null && TreacheryAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), player, fief);
        };
    }

    public virtual void AddTreacheryOnFiefWithPrinceIfLowOnCards(List<AIIntent> intents, bool careAboutOpponentVassals = true)
    {
        var intent = new AIIntent();
        // Shares its Name with the intent built by AddTreacheryOnFiefWithPrince; the two differ
        // only by the low-deck requirement added below.
        intent.Name = "Treachery on fief with prince";
        intents.Add(intent);
        intent.IntentTarget = PlayerGroup.OpponentPlayers;
        intent.Action = intentParam =>
        {
            var player = this.GetAndSetTargetPlayerForIntent(intentParam);
            return new TreacheryAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), player, intentParam.GetTargetFief(player));
        };
        var decisionIfHasCardInHand = new AIDecision();
        intent.CurrentPlayerRequirements.Add(decisionIfHasCardInHand);
        decisionIfHasCardInHand.QuantityDecision = QuantityDecision.WithAny;
        decisionIfHasCardInHand.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
        decisionIfHasCardInHand.CardType = CardType.Treachery;

        var decisionOnTargetPlayer = new AIDecision();
        intent.OpponentRequirements.Add(decisionOnTargetPlayer);
        decisionOnTargetPlayer.QuantityDecision = QuantityDecision.WithAny;
        decisionOnTargetPlayer.QuantifiableCategory = QuantifiableCategory.FiefWithPrinceLord;
        intent.OpponentTargetFiefDecisions.Add(decisionOnTargetPlayer);
        
        var decisionOnLowCards = new AIDecision();
        intent.OpponentRequirements.Add(decisionOnLowCards);
        decisionOnLowCards.QuantifiableCategory = QuantifiableCategory.CardsInDeck;
        // LessThan with the constant plus one accepts deck counts up to and including the low-deck
        // notification number. Only opponents at or below that threshold qualify.
        decisionOnLowCards.QuantityNumber = ModelConstants.LOW_DECK_PUBLIC_NOTIFICATION_NUMBER + 1;
        decisionOnLowCards.QuantityDecision = QuantityDecision.LessThan;

        var decisionIfHasPlayerSpecializedForceForTarget = new CustomAIDecision();
        intent.CurrentPlayerRequirements.Add(decisionIfHasPlayerSpecializedForceForTarget);
        // Same gate as AddTreacheryOnFiefWithPrince, with its own captured caution flag per
        // intent.
        decisionIfHasPlayerSpecializedForceForTarget.CustomDecision = intentParam =>
        {
            if (careAboutOpponentVassals)
            {
                if (OrtusRandom.Value < 0.33f)
                {
                    careAboutOpponentVassals = false;
                }
            }

            var player = this.GetAndSetTargetPlayerForIntent(intentParam);
            if (player == null)
            {
                return false;
            }
            if (this.AIDifficulty != AIDifficultyMode.Low)
            {
                if (!PlayerHasSuperiorPoliticalForceForTarget(intentParam, false))
                {
                    if (careAboutOpponentVassals)
                    {
                        return false;
                    }
                }
            }
            var fief = intentParam.GetTargetFief(player);
            if (fief != null)
            {
                return TreacheryAction.CanPerformAction(AIIntent.Match, AIIntent.Match.CurrentPlayer(), intentParam.GetCurrentPlayerCardInHand(CardType.Treachery), player, fief);
            }
            return false;
        };
    }

    /// <summary>
    /// Checks to see if current player has more vassals than the indicated target player.
    /// </summary>
    /// <param name="canBeEqual">Even if the current player has the same amount of vassals, can this be true.</param>
    /// <returns>True if current player has more vassals than the target player, or the target player has none.</returns>
    public bool PlayerHasSuperiorPoliticalForceForTarget(AIIntent intentParam, bool canBeEqual)
    {
        var currentPlayer = AIIntent.Match.CurrentPlayer();
        var numberOfCurrentPlayerVassals = 0;
        numberOfCurrentPlayerVassals += currentPlayer.Hand.Count(item => item.Type == CardType.Vassal);
        numberOfCurrentPlayerVassals += currentPlayer.Fiefs.Count(item => item.Lord != null && item.Lord.Type == CardType.Vassal);

        var playerTarget = this.GetAndSetTargetPlayerForIntent(intentParam);
        // The null-conditional makes the count null when no target player is resolved, which leads
        // to the false return below.
        var playerTargetNumberOfVassals = playerTarget?.Fiefs.Count(item => item.Lord != null && item.Lord.Type == CardType.Vassal);
        if (playerTargetNumberOfVassals != null)
        {
            return canBeEqual ? playerTargetNumberOfVassals <= numberOfCurrentPlayerVassals || playerTargetNumberOfVassals == 0 : playerTargetNumberOfVassals < numberOfCurrentPlayerVassals || playerTargetNumberOfVassals == 0;
        }
        return false;
    }

    /// <summary>
    /// Builds a FiefWithProperty decision for one property type. Land, Marketplace, Church and
    /// Cathedral are accepted; any other type throws.
    /// </summary>
    private static AIDecision GetHasFiefWithPropertyDecision(CardType propertyType, bool inverse)
    {
        bool isProperty = propertyType == CardType.Land || propertyType == CardType.Marketplace || propertyType == CardType.Church || propertyType == CardType.Cathedral;
        if (isProperty)
        {
            var hasMore = new AIDecision();
            hasMore.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
            if (inverse)
            {
                // With inverse set, Exactly 0 means the player must have no fief with this
                // property slotted, rather than at least one.
                hasMore.QuantityDecision = QuantityDecision.Exactly;
                hasMore.QuantityNumber = 0;
            }
            else
            {
                hasMore.QuantityDecision = QuantityDecision.WithAny;
            }
            
            hasMore.CardType = propertyType;
            return hasMore;
        }
        throw new Exception(propertyType + " is not a property, and so cannot check to see if a fief has one slotted.");
    }

    /// <summary>
    /// Needs at least one card of the given type in the current player's hand.
    /// </summary>
    private static AIDecision GetHasCardInHandDecision(CardType cardType)
    {
        var check = new AIDecision();
        check.QuantityDecision = QuantityDecision.WithAny;
        check.QuantifiableCategory = QuantifiableCategory.SpecificCardInHand;
        check.CardType = cardType;
        return check;
    }
    

    /// <summary>
    /// Returns the first unplaced spoil whose type is a fief anchor, or null if none exists. The
    /// main action's ordinary spoils are scanned first, then ransom spoils only if the main action
    /// is also an attack and nothing was found.
    /// </summary>
    private static ICard GetFiefAnchorFromSpoils()
    {
        var match = AIIntent.Match;
        ICard chosenFiefAnchor = null;
        // The as-cast yields null when the main action does not place spoils, and the foreach
        // below expects a non-null value.
        var pendingAction = match.CurrentTurn().MainAction as ISpoilsPlacementParentAction;
        // Iterate through all of the spoils to see if the AI player has a card to to place.
        foreach (var spoil in pendingAction.Spoils)
        {
            if (!pendingAction.PlacedSpoils.Contains(spoil))
            {
                var isFiefAnchor = spoil.Type.IsFiefAnchorCardType();
                if (isFiefAnchor)
                {
                    chosenFiefAnchor = spoil;
                    break;
                }
            }
        }
        var attackAction = match.CurrentTurn().MainAction as IAttackAction;
        if (chosenFiefAnchor == null && attackAction != null)
        {
            // Ransom spoils are checked only as a fallback, so an anchor among ordinary spoils
            // always takes precedence.
            foreach (var spoil in attackAction.RansomSpoils)
            {
                if (!attackAction.PlacedRansomSpoils.Contains(spoil))
                {
                    var isFiefAnchor = spoil.Type.IsFiefAnchorCardType();
                    if (isFiefAnchor)
                    {
                        chosenFiefAnchor = spoil;
                        break;
                    }
                }
            }
        }
        return chosenFiefAnchor;
    }

    /// <summary>
    /// Chooses a spoil and the fief to put it on by priority. First a Marketplace if the player
    /// owns none, placed on a fief with Land. Then a Land, placed next to an existing Marketplace
    /// or else on a fief with Land. Then a Cathedral, then the first spoil. Empty spoils leave
    /// cardToTake null, and no fiefs leave fiefToPlaceCardOn null.
    /// </summary>
    protected virtual void GetSpoilsTargets(List<ICard> availableSpoils, out ICard cardToTake, out IFief fiefToPlaceCardOn)
    {
        var match = AIIntent.Match;
        var currentPlayer = match.CurrentPlayer();
        
        cardToTake = null;
        fiefToPlaceCardOn = null;

        bool currentPlayerHasNoMarketplace = !currentPlayer.Fiefs.SelectMany(item => item.Properties).Any(item => item.Type == CardType.Marketplace);
        bool hasMarketplaceAvailable = availableSpoils.Any(item => item.Type == CardType.Marketplace);
        if (currentPlayerHasNoMarketplace && hasMarketplaceAvailable)
        {
            cardToTake = availableSpoils.FirstOrDefault(item => item.Type == CardType.Marketplace);
            fiefToPlaceCardOn = currentPlayer.Fiefs.FirstOrDefault(item => item.Properties.Any(property => property.Type == CardType.Land));
            if (fiefToPlaceCardOn == null)
            {
                // With no Land fief, the Marketplace falls back to the first fief in list order.
                fiefToPlaceCardOn = currentPlayer.Fiefs.FirstOrDefault();
            }
        }

        if (cardToTake == null)
        {
            // This guard only checks that some non-Marketplace spoil exists; if none of them is
            // Land, cardToTake stays null and the Cathedral step decides.
            var hasNonMarketplaceCard = availableSpoils.Any(item => item.Type != CardType.Marketplace);
            if (hasNonMarketplaceCard)
            {
                 cardToTake = availableSpoils.FirstOrDefault(item => item.Type == CardType.Land);
                 if (cardToTake != null)
                 {
                     // A Land is paired with a fief already holding a Marketplace first, then with
                     // one holding Land.
                     fiefToPlaceCardOn = currentPlayer.Fiefs.FirstOrDefault(item => item.Properties.Any(property => property.Type == CardType.Marketplace) == true);
                     if (fiefToPlaceCardOn == null)
                     {
                         fiefToPlaceCardOn = currentPlayer.Fiefs.FirstOrDefault(item => item.Properties.Any(property => property.Type == CardType.Land));
                     }
                 }
            }
        }

        if (cardToTake == null)
        {
            cardToTake = availableSpoils.FirstOrDefault(item => item.Type == CardType.Cathedral);
        }

        if (cardToTake == null)
        {
            cardToTake = availableSpoils.FirstOrDefault();
        }

        // Any path that picked a card but no fief, such as Cathedral or first-spoil, places it on
        // the first fief.
        if (fiefToPlaceCardOn == null)
        {
            fiefToPlaceCardOn = currentPlayer.Fiefs.FirstOrDefault();
        }
    }
    
    /// <summary>
    /// Picks, among candidate fiefs, the one with the most properties; no CardType is set, so
    /// properties of all types count.
    /// </summary>
    public virtual AIDecision GetAttackingFiefTargetDecision()
    {
        var moreOfOne = new AIDecision();
        moreOfOne.QuantityDecision = QuantityDecision.WithMost;
        moreOfOne.QuantifiableCategory = QuantifiableCategory.FiefWithProperty;
        return moreOfOne;
    }

    /// <summary>
    /// Returns the highest banner-card count among living players other than the current one, for
    /// example 5 from counts 2, 5 and 3. It returns 0 when there are no such players.
    /// </summary>
    private static int GetMostBannerCountByNonCurrentPlayer()
    {
        int mostBanners = 0;
        foreach (var player in AIIntent.Match.LivingPlayers)
        {
            if (player != AIIntent.Match.CurrentPlayer())
            {
                var bannerCount = player.BannersContainer.BannerCards.Count;
                mostBanners = Math.Max(bannerCount, mostBanners);
            }
        }
        return mostBanners;
    }
}
