namespace Assets.Scripts.AI
{
    using CymeMex.Models.v1;
    using System;
    using System.Collections.Generic;
    using CymeMex.Utilities.Shared;

    /// <summary>
    /// Provides extension methods for extracting target objects from an AI intent, such as fiefs, players, or army
    /// leaders, based on specified intent and decision criteria.
    /// </summary>
    /// <remarks>These extension methods are designed for use with AI intent and decision models to filter and
    /// select relevant targets for further processing. All methods operate on objects implementing the required interfaces
    /// and return target objects according to the provided comparison or filter functions. If no matching target is found,
    /// methods such as GetTargetFief or GetTargetArmyLeader return null. These methods are intended for use in scenarios
    /// where dynamic selection of game entities is required, such as AI decision-making in strategy games.</remarks>
    public static class AIIntentTargetExtensions
    {
        /// <summary>
        /// Returns the first fief that matches the intent's targeting criteria, optionally filtered by opponent and custom requirements.
        /// </summary>
        /// <remarks>If no fief matches the specified criteria, the method returns null.</remarks>
        /// <param name="intent">The AI intent containing targeting decisions used to select a fief.</param>
        /// <param name="opponentPlayer">An optional player representing the opponent whose fiefs should be considered. If null, all eligible fiefs are
        /// considered.</param>
        /// <param name="customComparator">An optional comparison function used to determine priority among multiple candidate fiefs. If null, the first
        /// matching fief is returned.</param>
        /// <param name="customFiefReq">An optional predicate to filter candidate fiefs based on custom requirements. Only fiefs satisfying this
        /// predicate are considered.</param>
        /// <returns>The first matching fief based on the specified filters and comparator, or null if no fief matches the
        /// criteria.</returns>
        public static IFief GetTargetFief(this AIIntent intent, IPlayer opponentPlayer = null, Comparison<IFief> customComparator = null, Func<IFief, bool> customFiefReq = null)
        {
            // A single opponent is wrapped in a one-item list so the shared filter can use it;
            // null is passed on unchanged so the filter falls back to every living opponent.
            List<IPlayer> targetPlayers = opponentPlayer != null ? new List<IPlayer> { opponentPlayer } : null;
            // Filtering and sorting happen inside this call, so the element taken below is the
            // best candidate only when a comparator was given; otherwise it is whichever fief
            // survived the decisions first.
            var filteredFiefs = intent.GetAllFilteredFiefs(targetPlayers, customComparator, customFiefReq);
            // An empty result is turned into null instead of an index error, so callers must check
            // for null before using the fief.
            if (filteredFiefs.Count == 0)
            {
                return null;
            }

            var targetFief = filteredFiefs[0];
            return targetFief;
        }

        /// <summary>
        /// Retrieves all fiefs owned by the specified players, filtered according to the intent's decisions and any
        /// additional custom criteria.
        /// </summary>
        /// <remarks>The resulting list reflects the combined criteria of the intent, any specified players,  and
        /// additional filters. If the intent's target is the current player, only fiefs owned by that player are 
        /// considered; otherwise, fiefs from the specified players (or all living opponents) are included.  The
        /// method does not guarantee a specific order unless a custom comparator is provided.</remarks>
        /// <param name="intent">The AI intent containing decisions that determine which fiefs are targeted.</param>
        /// <param name="playersToFocusOn">An optional list of players whose fiefs should be considered. If null, all living players except the current player
        /// are targeted.</param>
        /// <param name="customComparator">An optional comparison function used to sort the resulting fiefs. If null, no sorting is applied.</param>
        /// <param name="customFiefReq">An optional predicate to filter fiefs based on additional criteria. Only fiefs that satisfy this predicate are
        /// included in the result.</param>
        /// <returns>A list of fiefs that match the specified intent, players, and filters. The list will be empty if no fiefs
        /// meet the criteria.</returns>
        public static List<IFief> GetAllFilteredFiefs(this AIIntent intent, List<IPlayer> playersToFocusOn = null, Comparison<IFief> customComparator = null, Func<IFief, bool> customFiefReq = null)
        {
            // The match is read from the static AIIntent.Match, not passed in, so this only works
            // while that static is set to the match being played.
            var match = AIIntent.Match;
            var currentPlayer = match.CurrentPlayer();
            var fiefs = new List<IFief>();
            // Targeting the current player ignores playersToFocusOn entirely and uses
            // CurrentPlayerTargetDecisions; the opponent branch uses OpponentTargetFiefDecisions
            // instead.
            if (intent.IntentTarget == PlayerGroup.CurrentPlayer)
            {
                fiefs.AddRange(currentPlayer.Fiefs);
                fiefs.FilterByDecisions(intent.CurrentPlayerTargetDecisions);
            }
            else
            {
                // A caller-supplied list is used as given and is not checked against living
                // players or the current player, so it can include the current player's own fiefs.
                var opponentPlayers = playersToFocusOn ?? match.LivingPlayers
                    .Except(currentPlayer)
                    .ToList();

                foreach (var opponentPlayer in opponentPlayers)
                {
                    // Null entries are skipped so that a list built from a null opponent does not
                    // throw here.
                    if (opponentPlayer != null)
                    {
                        fiefs.AddRange(opponentPlayer.Fiefs);
                    }
                }

                // Decisions run after all opponents' fiefs are pooled, so WithMost and WithFewest
                // pick across every opponent together, not per player.
                fiefs.FilterByDecisions(intent.OpponentTargetFiefDecisions);
            }

            if (customFiefReq != null)
            {
                // The count check only skips work; RemoveAll on an empty list would leave it empty
                // anyway.
                if (fiefs.Count > 0)
                {
                    // The custom predicate runs after the decision filters, so it can only narrow
                    // what the decisions kept, never bring a fief back.
                    fiefs.RemoveAll(fief => !customFiefReq(fief));
                }
            }

            if (customComparator != null)
            {
                // Sorting is skipped for zero or one items because there is nothing to order;
                // List.Sort is not stable, so equal fiefs may come back in any order.
                if (fiefs.Count > 1)
                {
                    fiefs.Sort(customComparator);
                }
            }

            return fiefs;
        }

