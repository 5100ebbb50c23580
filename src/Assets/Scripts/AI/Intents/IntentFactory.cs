/*
 * AI decision helpers for the current player's turn: choosing the card to ante in a joust,
 * choosing the jousting card and where it comes from, ranking fief properties by how expendable
 * they are, picking lordless fiefs to slot lords into, and picking a hand card to tower. Most
 * methods read the current player through the shared static AIIntent.Match. GetJoustAnte calls
 * GetJoustTilterPair first, and that call can fall through to GetCardToTower. Ante choice and
 * intrigue confiscation both rely on the expendability order from
 * PrioritizedCardsToDestroyWithProperties, taking its first entry or its first N entries.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using System;
using System.Collections.Generic;

using Assets.Scripts.AI;
    public abstract partial class IntentFactory
    {


        /// <summary>
        /// Walks a fixed priority ladder and returns the first card that matches. The last
        /// fallback, Fiefs[0].Anchor, assumes the player owns at least one fief; with no fiefs, the
        /// indexer throws.
        /// </summary>
        public virtual ICard GetJoustAnte(bool forFreeSpoils = false)
        {
            var currentPlayer = AIIntent.Match.CurrentPlayer();
            // The tilter is resolved once up front because it is used twice: for the free-spoils
            // early return and again at the step that antes the tilter's own fief anchor.
            CardOriginPair joustTilterPair = GetJoustTilterPair(forFreeSpoils);
            // In free spoils, finding any tilter is enough to ante the first fief's anchor, and
            // the rest of the ladder is skipped.
            if (forFreeSpoils && joustTilterPair != null)
            {
                return currentPlayer.Fiefs[0].Anchor;
            }
            foreach (var fief in currentPlayer.Fiefs)
            {
                // Only a fief holding two or more marketplaces qualifies, so a lone marketplace is
                // not given up at this step.
                if (
                    fief.Properties.Count(x => x.Type.Equals(CardType.Marketplace)) > 1)
                {
                    return
                        fief.Properties.FirstOrDefault(x => x.Type.Equals(CardType.Marketplace));
                }
            }
            // If no fief had a surplus marketplace, any church owned across all fiefs comes next.
            var currentPlayerProperties =
                currentPlayer.Fiefs.SelectMany(x => x.Properties).ToList();
            if (currentPlayerProperties.Any(x => x.Type.Equals(CardType.Church)))
            {
                return
                    currentPlayerProperties.FirstOrDefault(x => x.Type.Equals(CardType.Church));
            }

            // Takes the fiefs tied for the fewest properties and pools their properties. For
            // example, fiefs with 3, 1 and 1 properties pool the two single cards, and the most
            // expendable card by the priority order is anted.
            List<IFief> populatedCardFiefs = currentPlayer.Fiefs.Where(x => x.Properties.Count > 0).ToList();
            if (populatedCardFiefs.Count > 0)
            {
                int minProperties =
                    populatedCardFiefs.Min(x => x.Properties.Count);

                var worstFiefProperties =
                    populatedCardFiefs.Where(x => x.Properties.Count == minProperties).SelectMany(y => y.Properties).ToList();

                var prioritizedProperties = PrioritizedCardsToDestroyWithProperties(worstFiefProperties);
                if (prioritizedProperties.Count > 0)
                {
                    return prioritizedProperties[0];
                }
            }

            // Anchors of lordless castle fiefs are offered before anchors of lordless land fiefs
            // in the next loop.
            foreach (var fief in currentPlayer.Fiefs)
            {
                if (fief.Lord == null && fief.Anchor.Type == CardType.Castle)
                {
                    return fief.Anchor;
                }
            }
            foreach (var fief in currentPlayer.Fiefs)
            {
                if (fief.Lord == null && fief.Anchor.Type == CardType.Land)
                {
                    return fief.Anchor;
                }
            }
            // Once lordless anchors are used up, the anchor of the fief the tilter is taken from
            // is offered; a hand origin fails the IFief check and is skipped.
            if (joustTilterPair != null && joustTilterPair.Card != null && joustTilterPair.Origin != null &&
                joustTilterPair.Origin.WrappedLocation is IFief)
            {
                return ((IFief)joustTilterPair.Origin.WrappedLocation).Anchor;
            }

            // Fiefs whose lord is not a Prince are considered next, castles before lands, so
            // prince-held fiefs are only anted by the final fallback.
            foreach (var fief in currentPlayer.Fiefs)
            {
                if (fief.Lord != null && !fief.Lord.Type.Equals(CardType.Prince) &&
                    fief.Anchor.Type == CardType.Castle)
                {
                    return fief.Anchor;
                }
            }
            foreach (var fief in currentPlayer.Fiefs)
            {
                if (fief.Lord != null && !fief.Lord.Type.Equals(CardType.Prince) &&
                    fief.Anchor.Type == CardType.Land)
                {
                    return fief.Anchor;
                }
            }
            return currentPlayer.Fiefs[0].Anchor;
        }

        /// <summary>
        /// Returns the card that will joust together with its origin (a fief or the hand), or null
        /// when nothing qualifies.
        /// </summary>
        public virtual CardOriginPair GetJoustTilterPair(bool forFreeSpoils = false)
        {
            var currentPlayer = AIIntent.Match.CurrentPlayer();
            var currentPlayerFiefs = currentPlayer.Fiefs;
            // For free spoils, the lord of the first fief that has one is used, otherwise the card
            // GetCardToTower would pick from hand.
            if (forFreeSpoils)
            {
                var joustedFief = currentPlayerFiefs.FirstOrDefault(fief => fief.Lord != null);
                if (joustedFief != null)
                {
                    return new CardOriginPair(joustedFief.Lord, new OrtusLocation(joustedFief));
                }
                var topStockCard = GetCardToTower(AIIntent.Match);

                return topStockCard != null ? new CardOriginPair(topStockCard, new OrtusLocation(GameLocation.Hand)) : null;
            }

            // Normal order: a fielded Champion, then a Champion in hand, then the first
            // prince-lorded fief, then a fielded Vassal.
            IFief championFief = WorstFiefWithLordTypeForPlayer(CardType.Champion, currentPlayer);
            if (championFief != null)
                return new CardOriginPair(championFief.Lord, new OrtusLocation(championFief));
            ICard champion = currentPlayer.Hand.FirstOrDefault(card => card.Type == CardType.Champion);
            if (champion != null)
            {
                return new CardOriginPair(champion, new OrtusLocation(GameLocation.Hand));
            }
            IFief slotPrinceFief =
                currentPlayer.Fiefs.FirstOrDefault(x => x.Lord != null && x.Lord.Type == CardType.Prince);
            if (slotPrinceFief != null)
            {
                return new CardOriginPair(slotPrinceFief.Lord, new OrtusLocation(slotPrinceFief));
            }
            IFief vassalFief = WorstFiefWithLordTypeForPlayer(CardType.Vassal, currentPlayer);
            if (vassalFief != null)
            {
                return new CardOriginPair(vassalFief.Lord, new OrtusLocation(vassalFief));
            }

            return null;
        }

        /// <summary>
        /// Returns the input cards reordered with the most expendable first; callers take the head.
        /// Lists of fewer than two cards are returned as the same instance. Each later pass adds
        /// only cards not yet present, so the result should be a permutation of the input.
        /// </summary>
        public static List<ICard> PrioritizedCardsToDestroyWithProperties(List<ICard> cardsToChooseFrom)
        {
            if (cardsToChooseFrom.Count < 2)
            {
                return cardsToChooseFrom;
            }
            List<ICard> resultCardList = new List<ICard>();
            IPlayer currentPlayer = AIIntent.Match.CurrentPlayer();
            List<ICard> marketPlaceCardsInFief =
                cardsToChooseFrom.Where(x => x.Type.Equals(CardType.Marketplace)).ToList();
            // Every marketplace after the first is expendable. With three marketplaces, the second
            // and third lead the list.
            if (marketPlaceCardsInFief.Count > 1)
            {
                resultCardList.AddRange(marketPlaceCardsInFief.Skip(1));
            }
            List<ICard> churchCardsInFief = cardsToChooseFrom.Where(x => x.Type.Equals(CardType.Church)).ToList();
            var cardsRemainingInDeck = currentPlayer.Deck.Cards.Count;
            // Churches are expendable while the deck holds at least LowDeckPanicCardCount cards,
            // or whenever the player owns a cathedral in any fief.
            if (cardsRemainingInDeck >= LowDeckPanicCardCount || currentPlayer.Fiefs.Any(x => x.Properties.Any(y => y.Type.Equals(CardType.Cathedral))))
            {
                resultCardList.AddRange(churchCardsInFief);
            }
            List<ICard> cathedralCardsInFief = cardsToChooseFrom.Where(x => x.Type.Equals(CardType.Cathedral)).ToList();
            // Cathedrals are expendable only when this deck is not low and no player's deck is at
            // or below the public low-deck notification number.
            if (cardsRemainingInDeck >= LowDeckPanicCardCount)
            {
                bool anyPlayerCloseToBeingOut = AIIntent.Match.Players.Any(x => x.Deck.Cards.Count <= ModelConstants.LOW_DECK_PUBLIC_NOTIFICATION_NUMBER);
                if (!anyPlayerCloseToBeingOut)
                {
                    resultCardList.AddRange(cathedralCardsInFief);
                }
            }
            //Don't use the markets to leverage card gains beyond your own hand size
            if (currentPlayer.Hand.Any(x => x.Type.Equals(CardType.Marketplace)))
            {
                // A marketplace in hand can replace one in the fief, so every fief marketplace
                // becomes expendable, including the one kept above.
                foreach (var marketPlace in marketPlaceCardsInFief)
                {
                    if (!resultCardList.Contains(marketPlace))
                    {
                        resultCardList.Add(marketPlace);
                    }
                }
            }
            List<ICard> landCardsInFief = cardsToChooseFrom.Where(x => x.Type.Equals(CardType.Land)).ToList();
            // The same reasoning applies to land: land in hand makes all land in the fief
            // expendable.
            if (currentPlayer.Hand.Any(x => x.Type.Equals(CardType.Land)))
            {
                resultCardList.AddRange(landCardsInFief);
            }
            //Since markets and land let you gain properties beyond our hand size, if we have more than 1, they aren't good to use.
            ICard notUsedMarketCard = marketPlaceCardsInFief.FirstOrDefault(x => !resultCardList.Contains(x));
            ICard notUsedLandCard = landCardsInFief.FirstOrDefault(x => !resultCardList.Contains(x));
            // If one marketplace and one land both remain unqueued, every other unqueued card is
            // placed ahead of them, so that pair is destroyed last.
            if (notUsedMarketCard != null && notUsedLandCard != null)
            {
                foreach (var otherCard in cardsToChooseFrom)
                {
                    if (!resultCardList.Contains(otherCard) && otherCard != notUsedMarketCard &&
                        otherCard != notUsedLandCard)
                    {
                        resultCardList.Add(otherCard);
                    }
                }
            }
            // Remaining marketplaces, then lands, then everything else in input order fill the
            // tail.
            foreach (var market in marketPlaceCardsInFief)
            {
                if (!resultCardList.Contains(market))
                {
                    resultCardList.Add(market);
                }
            }
            foreach (var land in landCardsInFief)
            {
                if (!resultCardList.Contains(land))
                {
                    resultCardList.Add(land);
                }
            }
            foreach (var otherCard in cardsToChooseFrom)
            {
                if (!resultCardList.Contains(otherCard))
                {
                    resultCardList.Add(otherCard);
                }
            }
            // Count check guarding that the passes above produced exactly one entry per input
            // card.
            if (resultCardList.Count != cardsToChooseFrom.Count)
            {
                throw new Exception("did some bad logic figuring out what cards from fief to choose");
            }
            return resultCardList;
        }

        /// <summary>
        /// Reads the current turn's main action as a politics action whose target is a fief, and
        /// returns up to PlaceableLimit of its properties. Take returns fewer when the fief holds
        /// fewer cards.
        /// </summary>
        private static List<ICard> GetStolenIntrigueFiefCards(bool chooseCardsRandomly = false)
        {
            IPoliticsAction intrigueAction = AIIntent.Match.CurrentTurn().MainAction as IPoliticsAction;
            IFief intrigueFief = (IFief)intrigueAction.PoliticsTarget;
            int cardsToConfiscate = intrigueAction.PlaceableLimit;
            List<ICard> fiefCards = PrioritizedCardsToDestroyWithProperties(intrigueFief.Properties.ToList());
            // When random choice is requested, the prioritized order is shuffled before the cut,
            // so the pick no longer follows priority.
            if (chooseCardsRandomly)
            {
                fiefCards.Shuffle();
            }
            return fiefCards.Take(cardsToConfiscate).ToList();
        }

        /// <summary>
        /// Among lordless fiefs tied for the most properties, a Palace anchor is preferred,
        /// otherwise the first tied fief. Max throws if the player has no lordless fief.
        /// </summary>
        protected virtual IFief GetSlotPrinceTargetFief()
        {
            IMatch match = AIIntent.Match;
            IPlayer player = match.CurrentPlayer();
            IEnumerable<IFief> noLordFiefs = player.Fiefs.Where(item => item.Lord == null);
            int maxProperties = noLordFiefs.Max(item => item.Properties.Count);
            noLordFiefs = noLordFiefs.Where(item => item.Properties.Count == maxProperties);
            IFief palaceFief = noLordFiefs.FirstOrDefault(item => item.Anchor.Type == CardType.Palace);
            if (palaceFief != null)
            {
                return palaceFief;
            }
            return noLordFiefs.FirstOrDefault();
        }


        /// <summary>
        /// Mirror of the prince choice: lordless fiefs tied for the fewest properties, preferring a
        /// Castle anchor. Min throws when no lordless fief exists.
        /// </summary>
        protected virtual IFief GetSlotNonPrinceTargetFief()
        {
            IMatch match = AIIntent.Match;
            IPlayer player = match.CurrentPlayer();
            IEnumerable<IFief> noLordFiefs = player.Fiefs.Where(item => item.Lord == null);
            int minProperties = noLordFiefs.Min(item => item.Properties.Count);
            noLordFiefs = noLordFiefs.Where(item => item.Properties.Count == minProperties);
            IFief castleFief = noLordFiefs.FirstOrDefault(item => item.Anchor.Type == CardType.Castle);
            if (castleFief != null)
            {
                return castleFief;
            }
            return noLordFiefs.FirstOrDefault();
        }

        /// <summary>
        /// Narrows the hand through lazily chained filters and returns the first card left, or
        /// null. A single Counter is kept back. A lone Prince is kept when the deck holds no Prince
        /// and no fief has a Prince lord. A last Banner is kept. Non-lord cards are then preferred
        /// whenever any remain.
        /// </summary>
        protected virtual ICard GetCardToTower(IMatch match, List<CardType> cardTypesNotToTower = null)
        {
            IPlayer player = match.CurrentPlayer();
            IEnumerable<ICard> hand = player.Hand;
            if (cardTypesNotToTower != null)
            {
                foreach (CardType type in cardTypesNotToTower)
                {
                    hand = hand.Where(item => item.Type != type);
                }
            }
            if (hand.Count(item => item.Type == CardType.Counter) == 1)
            {
                hand = hand.Where(item => item.Type != CardType.Counter);
            }
            if (hand.Count(item => item.Type == CardType.Prince) == 1)
            {
                bool hasAccessToMorePrinces = player.Deck.Cards.Any(item => item.Type == CardType.Prince);
                if (!hasAccessToMorePrinces)
                {
                    bool noPrincesOwnedLeft = !player.Fiefs.Any(item => item.Lord != null && item.Lord.Type == CardType.Prince);
                    if (noPrincesOwnedLeft)
                    {
                        hand = hand.Where(item => item.Type != CardType.Prince);
                    }
                }
            }
            if (GetIfHasOneAndLastBannerInHand(player))
            {
                hand = hand.Where(item => item.Type != CardType.Banner);
            }
            if (hand.Any(item => !item.Type.IsLordCardType()))
            {
                hand = hand.Where(item => !item.Type.IsLordCardType());
            }
            return hand.FirstOrDefault();
        }

        /// <summary>
        /// True only with exactly one Banner in hand and none left in the deck.
        /// </summary>
        protected static bool GetIfHasOneAndLastBannerInHand(IPlayer player)
        {
            return player.Hand.Count(item => item.Type == CardType.Banner) == 1 &&
                !player.Deck.Cards.Any(item => item.Type == CardType.Banner);
        }

    }
