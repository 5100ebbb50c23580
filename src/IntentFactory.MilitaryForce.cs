/*
 * Builds the AI's military forces for battles, both for defending against the current attack and
 * for launching one, and also checks whether a joust can be entered. GetMilitaryForceInList
 * produces an ordered list of card and origin pairs, and GetMilitaryForceFromList turns such a
 * list into a force by offering each pair to CanAdd and Add in that order, so earlier pairs win
 * when the force rejects later ones. The defending and attacking builders reorder, trim or extend
 * those lists before the force is built. All methods read the live match through AIIntent.Match.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.AI;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public abstract partial class IntentFactory
{
    /// <summary>
    /// Decides how many cards to defend with, whether to keep adding cards past that count, and
    /// then builds the force or resigns the battle.
    /// </summary>
    protected virtual IOrtusAction CreateDefendingMilitaryForceSelectionAction()
    {
        var attackAction = AIIntent.Match.CurrentTurn().MainAction as AttackAction;
        IPlayer currentPlayer = AIIntent.Match.CurrentPlayer();
        var orderedMilitaryForce = GetMilitaryForceInList(currentPlayer, true);

        // Starts at 0 when there are no candidates and 1 otherwise; a value of 0 that the branches
        // below leave unchanged ends in a resignation.
        int desiredForceAmount = Math.Min(orderedMilitaryForce.Count, 1);
        // Attack damage is reduced by the defender's tower count except in tower attacks; for
        // example damage 5 against 2 towers becomes 3.
        int attackDamage = attackAction.AttackForce.Damage();
        if (attackAction.Type != ActionType.AttackTowers)
        {
            attackDamage -= AIIntent.Match.CurrentPlayer().Towers.Count;
        }
        if (attackAction.Type == ActionType.AttackSiege)
        {
            IFief fiefAttackTarget = attackAction.TargetFief;
            if (fiefAttackTarget.Anchor.Type == CardType.Castle || fiefAttackTarget.Anchor.Type == CardType.Palace)
            {
                // A siege also subtracts the anchor's hit points minus one; if the anchor had 3
                // hit points, damage 3 would drop to 1.
                int hpAdjustment = fiefAttackTarget.Anchor.Type.TypeHitPoints();
                attackDamage -= hpAdjustment - 1;

                if (fiefAttackTarget.Lord != null)
                {
                    if (orderedMilitaryForce.Any(item => ReferenceEquals(item.Card, fiefAttackTarget.Lord)))
                    {
                        // lord exists in pairs
                        // If we're here, the lord exists
                        // Shuffle the order of card pairs to put lord first or second.
                        CardOriginPair lordCandidatePair = orderedMilitaryForce.FirstOrDefault(item =>
                            ReferenceEquals(item.Card, fiefAttackTarget.Lord));
                        // The fief lord is taken out and reinserted near the front so that the
                        // selection loop below reaches it among the first cards.
                        orderedMilitaryForce.Remove(lordCandidatePair);

                        // If a King leads the list, the lord goes second so the King keeps first
                        // place; otherwise the lord goes first.
                        int indexToInsert = 0;
                        if (orderedMilitaryForce.Count > 0 && orderedMilitaryForce[0].Card.Type == CardType.King)
                        {
                            indexToInsert = 1;
                        }
                        orderedMilitaryForce.Insert(indexToInsert, lordCandidatePair);
                    }
                }
            }
            else
            {
                // A siege target must be anchored by a Castle or a Palace; any other anchor
                // throws.
                throw new System.Exception("Can't siege anything besides Castle or Palace");
            }
        }
        // Clamped at zero, and then the first branch below sets the desired amount to 0 for
        // non-tower attacks, which leads to resigning.
        if (attackDamage < 0)
        {
            attackDamage = 0;
        }
        // Keeps only cards that come from a fief or are the King; these counts drive the tower and
        // raid branches.
        List<CardOriginPair> orderedArmies = orderedMilitaryForce.Where(x => x.Origin.WrappedLocation is IFief || x.Card.Type.Equals(CardType.King)).ToList();
        bool exhaustOptionsFlag = false;
        int exhaustOptionsTargetForce = 0;
        // The first branch applies when there is at least one candidate per point of damage,
        // sending one card per point, for example 3 cards for damage 3. It never applies to tower
        // attacks.
        if ((orderedMilitaryForce.Count >= attackDamage) && (attackAction.Type != ActionType.AttackTowers))
        {
            // send attack force default
            desiredForceAmount = attackDamage;
        }
        else if (((attackAction.Type == ActionType.AttackTowers) && (orderedArmies.Count + currentPlayer.Towers.Count) > attackDamage) ||
            ((attackAction.Type == ActionType.AttackRaid) && (orderedArmies.Count + attackAction.TargetFief.Properties.Count > attackDamage)))
        {
            // In tower or raid attacks, the armies plus the defender's towers or the fief's
            // properties outnumber the damage, so at most one fief or King card is sent per point
            // of damage.
            desiredForceAmount = Math.Min(orderedArmies.Count, attackDamage);
        }
        else
        {
            IMilitaryForce currentAttackForce = attackAction.AttackForce;
            int cardsInAttack = currentAttackForce.CardOriginPairs.Count;
            // Counts lords plus Kings in the attacking force; if every attacking card is a leader,
            // no extra defenders are added.
            int lordsOnlyInCurrentAttackForce = currentAttackForce.CardOriginPairs.Count(x => x.Card.Type.IsLordCardType()) + currentAttackForce.CardOriginPairs.Count(x => x.Card.Type.Equals(CardType.King));
            if (cardsInAttack == lordsOnlyInCurrentAttackForce)
            {
                // do not attempt to double down
            }
            else if (attackAction.IsVikingAttack && Assets.Scripts.AI.AIIntent.Match.Vikings.DoesPlayerControlVikings(currentPlayer))
            {
                // AI does not support doubling down on viking attack force
            }
            else
            {
                // A target fief holding at least one Land property counts as an expansion attack;
                // tower attacks never count.
                bool attackingForExpansion = attackAction.Type != ActionType.AttackTowers &&
                                             attackAction.TargetFief.Properties.Count(x => x.Type.Equals(CardType.Land)) > 0;

                if (orderedMilitaryForce.Count > lordsOnlyInCurrentAttackForce && attackingForExpansion && currentPlayer.ArmyHand.Count > 0)
                {
                    // Exhaust all options just in case a win is possible
                    exhaustOptionsFlag = true;
                    // The target is the attacker's card count, but the loop below compares it with
                    // the accumulated damage of the chosen defenders.
                    exhaustOptionsTargetForce = cardsInAttack;
                }
                else if (OrtusRandom.Value < 0.4f)
                {
                    // There's a chance the AI doubles down on this action.
                    bool shouldDoubleDown = ForceCanMeaningfullyDamageOpposingForce(orderedMilitaryForce, currentAttackForce.CardOriginPairs.ToList(), 0);

                    // Reached only when OrtusRandom.Value is below 0.4; the extra cards are added
                    // only if the helper judges that our whole candidate list can break the
                    // attacking force.
                    if (shouldDoubleDown)
                    {
                        exhaustOptionsFlag = true;
                        // only add from the left stuff present in the current attack force
                        exhaustOptionsTargetForce = cardsInAttack;
                    }
                }
            }

        }

        IMilitaryForce militaryForce = new DukedomMilitaryForce(Assets.Scripts.AI.AIIntent.Match, currentPlayer);
        int attackForceDamage = 0;

        foreach (CardOriginPair pair in orderedMilitaryForce)
        {
            // The loop normally stops once the desired card count is reached, but in exhaust mode
            // it keeps going until our damage reaches the target. With a desired amount of 1 and a
            // target of 3, cards of damage 1 keep being added until three of them are accepted or
            // the list runs out.
            if (desiredForceAmount <= militaryForce.CardOriginPairs.Count && !(exhaustOptionsFlag && exhaustOptionsTargetForce > attackForceDamage))
            {
                break;
            }
            // Pairs that the force rejects add neither a card nor damage, so the final count can
            // fall short of the desired amount.
            if (militaryForce.CanAdd(pair.Card, pair.Origin))
            {
                militaryForce.Add(pair.Card, pair.Origin);
                attackForceDamage += pair.Card.Type.TypeDamage();
            }
        }
        IMatch match = Assets.Scripts.AI.AIIntent.Match;
        // A desired amount of 0 resigns the battle, and the force built above is discarded.
        if (desiredForceAmount == 0)
        {
            return new ResignMilitaryBattleAction(match, match.CurrentPlayer(), match.CurrentTurn().MainAction as IAttackAction);
        }
        return new MilitaryForceSelectionAction(match, match.CurrentPlayer(), attackAction, false) { SelectedMilitaryForce = militaryForce };
    }

    /// <summary>
    /// Returns true when our total damage, after subtracting the extra margin, is positive and
    /// either of two swarm conditions against their force holds.
    /// </summary>
    protected virtual bool ForceCanMeaningfullyDamageOpposingForce(List<CardOriginPair> ourForceList, List<CardOriginPair> theirForceList, int anyExtraDamageDeemedNecessary)
    {
        int ourDamage = ourForceList.Sum(x => x.Card.Type.TypeDamage()) - anyExtraDamageDeemedNecessary;
        if (ourDamage <= 0)
        {
            return false;
        }
        int theirLords = theirForceList.Count(x => x.Card.Type.IsLordCardType()) + theirForceList.Count(x => x.Card.Type.Equals(CardType.King));
        // This condition needs at least two armies in their force and our damage to reach their
        // leader count plus 2; for example, 1 leader requires damage 3.
        bool requiresSwarmingExcessArmyDamage = (theirForceList.Count(x => x.Card.Type.IsArmyCardType()) >= 2 && ourDamage >= theirLords + 2);

        int amountOfMercsToDefend = theirForceList.Count(x => x.Card.Type.Equals(CardType.Mercenary));
        // This condition needs at least one Mercenary and damage of at least their card count
        // minus (mercenaries minus 1); for example, 4 cards with 2 Mercenaries require damage 3.
        bool requiresSwarmingMercs = amountOfMercsToDefend > 0 && ourDamage >= theirForceList.Count - (amountOfMercsToDefend - 1);

        bool exhaustOptions = requiresSwarmingMercs || requiresSwarmingExcessArmyDamage;
        return exhaustOptions;
    }

    /// <summary>
    ///     Applies a standard MilitaryForceSelectionAction for attacks
    ///     *After* Actions have been claimed.
    /// </summary>
    protected virtual IOrtusAction CreateAttackingMilitaryForceSelectionAction(int desiredAttackingForce, int estimatedDefensiveForce)
    {
        // Builds the attacking force from the current main action, which is cast to AttackAction,
        // and wraps it in a selection action whose final flag is true, where the defending path
        // passes false.
        var attackAction = AIIntent.Match.CurrentTurn().MainAction as AttackAction;
        IMilitaryForce militaryForce = MilitaryForceForAttack(attackAction, desiredAttackingForce, estimatedDefensiveForce);
        return new MilitaryForceSelectionAction(Assets.Scripts.AI.AIIntent.Match, Assets.Scripts.AI.AIIntent.Match.CurrentPlayer(),
            attackAction, true) { SelectedMilitaryForce = militaryForce };
    }

    /// <summary>
    /// Picks the attacking cards toward a damage goal and a card cap, then removes Monks and drops
    /// a lone card when the target player is King.
    /// </summary>
    protected virtual IMilitaryForce MilitaryForceForAttack(IAttackAction action, int desiredAttackingForce, int estimatedDefensiveForce)
    {
        IMilitaryForce militaryForce;
        // When the turn's main player is the Vikings, the result is their whole pool, and the
        // damage goal and cap are ignored.
        if (AIIntent.Match.CurrentTurn().MainPlayer.IsVikingPlayer)
        {
            militaryForce = GetVikingOwnedAttackingForce();
            return militaryForce;
        }
        var currentPlayer = AIIntent.Match.CurrentPlayer();
        bool considerInHand = (action.Type != ActionType.AttackTowers);
        // Low difficulty raises the goal by 10, so the damage checks rarely stop selection and the
        // card cap usually decides. Medium difficulty adds a random amount from
        // OrtusRandom.Next(3).
        if (AIDifficulty == AIDifficultyMode.Low)
        {
            desiredAttackingForce += 10;
        }
        else if (AIDifficulty == AIDifficultyMode.Medium)
        {
            desiredAttackingForce += new OrtusRandom().Next(3);
        }
        // Passing int.MaxValue as the damage goal means the candidate list is not trimmed.
        var orderedMilitaryForce = GetMilitaryForceInList(currentPlayer, considerInHand, int.MaxValue);

        List<CardOriginPair> specificCompositionMilitaryForce = new List<CardOriginPair>();
        int attackDamage = 0;

        if (action.Type == ActionType.AttackRaid || action.Type == ActionType.AttackSiege)
        {
            // In raids and sieges, the first Prince and then the first Vassal are taken ahead of
            // the usual order and removed from the list so they are not added twice.
            var desiredSpoilsTypes = new List<CardType>() { CardType.Prince, CardType.Vassal };
            foreach (CardType spoilsType in desiredSpoilsTypes)
            {
                if (!specificCompositionMilitaryForce.Any(x => x.Card.Type.Equals(spoilsType)))
                {
                    CardOriginPair valuePair = orderedMilitaryForce.FirstOrDefault(x => x.Card.Type.Equals(spoilsType));
                    if (valuePair != null)
                    {
                        specificCompositionMilitaryForce.Add(valuePair);
                        orderedMilitaryForce.Remove(valuePair);
                        attackDamage += valuePair.Card.Type.TypeDamage();
                    }
                }
                if (attackDamage >= desiredAttackingForce)
                {
                    break;
                }
            }

        }

        foreach (CardOriginPair pair in orderedMilitaryForce)
        {
            // This check counts the whole selection, including the spoils picks, so the selection
            // holds at most estimatedDefensiveForce cards here. With a cap of 3 and one Prince
            // already chosen, two more cards can be added.
            if (attackDamage >= desiredAttackingForce || specificCompositionMilitaryForce.Count >= estimatedDefensiveForce)
            {
                break;
            }
            specificCompositionMilitaryForce.Add(pair);
            attackDamage += pair.Card.Type.TypeDamage();
        }

        if (attackDamage < desiredAttackingForce)
        {
            // If damage is still short, a second list that puts armies before fief lords is
            // scanned. Cards already chosen are skipped by GUID, and the card cap no longer
            // applies.
            List<CardOriginPair> explorationMilitaryForce = GetMilitaryForceInList(currentPlayer, considerInHand, int.MaxValue, true);
            foreach (CardOriginPair pair in explorationMilitaryForce)
            {
                if (attackDamage >= desiredAttackingForce)
                {
                    break;
                }
                if (!specificCompositionMilitaryForce.Any(x => x.Card.GUID.Equals(pair.Card.GUID)))
                {
                    specificCompositionMilitaryForce.Add(pair);
                    attackDamage += pair.Card.Type.TypeDamage();
                }
            }
        }
        // The chosen pairs go through CanAdd, so the resulting force may hold fewer cards than
        // were selected.
        militaryForce = GetMilitaryForceFromList(specificCompositionMilitaryForce, currentPlayer, false);

        // A copy is iterated because Monks are removed from the force while the loop runs.
        List<CardOriginPair> militaryForceCopy = new List<CardOriginPair>(militaryForce.CardOriginPairs);
        foreach (CardOriginPair pair in militaryForceCopy)
        {
            ICard card = pair.Card;
            if (card.Type == CardType.Monk)
            {
                militaryForce.Remove(card, pair.Origin);
            }
        }

        if (militaryForce.CardOriginPairs.Count == 1 && action.TargetPlayer.IsKing)
        {
            // One-kinging yourself - just remove King attack leader in most circumstances
            // so that it's better to squeeze out just a bit of attack force
            var cardOriginPair = militaryForce.CardOriginPairs[0];
            // Removing the only card leaves an empty force.
            militaryForce.Remove(cardOriginPair.Card, cardOriginPair.Origin);
        }
        return militaryForce;
    }

    /// <summary>
    /// Offers every card in the Vikings' army hand, each from a fresh ArmyPool location, and keeps
    /// those the force accepts.
    /// </summary>
    private static VikingMilitaryForce GetVikingOwnedAttackingForce()
    {
        // All cards can be used offensively and by anyone. Straight shot.
        VikingMilitaryForce militaryForce = new VikingMilitaryForce(Assets.Scripts.AI.AIIntent.Match, Assets.Scripts.AI.AIIntent.Match.VikingsPlayer);
        IPlayer vikingsPlayer = Assets.Scripts.AI.AIIntent.Match.VikingsPlayer;
        foreach (ICard card in vikingsPlayer.ArmyHand)
        {
            OrtusLocation location = new OrtusLocation(GameLocation.ArmyPool);
            if (militaryForce.CanAdd(card, location))
            {
                militaryForce.Add(card, location);
            }
        }
        return militaryForce;
    }

    /// <summary>
    /// Builds the ordered candidate list and then builds the force from it in one call.
    /// </summary>
    public static IMilitaryForce GetMilitaryForce(IPlayer player, bool considerInHand, int desiredAttackingForce = int.MaxValue, bool safeCardsOnly = false)
    {
        List<CardOriginPair> militaryForceInList = GetMilitaryForceInList(player, considerInHand, desiredAttackingForce);
        return GetMilitaryForceFromList(militaryForceInList, player, safeCardsOnly);
    }

    /// <summary>
    /// Creates a Viking or Dukedom force to match the player. When safeCardsOnly is set, a
    /// non-Viking player keeps only cards that come from a fief or are the King.
    /// </summary>
    protected static IMilitaryForce GetMilitaryForceFromList(List<CardOriginPair> orderedMilitaryForce, IPlayer player, bool safeCardsOnly)
    {
        IMilitaryForce militaryForce;
        if (player.IsVikingPlayer)
        {
            militaryForce = new VikingMilitaryForce(Assets.Scripts.AI.AIIntent.Match, player);
        }
        else
        {
            militaryForce = new DukedomMilitaryForce(Assets.Scripts.AI.AIIntent.Match, player);
        }

        foreach (CardOriginPair pair in orderedMilitaryForce)
        {
            if (!player.IsVikingPlayer && safeCardsOnly)
            {
                if (!(pair.Origin.WrappedLocation is IFief) && pair.Card.Type != CardType.King)
                {
                    continue;
                }
            }
            if (militaryForce.CanAdd(pair.Card, pair.Origin))
            {
                militaryForce.Add(pair.Card, pair.Origin);
            }
        }
        return militaryForce;
    }

    /// <summary>
    /// Candidate order for non-Viking players is: the King, fief lords (unless prioritizeArmies is
    /// set), fieldable pool armies, armies slotted under leaders, Mercenary leaders, fief lords
    /// (when prioritizeArmies is set), and then lords in hand when considerInHand is set. Viking
    /// players get only their pool.
    /// </summary>
    protected static List<CardOriginPair> GetMilitaryForceInList(IPlayer player, bool considerInHand, int desiredAttackingForce = int.MaxValue, bool prioritizeArmies = false)
    {
        var orderedMilitaryForce = new List<CardOriginPair>();
        if (player.IsVikingPlayer)
        {
            foreach (ICard card in GetFieldableArmyFromPool(player))
            {
                orderedMilitaryForce.Add(new CardOriginPair(card, new OrtusLocation(GameLocation.ArmyPool)));
            }
        }
        else
        {
            #region King Only Trailing fief leader
            if (player.IsKing)
            {
                // The King is added only if the player is King and one of their army leaders is
                // anchored by a King card.
                IArmyLeader theKing = player.ArmyLeaders.FirstOrDefault(item => (item.Anchor != null && item.Anchor.Type == CardType.King));
                if (theKing != null)
                {
                    orderedMilitaryForce.Add(new CardOriginPair(theKing.Anchor, theKing));
                }
            }
            #endregion King Only Trailing fief leader
            #region Trailing fief leaders
            if (!prioritizeArmies)
            {
                foreach (var fief in player.Fiefs.Where(item => item.Lord != null))
                {
                    orderedMilitaryForce.Add(new CardOriginPair(fief.Lord, fief));
                }
            }
            #endregion Trailing fief leaders
            #region Armies in army pool
            foreach (ICard card in GetFieldableArmyFromPool(player))
            {
                orderedMilitaryForce.Add(new CardOriginPair(card, GameLocation.ArmyPool));
            }
            #endregion Armies in army pool
            #region Armies in hand
            foreach (IArmyLeader leader in player.ArmyLeaders)
            {
                foreach (ICard card in leader.SlottedArmies)
                {
                    orderedMilitaryForce.Add(new CardOriginPair(card, leader));
                }
            }
            #endregion Armies in hand
            #region Mercs in hand
            foreach (IArmyLeader ourLeader in player.ArmyLeaders.Where(item => item.Anchor != null && item.Anchor.Type == CardType.Mercenary))
            {
                orderedMilitaryForce.Add(new CardOriginPair(ourLeader.Anchor, ourLeader));
            } 
            #endregion Mercs in hand
            #region Trailing fief leaders (2)
            if (prioritizeArmies)
            {
                foreach (var fief in player.Fiefs.Where(item => item.Lord != null))
                {
                    orderedMilitaryForce.Add(new CardOriginPair(fief.Lord, fief));
                }
            } 
            #endregion Trailing fief leaders (2)
            #region Lords in hand
            if (considerInHand)
            {
                foreach (ICard card in player.Hand.Where(item => item.Type.IsLordCardType()))
                {
                    orderedMilitaryForce.Add(new CardOriginPair(card, GameLocation.Hand));
                }
            }
            #endregion Lords in hand
        }
        var orderedMilitaryForceSubset = new List<CardOriginPair>();
        int force = 0;
        // The card that reaches the goal is kept; with a goal of 3 and damages 2, 2 and 1, the
        // first two cards are kept for a total of 4. A goal of 0 or less keeps nothing.
        foreach (CardOriginPair pair in orderedMilitaryForce)
        {
            if (force >= desiredAttackingForce)
            {
                break;
            }
            orderedMilitaryForceSubset.Add(pair);
            force += pair.Card.Type.TypeDamage();
        }
        return orderedMilitaryForceSubset;
    }

    private static List<ICard> GetFieldableArmyFromPool(IPlayer player)
    {
        var fieldableArmies = new List<ICard>();
        // The limit comes from GetMaximumFieldedArmies, and damage-2 cards take the slots first.
        // With a limit of 3 and a hand with damages 1, 2, 2, 2, the three damage-2 cards are
        // taken.
        int maxArmies = player.GetMaximumFieldedArmies();
        if (player.IsVikingPlayer)
        {
            // Viking players field their whole army hand, with no limit.
            return new List<ICard>(player.ArmyHand);
        }
        foreach (ICard card in player.ArmyHand.Where(item => item.Type.TypeDamage() == 2))
        {
            if (maxArmies > 0)
            {
                maxArmies--;
                fieldableArmies.Add(card);
            }
            else
            {
                break;
            }
        }
        foreach (ICard card in player.ArmyHand.Where(item => item.Type.TypeDamage() < 2))
        {
            if (maxArmies > 0)
            {
                maxArmies--;
                fieldableArmies.Add(card);
            }
            else
            {
                break;
            }
        }
        return fieldableArmies;
    }

    /// <summary>
    /// Searches fiefs in order and returns the first property of the given type, or null if there
    /// is none. A type that is not a property type throws.
    /// </summary>
    public static ICard FirstPropertyOfTypeForPlayer(CardType propertyType, IPlayer player)
    {
        if (!propertyType.IsPropertyType())
        {
            throw new ArgumentException("entered an invalid property type");
        }
        foreach (IFief fief in player.Fiefs)
        {
            foreach (ICard card in fief.Properties)
            {
                if (card.Type == propertyType)
                {
                    return card;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Castle fiefs are tried before palace fiefs; within each group, fiefs with fewer properties
    /// come first. The first fief whose lord has the type is returned, or null if none has. A
    /// castle is therefore returned ahead of any palace regardless of property count, and List.Sort
    /// does not keep the original order of ties.
    /// </summary>
    public static IFief WorstFiefWithLordTypeForPlayer(CardType lordType, IPlayer player)
    {
        if (!lordType.IsLordCardType())
        {
            throw new ArgumentException("entered an invalid lord type");
        }
        var castleFiefs = player.Fiefs.Where(x => x.Anchor.Type == CardType.Castle).ToList<IFief>();
        castleFiefs.Sort(delegate (IFief fief1, IFief fief2)
        {
            return fief1.Properties.Count.CompareTo(fief2.Properties.Count);
        });
        var palaceFiefs = player.Fiefs.Where(x => x.Anchor.Type == CardType.Palace).ToList<IFief>();
        palaceFiefs.Sort(delegate (IFief fief1, IFief fief2)
        {
            return fief1.Properties.Count.CompareTo(fief2.Properties.Count);
        });
        foreach (IFief fief in castleFiefs)
        {
            if (fief.Lord != null)
            {
                if (fief.Lord.Type == lordType)
                {
                    return fief;
                }
            }
        }
        foreach (IFief fief in palaceFiefs)
        {
            if (fief.Lord != null)
            {
                if (fief.Lord.Type == lordType)
                {
                    return fief;
                }
            }
        }
        return null;
    }

    #region Jousting

    /// <summary>
    /// Returns true only when the main action is a joust parent started by the current player,
    /// another player has anted, no one has tilted yet, and GetJoustTilterPair(true) returns a
    /// pair.
    /// </summary>
    public virtual bool CanEnterJoustAndFreeJoustSpoilsAreClaimableOnEntry()
    {
        IPlayer player = AIIntent.Match.CurrentPlayer();
        IOrtusAction mainAction = AIIntent.Match.CurrentTurn().MainAction;
        if (mainAction == null || !(mainAction is IJoustParentAction))
        {
            return false;
        }

        if (!mainAction.Actor.Equals(player))
        {
            return false;
        }
        IJoustObject joust = (mainAction as IJoustParentAction).JoustModel;

        // ToList makes a separate list, so removing the AI's own ante does not change the joust's
        // antes.
        List<ICard> antesWithoutAI = joust.PlayerAntes.ToList();
        ICard aiAnte = joust.AnteForPlayer(player);
        if (aiAnte != null)
        {
            antesWithoutAI.Remove(aiAnte);
        }
        if (antesWithoutAI.Count > 0 && joust.PlayerTilters.Count == 0)
        {
            CardOriginPair aiOffer = GetJoustTilterPair(true);
            if (aiOffer != null)
            {
                return true;
            }
        }

        return false;
    } 

    #endregion
}