        /// <summary>
        /// Selects the first matching fief and its corresponding player from the specified collections.
        /// </summary>
        /// <remarks>If no matching pair is found, both TargetPlayer and TargetFief properties on intent
        /// will be set to null.</remarks>
        /// <param name="intent">The AI intent whose target fief and player will be updated based on the provided collections.</param>
        /// <param name="targetFiefs">The list of fiefs to search for the target fief. Each fief is checked for membership in the players' fiefs.</param>
        /// <param name="targetPlayers">The list of players to search within. Each player's fiefs are checked for a match with the target fiefs.</param>
        public static void GetAndSetTargetPlayerAndFief(this AIIntent intent, List<IFief> targetFiefs, List<IPlayer> targetPlayers)
        {
            IPlayer targetPlayer = null;
            IFief targetFief = null;
            var found = false;
            // Fief order wins over player order: the first fief in targetFiefs owned by any listed
            // player is chosen, even if a later fief belongs to an earlier player.
            foreach (var fief in targetFiefs)
            {
                foreach (var player in targetPlayers)
                {
                    // Ownership is tested with Contains, so the match depends on how the fief type
                    // defines equality.
                    if (player.Fiefs.Contains(fief))
                    {
                        targetFief = fief;
                        targetPlayer = player;
                        found = true;
                        break;
                    }
                }

                // The inner break only leaves the player loop; this flag stops the fief loop as
                // well so the first match is kept.
                if (found)
                {
                    break;
                }
            }

            // Both targets are always overwritten, so when nothing matches any earlier TargetFief
            // and TargetPlayer are cleared to null.
            intent.TargetFief = targetFief;
            intent.TargetPlayer = targetPlayer;
        }

        /// <summary>
        /// Returns a list of army leaders that match the specified intent and optional filter criteria.
        /// </summary>
        /// <remarks>The returned list reflects the decisions specified by the intent and any provided filter
        /// criteria. If the intent's target is the current player, only army leaders of the current player are considered. Custom
        /// filters and comparators are applied after the intent-based filtering.</remarks>
        /// <param name="intent">The AI intent containing decisions and targeting criteria used to filter army leaders.</param>
        /// <param name="playersToFocusOn">An optional list of players whose army leaders should be considered for filtering. If null, all living players
        /// except the current player are considered.</param>
        /// <param name="customComparator">An optional comparison function used to sort the resulting army leaders. If null, no sorting is applied.</param>
        /// <param name="customFiefReq">An optional predicate to filter army leaders based on a custom condition. If null, no additional filtering is
        /// applied.</param>
        /// <returns>A list of army leaders that satisfy the specified intent and filter criteria. The list will be empty if no
        /// army leaders match the conditions.</returns>
        public static List<IArmyLeader> GetAllFilteredArmyLeaders(this AIIntent intent, List<IPlayer> playersToFocusOn = null, Comparison<IArmyLeader> customComparator = null, Func<IArmyLeader, bool> customFiefReq = null)
        {
            var match = AIIntent.Match;
            var currentPlayer = match.CurrentPlayer();
            var armyLeaders = new List<IArmyLeader>();
            // Targeting the current player ignores playersToFocusOn and uses
            // CurrentPlayerTargetDecisions; opponents use OpponentTargetLeaderDecisions.
            if (intent.IntentTarget == PlayerGroup.CurrentPlayer)
            {
                armyLeaders.AddRange(currentPlayer.ArmyLeaders);
                armyLeaders.FilterByDecisions(intent.CurrentPlayerTargetDecisions);
            }
            else
            {
                var opponentPlayers = playersToFocusOn ?? match.LivingPlayers
                    .Except(currentPlayer)
                    .ToList();

                foreach (var opponentPlayer in opponentPlayers)
                {
                    if (opponentPlayer != null)
                    {
                        armyLeaders.AddRange(opponentPlayer.ArmyLeaders);
                    }
                }

                // The leader filter throws for any QuantityDecision other than WithMost, Exactly
                // and WithAny, so an opponent decision list with another kind stops this call.
                armyLeaders.FilterByDecisions(intent.OpponentTargetLeaderDecisions);
            }

            if (customFiefReq != null)
            {
                if (armyLeaders.Count > 0)
                {
                    // The predicate is applied to leaders even though the parameter is named for
                    // fiefs, and only after the decision filters.
                    armyLeaders.RemoveAll(armyLeader => !customFiefReq(armyLeader));
                }
            }

            if (customComparator != null)
            {
                if (armyLeaders.Count > 1)
                {
                    // List.Sort is not stable, so leaders that compare equal may swap places.
                    armyLeaders.Sort(customComparator);
                }
            }

            return armyLeaders;
        }

