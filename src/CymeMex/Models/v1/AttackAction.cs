/*
 * Models one attack in a match: an attacker sends a force against a target player's fief (as a
 * siege or a raid) or against that player's towers. The attack's later steps are kept as
 * sub-actions, so the attacking and defending forces, the church's ruling and the placed spoils
 * are all read back from that list rather than stored directly. The battle card and the church's
 * ruling fix the outcome, and the damage, ransom and "doomed" methods build on that outcome. The
 * static methods check whether a player may attack now and list every attack target. An action is
 * encoded to a ModelArchive, decoded, and then linked with the live match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    /// <summary>
    /// A main action. Its lists of sub-actions, spoils and ransom spoils are private and can be
    /// read only through read-only views and the Add methods.
    /// </summary>
    [Serializable]
    [MainAction]
    public class AttackAction : OrtusAction, IAttackAction
    {
        /// <summary>
        /// Builds an attack that is not a Viking attack.
        /// </summary>
        public AttackAction(IMatch match, IPlayer actor, IPlayer targetPlayer, IFief targetFief, ActionType type) : this(match, actor, targetPlayer, targetFief, type, false)
        {
        }

        /// <summary>
        /// Rejects mismatched arguments: a tower attack must have no fief, a raid or siege must
        /// have one, and any other action type is refused. For example, passing
        /// ActionType.AttackSiege with a null fief throws.
        /// </summary>
        public AttackAction(IMatch match, IPlayer actor, IPlayer targetPlayer, IFief targetFief, ActionType type, bool isVikingAttack) : base(match, actor, type)
        {
            if (actor == null)
            {
                throw new ArgumentNullException("Unable to create AttackAction without an actor");
            }
            if (targetPlayer == null)
            {
                throw new ArgumentNullException("Unable to create AttackAction without a target");
            }
            if (type == ActionType.AttackTowers)
            {
                if (targetFief != null)
                {
                    throw new ArgumentException("Unable to create AttackAction Towers with fief");
                }
            }
            else if ((type == ActionType.AttackRaid) || (type == ActionType.AttackSiege))
            {
                if (targetFief == null)
                {
                    throw new ArgumentNullException("Unable to create AttackAction Raid/Seige without target fief");
                }
            }
            else
            {
                throw new ArgumentException("Unable to create AttackAction without an attack action type");
            }
            TargetPlayer = targetPlayer;
            TargetFief = targetFief;
            IsVikingAttack = isVikingAttack;
            // Worked out once, when the action is built. It is true only if nobody has attacked
            // this round and the army cards have not been drawn. PerformAction sets
            // PlayerHasAttackedThisRound, so any attack built later in the same round gets false.
            AddsWhiteBead = !match.Vikings.PlayerHasAttackedThisRound && !match.Vikings.HaveDrawnArmyCards;
            subActions = new List<ISubAction>();
            spoils = new List<ICard>();
            ransomSpoils = new List<ICard>();
        }

        // Copy Constructor
        public AttackAction(IMatch match, AttackAction other) : base(match, other)
        {
            // Finds the target player in the new match by GUID, and then finds the fief among that
            // player's fiefs. The new copy starts with empty sub-action, spoils and ransom-spoils
            // lists.
            TargetPlayer = match.Players.FirstOrDefault(x => x.GUID.Equals(other.TargetPlayer.GUID));
            TargetFief = other.TargetFief == null ? null : TargetPlayer.Fiefs.FirstOrDefault(x => x.GUID.Equals(other.TargetFief.GUID));
            IsVikingAttack = other.IsVikingAttack;
            AddsWhiteBead = other.AddsWhiteBead;
            subActions = new List<ISubAction>();
            spoils = new List<ICard>();
            ransomSpoils = new List<ICard>();
        }


        // Encodable Constructor
        public AttackAction(ModelArchive archive) : base(archive)
        {

        }

        // Action Properties

        public bool AddsWhiteBead { get; set; }

        public bool IsVikingAttack { get; set; }

        public IPlayer TargetPlayer { get; set; }
        public IFief TargetFief { get; set; }

        /// <summary>
        /// Takes the first force-selection sub-action whatever its owner, so the attacker's
        /// selection has to be added before any other force selection.
        /// </summary>
        public IMilitaryForce AttackForce
        {
            get
            {
                var selection = SubActions.FirstOrDefault(x => x is MilitaryForceSelectionAction) as MilitaryForceSelectionAction;
                if (selection == null)
                {
                    return null;
                }
                else
                {
                    return selection.SelectedMilitaryForce;
                }
            }
        }

        /// <summary>
        /// Unlike AttackForce, this picks the selection whose force belongs to TargetPlayer. It is
        /// null until the defender has chosen a force.
        /// </summary>
        public IMilitaryForce DefenseForce
        {
            get
            {
                var selection = SubActions.ToList().FirstOrDefault(x => x is MilitaryForceSelectionAction && ((MilitaryForceSelectionAction)x).SelectedMilitaryForce.Owner.Equals(TargetPlayer)) as MilitaryForceSelectionAction;
                return selection == null ? null : selection.SelectedMilitaryForce;
            }
        }

        /// <summary>
        /// The target is checked first. Any player who is neither the target nor the actor causes
        /// an exception.
        /// </summary>
        public IMilitaryForce MilitaryForceForPlayer(IPlayer player)
        {
            if (player.Equals(TargetPlayer))
            {
                return DefenseForce;
            }
            else if (player.Equals(Actor))
            {
                return AttackForce;
            }
            else
            {
                throw new Exception("Player " + player + " was not involved in the attack!");
            }
        }

        public ICard BattleCard { get; set; }

        /// <summary>
        /// The outcome card the church picked for a church-decides battle, or null while undecided.
        /// </summary>
        public ICard ChurchDecidedCard
        {
            get
            {
                var decision = SubActions.FirstOrDefault(x => x is ChurchDecidesAction) as ChurchDecidesAction;
                return decision == null ? null : decision.BattleOutcomeCard;
            }
        }

        /// <summary>
        /// The attacker deals no damage when the battle card or the church's ruling says the
        /// defender wins, and none when no attacking force has been chosen yet.
        /// </summary>
        public int AttackDamage()
        {
            if (BattleOutcome == CardType.BattleDefenderWins)
            {
                return 0;
            }
            else if (AttackForce != null)
            {
                return AttackForce.Damage();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// This mirrors AttackDamage. The defender deals nothing when the attacker wins or when
        /// there is no defending force.
        /// </summary>
        public int DefenseDamage()
        {
            if (BattleOutcome == CardType.BattleAttackWins)
            {
                return 0;
            }
            else if (DefenseForce != null)
            {
                return DefenseForce.Damage();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// With no battle card, or with a church-decides card that has no ChurchDecidesAction yet,
        /// the outcome is BattleNormal. Once the church rules, its card's type takes the place of
        /// the drawn card's.
        /// </summary>
        public CardType BattleOutcome
        {
            get
            {
                if (BattleCard != null)
                {
                    if (BattleCard.Type == CardType.BattleChurchDecides)
                    {
                        if (ChurchDecidedCard != null)
                        {
                            return ChurchDecidedCard.Type;
                        }
                        else
                        {
                            return CardType.BattleNormal; //Default battle configuration
                        }
                    }
                    else
                    {
                        return BattleCard.Type;
                    }
                }
                else
                {
                    return CardType.BattleNormal; //Default battle configuration
                }
            }
        }

        /// <summary>
        /// Only the loser of a decided battle may ransom. A normal outcome never allows it.
        /// </summary>
        public bool AllowsRansom()
        {
            if (IsVikingAttack)
            {
                return false; //Villages cannot be ransomed
            }
            else
            {
                // The loser is the defender when the attacker wins, and the attacker when the
                // defender wins. A ransom needs that force to hold a lord-type card whose origin
                // wraps a fief, and the owner must not be down to one fief that has no properties.
                IMilitaryForce attemptedRansomForce = null;

                if (BattleOutcome == CardType.BattleAttackWins)
                {
                    attemptedRansomForce = DefenseForce;
                }
                else if (BattleOutcome == CardType.BattleDefenderWins)
                {
                    attemptedRansomForce = AttackForce;
                }
                else
                {
                    return false; //No one lost a battle, so the question is moot
                }
                if (attemptedRansomForce == null)
                {
                    return false; //If they're not fighting, they cannot ransom
                }
                else if ((attemptedRansomForce.Owner.Fiefs.Count == 1) && (attemptedRansomForce.Owner.Fiefs[0].Properties.Count == 0))
                {
                    return false; //Player has to have at least one property somewhere to offer up as a ransom
                }
                else
                {
                    //Check to see if the ransoming player has any property cards in the battle force
                    return attemptedRansomForce.CardOriginPairs.Any(x => x.Card.Type.IsLordCardType() && x.Origin != null && x.Origin.WrappedLocation is IFief);
                }
            }
        }

        /// <summary>
        /// True only for a siege in which the defender did not win and the attack damage covers
        /// every defending card, every tower of the target player and the hit points of the fief's
        /// anchor.
        /// </summary>
        public bool AttackedFiefIsDoomed()
        {
            if (AttackForce == null)
            {
                return false; //Victory isn't possible without an attack force
            }
            else
            {
                if (DefenseForce == null)
                {
                    // A missing defending force counts only when a resign-battle sub-action
                    // exists. Without one, the defense is still unknown and the result stays
                    // false.
                    if (!subActions.Any(x => x.Type.Equals(ActionType.AttackResignBattle)))
                    {
                        return false; //Victory isn't certain without a defense force (or if there's not a resignation action containing force data)
                    }
                }
                if (Type != ActionType.AttackSiege)
                {
                    return false; //This only counts if you're doing a siege
                }
                if (BattleOutcome == CardType.BattleDefenderWins)
                {
                    return false; //No victory possible if the defender wins
                }
                // If we've gotten here, then we know that the fief will be taken

                int defense = DefenseForce == null ? 0 : DefenseForce.CardOriginPairs.Count;
                // Each of the target player's towers adds one point of defense.
                defense += TargetPlayer.Towers.Count;

                // Example: 3 defending cards, 1 tower and an anchor worth 2 hit points need 6
                // damage. With 6 the fief falls; with 5 it does not.
                return AttackDamage() >= (defense + TargetFief.Anchor.Type.TypeHitPoints());
            }
        }

        /// <summary>
        /// For a raid, counts the properties lost. Damage beyond the defense takes one property
        /// each, up to the number the fief holds.
        /// </summary>
        public int NumberOfDoomedProperties()
        {
            if (AttackForce == null)
            {
                return 0; //Victory isn't possible without an attack force
            }
            else
            {
                if (DefenseForce == null)
                {
                    if (!subActions.Any(x => x.Type.Equals(ActionType.AttackResignBattle)))
                    {
                        return 0; //Victory isn't certain without a defense force (or if there's not a resignation action containing force data)
                    }
                }
                if (Type != ActionType.AttackRaid)
                {
                    return 0; //This only counts if you're doing a raid
                }
                if (BattleOutcome == CardType.BattleDefenderWins)
                {
                    return 0; //No victory possible if the defender wins
                }
                // If we've gotten here, then we know that some damage will have be done to the fief

                int defense = DefenseForce == null ? 0 : DefenseForce.CardOriginPairs.Count;
                defense += TargetPlayer.Towers.Count;

                // Example: with 7 damage against 3 cards plus 1 tower, the excess is 3. A fief
                // with 2 properties loses 2. With 3 damage the excess is -1, which is clamped to
                // 0.
                return Math.Max(0, Math.Min(TargetFief.Properties.Count, AttackDamage() - defense));
            }
        }

        /// <summary>
        /// For a tower attack, counts the towers destroyed. Unlike the fief checks, the towers
        /// under attack do not add to the defense.
        /// </summary>
        public int NumberOfDoomedTowers()
        {
            if (AttackForce == null)
            {
                return 0; //Victory isn't possible without an attack force
            }
            else
            {
                if (DefenseForce == null)
                {
                    if (!subActions.Any(x => x.Type.Equals(ActionType.AttackResignBattle)))
                    {
                        return 0; //Victory isn't certain without a defense force (or if there's not a resignation action containing force data)
                    }
                }
                if (Type != ActionType.AttackTowers)
                {
                    return 0; //This only counts if you're attacking towers
                }
                if (BattleOutcome == CardType.BattleDefenderWins)
                {
                    return 0; //No victory possible if the defender wins
                }
                // If we've gotten here, then we know that some damage will have be done to the towers

                int defense = DefenseForce == null ? 0 : DefenseForce.CardOriginPairs.Count;

                // Example: 5 damage against 2 defending cards leaves 3, so a player with 4 towers
                // loses 3 and a player with 2 towers loses 2.
                return Math.Max(0, Math.Min(TargetPlayer.Towers.Count, AttackDamage() - defense));
            }
        }

        /// <summary>
        /// Cards the attacker has won. They count as placed only once a spoils-placement sub-action
        /// names them.
        /// </summary>
        private List<ICard> spoils;

        public ReadOnlyCollection<ICard> Spoils
        {
            get
            {
                return spoils.AsReadOnly();
            }
        }

        public void AddSpoils(ICard card)
        {
            spoils.Add(card);
        }

        /// <summary>
        /// Rebuilt on every read by scanning the sub-actions in order. It keeps only placed cards
        /// that are in the spoils list, so placed ransom cards are left out.
        /// </summary>
        public ReadOnlyCollection<ICard> PlacedSpoils
        {
            get
            {
                List<ICard> results = new List<ICard>();

                foreach (var action in subActions)
                {
                    if (action is ISpoilsPlacementSubAction && spoils.Contains(((ISpoilsPlacementSubAction)action).PlacedSpoil))
                    {
                        results.Add(((ISpoilsPlacementSubAction)action).PlacedSpoil);
                    }
                }
                return results.AsReadOnly();
            }
        }

        /// <summary>
        /// How many spoils the attacking force may place. It is zero before an attack force is
        /// chosen.
        /// </summary>
        public int PlaceableLimit
        {
            get
            {
                if (AttackForce == null)
                {
                    return 0;
                }
                else
                {
                    return AttackForce.NumberOfPropertiesForceCanSteal();
                }
            }
        }

        /// <summary>
        /// A spoil card must not be placed already and must fit under PlaceableLimit. A ransom card
        /// only needs to be unplaced, because the limit does not apply to ransom cards. A card in
        /// neither list is refused.
        /// </summary>
        public bool CanPlaceSpoil(ICard card)
        {
            if (Spoils.Contains(card))
            {
                // Example: with a limit of 2 and one spoil placed, 1 + 1 <= 2 allows one more;
                // once 2 are placed, the next is refused.
                if (PlacedSpoils.Count + 1 <= PlaceableLimit && !PlacedSpoils.Contains(card))
                {
                    return true;
                }
            }
            else if (RansomSpoils.Contains(card))
            {
                if (!PlacedRansomSpoils.Contains(card))
                {
                    return true;
                }
            }
            return false;
        }

        //-------------- Ransom Stuff for the Winner of the Battle

        private List<ICard> ransomSpoils;

        public ReadOnlyCollection<ICard> RansomSpoils
        {
            get
            {
                return ransomSpoils.AsReadOnly();
            }
        }

        /// <summary>
        /// Works like PlacedSpoils, but matches against the ransom list.
        /// </summary>
        public ReadOnlyCollection<ICard> PlacedRansomSpoils
        {
            get
            {
                List<ICard> results = new List<ICard>();

                foreach (var action in subActions)
                {
                    if (action is ISpoilsPlacementSubAction && ransomSpoils.Contains(((ISpoilsPlacementSubAction)action).PlacedSpoil))
                    {
                        results.Add(((ISpoilsPlacementSubAction)action).PlacedSpoil);
                    }
                }
                return results.AsReadOnly();
            }
        }

        public void AddRansomSpoils(ICard card)
        {
            ransomSpoils.Add(card);
        }

        // Linkable Properties and Methods
        private List<ISubAction> subActions;

        /// <summary>
        /// The ordered record of this attack's steps. The force, church and spoils properties above
        /// search it, so the order of AddSubAction calls matters.
        /// </summary>
        public ReadOnlyCollection<ISubAction> SubActions
        {
            get
            {
                return subActions.AsReadOnly();
            }
        }

        public void AddSubAction(ISubAction action)
        {
            subActions.Add(action);
        }

        /// <summary>
        /// The short keys must match those read in DecodeWithArchive. Both methods call the base
        /// class first.
        /// </summary>
        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);

            archive.EncodeBoolForKey("i", IsVikingAttack);
            archive.EncodeBoolForKey("a", AddsWhiteBead);
            archive.EncodeListForKey("sa", subActions);
            archive.EncodeListForKey("s", spoils);
            archive.EncodeListForKey("rs", ransomSpoils);
            archive.EncodeEncodableModelForKey("p", TargetPlayer);
            archive.EncodeEncodableModelForKey("f", TargetFief);
            archive.EncodeEncodableModelForKey("c", BattleCard);
        }

        /// <summary>
        /// The decoded models are separate instances until LinkWithMatch swaps them for the match's
        /// own objects, so linking must come after decoding.
        /// </summary>
        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);

            IsVikingAttack = archive.DecodeBoolForKey("i");
            AddsWhiteBead = archive.DecodeBoolForKey("a");
            subActions = archive.DecodeListForKey<ISubAction>("sa");
            spoils = archive.DecodeListForKey<ICard>("s");
            ransomSpoils = archive.DecodeListForKey<ICard>("rs");
            TargetPlayer = ((IPlayer)archive.DecodeEncodableModelForKey("p"));
            TargetFief = ((IFief)archive.DecodeEncodableModelForKey("f"));
            BattleCard = ((ICard)archive.DecodeEncodableModelForKey("c"));
        }

        /// <summary>
        /// Replaces every decoded reference with the matching live object from the match, using the
        /// linker.
        /// </summary>
        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);

            subActions = linker.FindSubActions(subActions);
            spoils = linker.FindCards(spoils);
            ransomSpoils = linker.FindCards(ransomSpoils);
            TargetPlayer = linker.FindPlayer(TargetPlayer);
            TargetFief = linker.FindFief(TargetFief);
            BattleCard = linker.FindCard(BattleCard);
        }

        /// <summary>
        /// Always true. The checks are made up front in PlayerCanAttack and PossibleActions.
        /// </summary>
        public override bool CanPerformAction()
        {
            return true;
        }

        /// <summary>
        /// Performing the attack only marks that a player has attacked this round. That mark sets
        /// AddsWhiteBead to false for any attack built afterwards in the same round.
        /// </summary>
        public override void PerformAction()
        {
            Match.Vikings.PlayerHasAttackedThisRound = true;
        }

        //Challenge Generation Code

        public static bool PlayerCanAttack(IMatch match, IPlayer attacker, bool isVikingAttack)
        {
            // You cannot mount an attack in the first round. 
            // In tournament rules you also cannot make an attack in the second round.
            if (!match.IsOneFullRoundOfTurnsCompleted() || (match.IsTournamentRules && !match.AreTwoFullRoundsOfTurnsCompleted()))
            {
                // Nobody may attack before one full round is over, or before two rounds under
                // tournament rules.
                return false;
            }
            // A Viking attack needs the Viking-control turn state and the attacker as current
            // player, and the force is mustered for the match's Vikings player rather than for the
            // attacker.
            if (isVikingAttack)
            {
                // Per rules, vikings can only attack in a royal/vikings turn.
                if (match.CurrentTurn().CurrentTurnState != TurnState.VikingPlayerControl)
                {
                    return false;
                }
                if (!match.CurrentPlayer().Equals(attacker))
                {
                    return false;
                }
                return VikingMilitaryForce.PlayerCanMusterForce(match, match.VikingsPlayer);
            }
            else
            {
                //Cannot attack out of turn
                if (!match.CurrentPlayer().Equals(attacker))
                {
                    return false;
                }
                // Per rules, can only attack in setup
                if (match.CurrentTurn().CurrentTurnState != TurnState.Idle)
                {
                    return false;
                }
                // A player can only do one main action per turn, whether it's edict trading/mercenaries or military.
                if (match.CurrentTurn().HasHadMainAction())
                {
                    // Any main action already taken this turn rules out an attack.
                    return false;
                }
                //Make sure we can put together an initial force
                return DukedomMilitaryForce.PlayerCanMusterForce(match, attacker);
            }
        }

        /// <summary>
        /// Checks an attack that is not a Viking attack.
        /// </summary>
        public static bool PlayerCanAttack(IMatch match, IPlayer attacker)
        {
            return PlayerCanAttack(match, attacker, false);
        }

        /// <summary>
        /// Lists every target open to an actor who may attack: a siege for each fief, a raid for
        /// each fief with properties, and one tower attack for each player who has towers. Example:
        /// a target with 2 fiefs, one of them holding properties, and 3 towers gives 2 sieges, 1
        /// raid and 1 tower attack.
        /// </summary>
        public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, bool isVikingAttack)
        {
            // You cannot mount an attack in the first round. 
            // In tournament rules you also cannot make an attack in the second round.
            if (!match.IsOneFullRoundOfTurnsCompleted() || (match.IsTournamentRules && !match.AreTwoFullRoundsOfTurnsCompleted()))
            {
                return new List<IOrtusAction>();
            }

            List<IOrtusAction> possibleActions = new List<IOrtusAction>();
            if (PlayerCanAttack(match, actor, isVikingAttack))
            {
                // Works on a copy so that removing the actor does not change match.LivingPlayers.
                // For a Viking attack the actor stays in the list, so the actor's own holdings
                // become targets.
                IList<IPlayer> players = new List<IPlayer>(match.LivingPlayers);
                if (!isVikingAttack)
                {
                    // A player does not target themselves.
                    players.Remove(actor);
                }
                foreach (IPlayer player in players)
                {
                    foreach (IFief fief in player.Fiefs)
                    {
                        possibleActions.Add(new AttackAction(match, actor, player, fief, ActionType.AttackSiege, isVikingAttack));

                        if (fief.Properties.Count > 0)
                        {
                            possibleActions.Add(new AttackAction(match, actor, player, fief, ActionType.AttackRaid, isVikingAttack));
                        }
                    }
                    if (player.Towers.Count > 0)
                    {
                        possibleActions.Add(new AttackAction(match, actor, player, null, ActionType.AttackTowers, isVikingAttack));
                    }
                }
            }
            return possibleActions;
        }

        public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor)
        {
            return PossibleActions(match, actor, false);
        }
    }
}