        /// <summary>
        /// Selects the first player-army leader pair that match the specified sets.
        /// </summary>
        /// <remarks>The method searches for the first player-leader pair where the player owns a leader
        /// from the specified army leaders collection. If no such pair exists, both the target leader and player will
        /// be set to null.</remarks>
        /// <param name="intent">The AI intent whose target army leader and player properties will be updated based on the search results.</param>
        /// <param name="targetArmyLeaders">A list of army leaders to consider for targeting. Only leaders present in this collection are eligible to be
        /// selected.</param>
        /// <param name="targetPlayers">A list of players to search within. Each player's army leaders are checked against the target leaders
        /// collection.</param>
        public static void GetAndSetTargetPlayerAndArmyLeader(this AIIntent intent, List<IArmyLeader> targetArmyLeaders, List<IPlayer> targetPlayers)
        {
            IPlayer targetPlayer = null;
            IArmyLeader targetArmyLeader = null;
            var found = false;
            // Leader order wins over player order: the first leader in targetArmyLeaders owned by
            // any listed player is chosen.
            foreach (var targetArmyLeaderItem in targetArmyLeaders)
            {
                foreach (var player in targetPlayers)
                {
                    if (player.ArmyLeaders.Contains(targetArmyLeaderItem))
                    {
                        targetArmyLeader = targetArmyLeaderItem;
                        targetPlayer = player;
                        found = true;
                        break;
                    }
                }

                // The flag carries the inner break out to the leader loop so the first match is
                // kept.
                if (found)
                {
                    break;
                }
            }

            // Both fields are always written, so a search with no match clears any earlier
            // TargetArmyLeader and TargetPlayer to null.
            intent.TargetArmyLeader = targetArmyLeader;
            intent.TargetPlayer = targetPlayer;
        }

        /// <summary>
        /// Gets army leaders associated with the specified match and opponent based on the intent's targeting criteria.
        /// </summary>
        /// <param name="intent">The AI intent that determines whether to target the current player or the opponent.</param>
        /// <param name="match">The match in which the current player and opponent's forces are evaluated.</param>
        /// <param name="opponentPlayer">The player representing the opponent when targeting the opponent's forces.</param>
        /// <returns>An army leader matching the specified intent and filters for the current player or opponent, or null if no army leader is available.</returns>
        public static IArmyLeader GetTargetArmyLeader(this AIIntent intent, IMatch match, IPlayer opponentPlayer)
        {
            // Unlike the list version, this takes the match as a parameter instead of reading the
            // static AIIntent.Match.
            var currentPlayer = match.CurrentPlayer();
            var armyLeaders = new List<IArmyLeader>();
            if (intent.IntentTarget == PlayerGroup.CurrentPlayer)
            {
                armyLeaders.AddRange(currentPlayer.ArmyLeaders);
                armyLeaders.FilterByDecisions(intent.CurrentPlayerTargetDecisions);
            }
            else
            {
                // opponentPlayer is dereferenced without a check, so it must not be null when the
                // intent targets opponents.
                armyLeaders.AddRange(opponentPlayer.ArmyLeaders);
                armyLeaders.FilterByDecisions(intent.OpponentTargetLeaderDecisions);
            }

            // An empty result returns null; with several matches the first surviving leader in the
            // player's own order is taken, as no sorting is done.
            if (armyLeaders.Count == 0)
            {
                return null;
            }

            var targetArmyLeader = armyLeaders[0];
            return targetArmyLeader;
        }

        /// <summary>
        /// Filters a collection of fiefs according to a series of decision criteria, modifying the collection in place.
        /// </summary>
        /// <remarks>The filtering is applied sequentially for each decision in the list, and the
        /// collection is updated after each step. Decisions whose QuantityDecision is not supported for fiefs are
        /// ignored.</remarks>
        /// <param name="fiefs">The list of fiefs to be filtered. This collection is modified in place to reflect the applied decisions.</param>
        /// <param name="decisions">A list of decision criteria used to filter the fiefs. Each decision must specify a valid
        /// QuantityDecision.</param>
        public static void FilterByDecisions(this List<IFief> fiefs, List<AIDecision> decisions)
        {
            // Each decision narrows the result of the one before, so the order of decisions
            // changes the outcome: WithMost then Exactly can leave nothing where Exactly then
            // WithMost would not.
            foreach (var decision in decisions)
            {
                // Kinds without a case here, such as Random or None, are silently ignored for
                // fiefs rather than throwing as the leader filter does.
                switch (decision.QuantityDecision)
                {
                    case QuantityDecision.WithAny:
                        fiefs.FilterByWithAny(decision);
                        break;
                    case QuantityDecision.WithMost:
                        fiefs.FilterByWithMost(decision);
                        break;
                    case QuantityDecision.WithFewest:
                        fiefs.FilterByWithFewest(decision);
                        break;
                    case QuantityDecision.Exactly:
                        fiefs.FilterByWithExactly(decision);
                        break;
                    case QuantityDecision.MoreThan:
                        fiefs.FilterByWithMoreThan(decision);
                        break;
                }
            }
        }

        /// <summary>
        /// Filters a collection of army leaders according to a series of decision criteria, modifying the collection in
        /// place.
        /// </summary>
        /// <remarks>The filtering is applied sequentially for each decision in the list. Only decisions
        /// with supported QuantityDecision values are processed; unsupported values cause an exception to be
        /// thrown.</remarks>
        /// <param name="leaders">The list of army leaders to be filtered. This collection is updated to reflect the applied decisions.</param>
        /// <param name="decisions">A list of decision criteria used to filter the army leaders. Each decision must specify a valid
        /// QuantityDecision.</param>
        private static void FilterByDecisions(this List<IArmyLeader> leaders, List<AIDecision> decisions)
        {
            // Decisions are applied in order on the shrinking list, as with fiefs.
            foreach (var decision in decisions)
            {
                switch (decision.QuantityDecision)
                {
                    case QuantityDecision.WithMost:
                        leaders.FilterByWithMost(decision);
                        break;
                    case QuantityDecision.Exactly:
                        leaders.FilterByWithExactly(decision);
                        break;
                    case QuantityDecision.WithAny:
                        leaders.FilterByWithAny(decision);
                        break;
                    // These kinds are listed only to show they fall through to the throw; any
                    // decision of these kinds aborts the whole filter.
                    case QuantityDecision.None:
                    case QuantityDecision.Random:
                    case QuantityDecision.WithFewest:
                    case QuantityDecision.LessThanCurrentPlayer:
                    case QuantityDecision.LessThanVikings:
                    case QuantityDecision.MoreThanCurrentPlayer:
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Filters a list of players based on a series of decision criteria.
        /// </summary>
        /// <remarks>Only players that satisfy all specified decisions are retained in the list after
        /// filtering. The filtering is applied sequentially for each decision in the list, and the operation modifies
        /// the input list in place.</remarks>
        /// <param name="allPlayers">The list of players to filter. The collection will be modified to contain only players that match the
        /// given decisions.</param>
        /// <param name="currentPlayer">The player used as a reference for certain decision criteria, such as comparing counts or selecting the
        /// current player.</param>
        /// <param name="decisions">A list of AIDecision objects that define the filtering criteria to apply to the player list. The order of
        /// decisions determines the order in which filters are applied.</param>
        public static void FilterByDecisions(this List<IPlayer> allPlayers, IPlayer currentPlayer, List<AIDecision> decisions)
        {
            // Decisions apply one after another on the same list, so each works only on the
            // players earlier decisions kept.
            foreach (var decision in decisions)
            {
                switch (decision.QuantityDecision)
                {
                    case QuantityDecision.LessThanCurrentPlayer:
                        // The current player's count is the bar; a player is kept only if strictly
                        // below it, so ties are removed.
                        var playerFulfillmentCount = currentPlayer.GetFulfillmentCount(decision);
                        // Walking backwards lets RemoveAt drop items without skipping the element
                        // that slides into the freed index.
                        for (var i = allPlayers.Count - 1; i > -1; i--)
                        {
                            var fulfillmentCount = allPlayers[i].GetFulfillmentCount(decision);
                            if (fulfillmentCount >= playerFulfillmentCount)
                            {
                                allPlayers.RemoveAt(i);
                            }
                        }
                        break;
                    case QuantityDecision.LessThanVikings:
                        // The count is taken from the Vikings player of the static match, so that
                        // player must exist whenever this decision is used.
                        var vikingsFulfillmentCount = AIIntent.Match.VikingsPlayer.GetFulfillmentCount(decision);
                        for (var i = allPlayers.Count - 1; i > -1; i--)
                        {
                            var fulfillmentCount = allPlayers[i].GetFulfillmentCount(decision);
                            if (fulfillmentCount >= vikingsFulfillmentCount)
                            {
                                allPlayers.RemoveAt(i);
                            }
                        }
                        break;
                    case QuantityDecision.MoreThanCurrentPlayer:
                        // Strictly greater is required: a player equal to the current player, for
                        // example 3 against 3, is removed.
                        var cpFulfillmentCount = currentPlayer.GetFulfillmentCount(decision);
                        for (var i = allPlayers.Count - 1; i > -1; i--)
                        {
                            var fulfillmentCount = allPlayers[i].GetFulfillmentCount(decision);
                            if (fulfillmentCount <= cpFulfillmentCount)
                            {
                                allPlayers.RemoveAt(i);
                            }
                        }
                        break;
                    case QuantityDecision.None:
                        for (var i = allPlayers.Count - 1; i > -1; i--)
                        {
                            var fulfillmentCount = allPlayers[i].GetFulfillmentCount(decision);
                            // None keeps only players whose count is exactly zero.
                            if (fulfillmentCount != 0)
                            {
                                allPlayers.RemoveAt(i);
                            }
                        }
                        break;
                    case QuantityDecision.WithAny:
                        for (var i = allPlayers.Count - 1; i > -1; i--)
                        {
                            var fulfillmentCount = allPlayers[i].GetFulfillmentCount(decision);
                            // WithAny is the reverse of None: players with a count of zero are
                            // dropped.
                            if (fulfillmentCount == 0)
                            {
                                allPlayers.RemoveAt(i);
                            }
                        }
                        break;
                    case QuantityDecision.WithFewest:
                        allPlayers.FilterByWithFewest(decision);
                        break;
                    case QuantityDecision.WithMost:
                        allPlayers.FilterByWithMost(decision);
                        break;
                    case QuantityDecision.Random:
                        // The empty check matters because a random pick from an empty list has
                        // nothing to return; with players, the list is reduced to exactly one.
                        if (allPlayers.Count > 0)
                        {
                            var randomPlayer = allPlayers.GetRandom();
                            allPlayers.Clear();
                            allPlayers.Add(randomPlayer);
                        }
                        break;
                    case QuantityDecision.MoreThan:
                        allPlayers.FilterByWithMoreThan(decision);
                        break;
                    // Exactly and any other unlisted kind throw here, so player decision lists may
                    // not use them.
                    default:
                        throw new NotImplementedException($"Not implemented: {decision.QuantityDecision}");
                }
            }
        }

        /// <summary>
        /// Filters the list of players to include only those with the highest fulfillment count for the specified
        /// decision.
        /// </summary>
        /// <remarks>The method updates the input list in place, retaining only players whose fulfillment
        /// count matches the highest value found. If no players match, the list will be cleared.</remarks>
        /// <param name="allPlayers">The list of players to filter. This list is modified in place to contain only the players with the highest
        /// fulfillment count.</param>
        /// <param name="decision">The decision used to evaluate each player's fulfillment count. Only players with the maximum count for this
        /// decision are retained.</param>
        private static void FilterByWithMost(this List<IPlayer> allPlayers, AIDecision decision)
        {
            var newPlayers = new List<IPlayer>();
            // Starting at zero means a list where every count is zero keeps all players, while
            // negative counts never match; e.g. counts 2, 5, 5 keep the two players with 5.
            var mostFulfillmentCount = 0;
            foreach (var player in allPlayers)
            {
                var fulfillmentCount = player.GetFulfillmentCount(decision);
                // A new maximum clears the players collected so far, and the check below then adds
                // the current player as the first of the new tie.
                if (fulfillmentCount > mostFulfillmentCount)
                {
                    mostFulfillmentCount = fulfillmentCount;
                    newPlayers.Clear();
                }

                if (fulfillmentCount == mostFulfillmentCount)
                {
                    newPlayers.Add(player);
                }
            }

            // The filtered players are copied back into the caller's list so the change is seen
            // through the same reference.
            allPlayers.Clear();
            allPlayers.AddRange(newPlayers);
        }

        /// <summary>
        /// Filters the list of players to include only those with the fewest fulfillment count for the specified
        /// decision.
        /// </summary>
        /// <remarks>The method retains all players that share the minimum fulfillment count as determined
        /// by the provided decision. The original list is updated in place. If multiple players have the same minimum
        /// count, all are included in the resulting list.</remarks>
        /// <param name="allPlayers">The list of players to filter. The collection is updated in place to contain only the players with the lowest
        /// fulfillment count.</param>
        /// <param name="decision">The decision to evaluate for each player when determining the fewest fulfillment count.</param>
        private static void FilterByWithFewest(this List<IPlayer> allPlayers, AIDecision decision)
        {
            var newPlayers = new List<IPlayer>();
            // Starting at int.MaxValue means the first player always sets the minimum; e.g. counts
            // 4, 1, 1 keep both players with 1.
            var fewestFulfillmentCount = int.MaxValue;
            foreach (var player in allPlayers)
            {
                var fulfillmentCount = player.GetFulfillmentCount(decision);
                // A new minimum clears earlier players; the equality check below then adds the
                // current player, and any later ties join it.
                if (fulfillmentCount < fewestFulfillmentCount)
                {
                    fewestFulfillmentCount = fulfillmentCount;
                    newPlayers.Clear();
                }

                if (fulfillmentCount == fewestFulfillmentCount)
                {
                    newPlayers.Add(player);
                }
            }

            allPlayers.Clear();
            allPlayers.AddRange(newPlayers);
        }

        /// <summary>
        /// Filters the given collection of players to include only those who have a fulfillment count greater than the
        /// specified threshold defined by the decision.
        /// </summary>
        /// <remarks>The method modifies the original collection in place, retaining only players that
        /// meet the criteria. If no players match, the collection will be cleared.</remarks>
        /// <param name="allPlayers">The collection of players to filter. The list is updated in place to contain only the players that satisfy the
        /// specified decision criteria.</param>
        /// <param name="decision">The decision object containing the criteria used to determine which players remain in the filtered list.
        /// Must include a valid fulfillment count threshold.</param>
        private static void FilterByWithMoreThan(this List<IPlayer> allPlayers, AIDecision decision)
        {
            var newPlayers = new List<IPlayer>();
            // The threshold is strict: with QuantityNumber 2, a count of 2 is dropped and 3 is
            // kept.
            var targetFulfillmentCount = decision.QuantityNumber;
            foreach (var player in allPlayers)
            {
                var fulfillmentCount = player.GetFulfillmentCount(decision);
                if (fulfillmentCount > targetFulfillmentCount)
                {
                    newPlayers.Add(player);
                }
            }

            allPlayers.Clear();
            allPlayers.AddRange(newPlayers);
        }

        /// <summary>
        /// Filters a collection of fiefs to include only those that satisfy the specified decision criteria.
        /// </summary>
        /// <remarks>If the decision is marked as a negation (IsNot is true), fiefs that do not match
        /// the criteria are retained; otherwise, fiefs that match the criteria are retained. The original list is
        /// modified in place and no new list is returned.</remarks>
        /// <param name="allFiefs">The list of fiefs to be filtered. The collection is updated to contain only the fiefs that match the
        /// decision criteria.</param>
        /// <param name="decision">The decision used to evaluate whether each fief should be included in the filtered result.</param>
        private static void FilterByWithAny(this List<IFief> allFiefs, AIDecision decision)
        {
            for (var i = allFiefs.Count - 1; i > -1; i--)
            {
                var fulfillmentCount = allFiefs[i].GetFulfillmentCount(decision);
                // With IsNot false, fiefs with no fulfilment are removed; with IsNot true, fiefs
                // with any fulfilment are removed, so exactly one of the two groups survives.
                if (fulfillmentCount == 0 && !decision.IsNot)
                {
                    allFiefs.RemoveAt(i);
                }
                else if (fulfillmentCount > 0 && decision.IsNot)
                {
                    allFiefs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Filters the specified list of fiefs to include only those with the highest fulfillment count as determined
        /// by the given decision.
        /// </summary>
        /// <remarks>If multiple fiefs share the highest fulfillment count, all such fiefs are retained in
        /// the filtered list. If the input list is empty or no fiefs have a non-negative fulfillment count, the
        /// resulting list will be empty.</remarks>
        /// <param name="allFiefs">The list of fiefs to be filtered. The list is updated in place to contain only those with the maximum
        /// fulfillment count.</param>
        /// <param name="decision">The decision used to calculate the fulfillment count of each fief. Only fiefs with the highest count as
        /// determined by this decision are retained.</param>
        private static void FilterByWithMost(this List<IFief> allFiefs, AIDecision decision)
        {
            var newFiefs = new List<IFief>();
            // Starting at zero means all-zero counts keep every fief and a negative count is never
            // kept.
            var mostFulfillmentCount = 0;
            foreach (var fief in allFiefs)
            {
                var fulfillmentCount = fief.GetFulfillmentCount(decision);
                // A larger count clears the collected fiefs and the equality check below then adds
                // this one, so ties at the top are all kept.
                if (fulfillmentCount > mostFulfillmentCount)
                {
                    mostFulfillmentCount = fulfillmentCount;
                    newFiefs.Clear();
                }

                if (fulfillmentCount == mostFulfillmentCount)
                {
                    newFiefs.Add(fief);
                }
            }

            // Results are copied back into the same list so the caller sees the filtered fiefs.
            allFiefs.Clear();
            allFiefs.AddRange(newFiefs);
        }

        /// <summary>
        /// Filters the specified list of army leaders to include only those with the highest fulfillment count
        /// according to the given decision criteria.
        /// </summary>
        /// <remarks>The method modifies the original list in place, retaining only those leaders with the
        /// highest fulfillment count as determined by the provided decision. If multiple leaders share the highest
        /// count, all such leaders are retained.</remarks>
        /// <param name="allLeaders">The list of army leaders to be filtered. The list will be updated to contain only those leaders with the
        /// maximum fulfillment count.</param>
        /// <param name="decision">The decision used to calculate the fulfillment count for each leader. Only leaders with the highest count as
        /// determined by this decision will remain in the list.</param>
        private static void FilterByWithMost(this List<IArmyLeader> allLeaders, AIDecision decision)
        {
            var newLeaders = new List<IArmyLeader>();
            // Starting at zero, leaders whose counts are all zero are all kept; e.g. counts 0, 3,
            // 1 keep only the leader with 3.
            var mostFulfillmentCount = 0;
            foreach (var leader in allLeaders)
            {
                var fulfillmentCount = leader.GetFulfillmentCount(decision);
                if (fulfillmentCount > mostFulfillmentCount)
                {
                    mostFulfillmentCount = fulfillmentCount;
                    newLeaders.Clear();
                }

                if (fulfillmentCount == mostFulfillmentCount)
                {
                    newLeaders.Add(leader);
                }
            }

            allLeaders.Clear();
            allLeaders.AddRange(newLeaders);
        }

        /// <summary>
        /// Filters the specified list of army leaders based on the presence or absence of a given decision in their
        /// fulfillment.
        /// </summary>
        /// <remarks>Leaders are kept if they have at least one fulfillment for the decision when IsNot is
        /// false, or if they have zero fulfillments when IsNot is true. The operation modifies the input list in
        /// place.</remarks>
        /// <param name="allLeaders">The list of army leaders to be filtered. The collection is modified in place, removing leaders that do not
        /// meet the specified criteria.</param>
        /// <param name="decision">The decision used to determine which leaders should be retained. Leaders with a fulfillment count of zero
        /// for the specified decision are removed if the decision is not negated; leaders with a non-zero fulfillment
        /// count are removed if the decision is negated.</param>
        private static void FilterByWithAny(this List<IArmyLeader> allLeaders, AIDecision decision)
        {
            for (var i = allLeaders.Count - 1; i > -1; i--)
            {
                var fulfillmentCount = allLeaders[i].GetFulfillmentCount(decision);
                // Negation flips which group goes: without IsNot, leaders with zero are dropped;
                // with IsNot, leaders with any are dropped.
                if (fulfillmentCount == 0 && !decision.IsNot)
                {
                    allLeaders.RemoveAt(i);
                }
                else if (fulfillmentCount > 0 && decision.IsNot)
                {
                    allLeaders.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Filters the specified list of army leaders to include only those whose fulfillment count matches the
        /// required quantity defined by the provided decision.
        /// </summary>
        /// <remarks>The method updates the input list in place, removing any army leaders that do not
        /// meet the specified fulfillment criteria. If no leaders match, the resulting list will be empty. This method
        /// is typically used in AI decision-making scenarios to refine candidate selections based on
        /// requirements.</remarks>
        /// <param name="allLeaders">The list of army leaders to filter. The collection is updated to contain only those leaders with the exact
        /// fulfillment count required by the decision.</param>
        /// <param name="decision">The decision object that specifies the quantity and type of fulfillment required to retain a leader in the
        /// filtered list.</param>
        private static void FilterByWithExactly(this List<IArmyLeader> allLeaders, AIDecision decision)
        {
            for (var i = allLeaders.Count - 1; i > -1; i--)
            {
                var fulfillmentCount = allLeaders[i].GetFulfillmentCount(decision);
                // Only an exact match survives; with QuantityNumber 2, leaders with 1 or 3 are
                // both removed.
                if (fulfillmentCount != decision.QuantityNumber)
                {
                    allLeaders.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Filters the specified list of army leaders to include only those whose leader type matches the card type
        /// defined in the given decision.
        /// </summary>
        /// <remarks>Leaders that do not match the required card type are removed from the list. The
        /// filtering is performed in place, modifying the original collection.</remarks>
        /// <param name="allLeaders">The list of army leaders to be filtered. The collection will be modified to contain only leaders matching
        /// the specified card type.</param>
        /// <param name="decision">The decision object specifying the card type to filter leaders by. Only leaders with a matching anchor type
        /// are retained.</param>
        private static void FilterByLeaderType(this List<IArmyLeader> allLeaders, AIDecision decision)
        {
            for (var i = allLeaders.Count - 1; i > -1; i--)
            {
                // Leaders are matched on their Anchor's Type against the decision's CardType; any
                // leader with another type is removed.
                if (allLeaders[i].Anchor.Type != decision.CardType)
                {
                    allLeaders.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Filters the specified list of fiefs to include only those with the fewest fulfillment count according to the
        /// given decision.
        /// </summary>
        /// <remarks>The method updates the input list in place, removing fiefs that do not meet the
        /// fewest fulfillment criteria. If multiple fiefs share the same fewest fulfillment count, all such fiefs
        /// are retained in the resulting list.</remarks>
        /// <param name="allFiefs">The list of fiefs to be filtered. The list is updated in place to contain only the fiefs with the fewest
        /// fulfillment count.</param>
        /// <param name="decision">The decision used to evaluate the fulfillment count for each fief when determining which fiefs remain in the
        /// list.</param>
        private static void FilterByWithFewest(this List<IFief> allFiefs, AIDecision decision)
        {
            var newFiefs = new List<IFief>();
            // int.MaxValue as the start lets the first fief set the minimum whatever its count.
            var fewestFulfillmentCount = int.MaxValue;
            foreach (var fief in allFiefs)
            {
                var fulfillmentCount = fief.GetFulfillmentCount(decision);
                // A new minimum drops the fiefs kept so far; the equality check below then adds
                // this fief.
                if (fulfillmentCount < fewestFulfillmentCount)
                {
                    fewestFulfillmentCount = fulfillmentCount;
                    newFiefs.Clear();
                }

                if (fulfillmentCount == fewestFulfillmentCount)
                {
                    newFiefs.Add(fief);
                }
            }

            allFiefs.Clear();
            allFiefs.AddRange(newFiefs);
        }

        /// <summary>
        /// Filters the specified list of fiefs to include only those whose fulfillment count is greater than the
        /// threshold defined by the decision.
        /// </summary>
        /// <remarks>This method modifies the input list in place by removing fiefs that do not meet the
        /// specified criteria. The filtering is based on comparisons between each fief's fulfillment count and the
        /// quantity number defined in the decision.</remarks>
        /// <param name="allFiefs">The list of fiefs to be filtered. The collection is modified in place to contain only the fiefs that satisfy
        /// the decision criteria.</param>
        /// <param name="decision">The decision object containing the quantity threshold and logic for determining whether a fief should be
        /// included in the filtered list.</param>
        private static void FilterByWithMoreThan(this List<IFief> allFiefs, AIDecision decision)
        {
            for (var i = allFiefs.Count - 1; i > -1; i--)
            {
                var fulfillmentCount = allFiefs[i].GetFulfillmentCount(decision);
                // The bound is strict: a fief whose count equals QuantityNumber is removed.
                if (fulfillmentCount <= decision.QuantityNumber)
                {
                    allFiefs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Filters the given list of fiefs to include only those whose fulfillment count is less than the quantity
        /// specified in the decision.
        /// </summary>
        /// <remarks>The original list is modified in place, removing fiefs that do not meet the specified
        /// criteria. This method does not return a new list; it updates the input list directly.</remarks>
        /// <param name="allFiefs">The list of fiefs to filter. The collection is updated to contain only the fiefs that match the decision
        /// criteria.</param>
        /// <param name="decision">The decision object containing the quantity threshold and criteria used to determine which fiefs remain in
        /// the filtered list.</param>
        private static void FilterByWithLessThan(this List<IFief> allFiefs, AIDecision decision)
        {
            for (var i = allFiefs.Count - 1; i > -1; i--)
            {
                var fulfillmentCount = allFiefs[i].GetFulfillmentCount(decision);
                // The bound is strict: a fief whose count equals QuantityNumber is removed, so
                // QuantityNumber 0 removes every fief with a count of zero or more.
                if (fulfillmentCount >= decision.QuantityNumber)
                {
                    allFiefs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removes fiefs from the list unless their fulfillment count exactly matches the number specified in the
        /// decision.
        /// </summary>
        /// <remarks>The operation modifies the input list in place, retaining only fiefs that satisfy the
        /// exact fulfillment count criterion. This method does not return a new list.</remarks>
        /// <param name="allFiefs">The list of fiefs to be filtered. The method modifies this list directly.</param>
        /// <param name="decision">The decision object containing the required fulfillment count. Only fiefs with a fulfillment count equal to
        /// this value are retained in the list.</param>
        private static void FilterByWithExactly(this List<IFief> allFiefs, AIDecision decision)
        {
            for (var i = allFiefs.Count - 1; i > -1; i--)
            {
                var fulfillmentCount = allFiefs[i].GetFulfillmentCount(decision);
                // Only fiefs whose count equals QuantityNumber are kept; a QuantityNumber of 0
                // keeps only fiefs with none.
                if (fulfillmentCount != decision.QuantityNumber)
                {
                    allFiefs.RemoveAt(i);
                }
            }
        }
    }
}
