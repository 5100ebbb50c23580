/*
 * Runs one attack as a state machine over TurnState values. The phases go from attacker force
 * selection through defender force selection, the battle card, an optional church decision and
 * ransoms, then attacker damage, defender damage and spoils placement. Each commit logs the action
 * as a sub-action of AttackAction. A per-state handler then checks the action's type, moves State
 * forward and hands activePlayer to whoever must act next. NextAction offers moves that need no
 * player choice, and EnforcedAction builds a default move for the active player; when the battle
 * ends, the handlers swap Turn.CurrentStateObject for an IdleTurnState or FinishedTurnState.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class AttackTurnState : ITurnState, IModelArchivable
    {
        /// <summary>
        /// Whoever must act in the current phase, which is what ActivePlayer reports. It starts as
        /// the attacker and is reassigned by the commit handlers as the phase changes.
        /// </summary>
        private IPlayer activePlayer;

        /// <summary>
        /// The attack being resolved: it supplies the forces, battle outcome, spoils lists and the
        /// sub-action log that CommitAction appends to.
        /// </summary>
        public IAttackAction AttackAction;

        public AttackTurnState(IMatch match, IMutableTurn turn, IAttackAction attackAction)
        {
            Match = match;
            Turn = turn;
            AttackAction = attackAction;
            // Every attack begins at attacker force selection with the attacker active.
            State = TurnState.BattleWaitingForAttackForceSelection;
            activePlayer = attackAction.Actor;
        }

        /// <summary>
        /// Leaves every member unset; within this class only DecodeWithArchive fills them from an
        /// archive.
        /// </summary>
        public AttackTurnState(ModelArchive archive)
        {
        }

        public IMatch Match {get;set;}
        public IMutableTurn Turn {get;set;}

        public TurnState State {get;set;}

        public void EncodeWithArchive(ModelArchive archive)
        {
            // State is written as its enum name and parsed back by name, so renaming a TurnState
            // member stops older archives from decoding. The keys here must match the ones read in
            // DecodeWithArchive.
            archive.EncodeStringForKey("s", State.ToString());
            archive.EncodeEncodableModelForKey("m", Match);
            archive.EncodeEncodableModelForKey("t", Turn);
            archive.EncodeEncodableModelForKey("p", activePlayer);
            archive.EncodeEncodableModelForKey("a", AttackAction);
        }

        public void DecodeWithArchive(ModelArchive archive)
        {
            State = (TurnState)Enum.Parse(typeof(TurnState), archive.DecodeStringForKey("s"));
            Match = (IMatch)archive.DecodeEncodableModelForKey("m");
            Turn = (IMutableTurn)archive.DecodeEncodableModelForKey("t");
            activePlayer = (IPlayer)archive.DecodeEncodableModelForKey("p");
            AttackAction = (IAttackAction)archive.DecodeEncodableModelForKey("a");
        }

        public bool EnforcesActivePlayer
        {
            get { return true; }
        }
        
        public IPlayer ActivePlayer
        {
            get { return activePlayer; }
        }

        private bool AllRansomSpoilsHaveBeenPlaced()
        {
            // Compares counts, not membership: true once as many ransom cards are placed as exist,
            // so with zero ransom spoils it is already true.
            return AttackAction.PlacedRansomSpoils.Count >= AttackAction.RansomSpoils.Count;
        }

        private bool PlaceableLimitHasBeenReached()
        {
            // True once PlacedSpoils reaches PlaceableLimit, for example 2 placed with a limit of
            // 2.
            return AttackAction.PlacedSpoils.Count >= AttackAction.PlaceableLimit;
        }

        private bool AllSpoilsHaveBeenPlaced()
        {
            return AttackAction.PlacedSpoils.Count >= AttackAction.Spoils.Count;
        }

        private List<ICard> RemainingSpoils()
        {
            var remaining = new List<ICard>();
            // Keeps the order of Spoils and drops cards already in PlacedSpoils; with 4 spoils and
            // 2 placed, 2 remain.
            foreach(var card in AttackAction.Spoils)
            {
                if (!AttackAction.PlacedSpoils.Contains(card))
                    remaining.Add(card);
            }
            return remaining;
        }

        /// <summary>
        /// Returns a move needing no player choice in the current phase, or the enforced move if
        /// the active player has forfeited, or null to wait for input.
        /// </summary>
        public IOrtusAction NextAction()
        {
            // For a Viking attack, the attacker's force selection is generated here instead of
            // waiting for a player.
            if (State == TurnState.BattleWaitingForAttackForceSelection
                && AttackAction.IsVikingAttack)
                return new MilitaryForceSelectionAction(Match, AttackAction.Actor, AttackAction, true);

            if (State == TurnState.BattleWaitingForSpoilsPlacement) {
                // Once all ransom cards are placed and the placeable limit is met, leftover spoils
                // are offered for discard. Example: 4 spoils, limit 2, 2 placed gives a 2-card
                // discard. With nothing left, control falls through to the forfeit check at the
                // end.
                if (AllRansomSpoilsHaveBeenPlaced()
                    && PlaceableLimitHasBeenReached()) {
                    var cards = RemainingSpoils();
                    if (cards.Count > 0)
                        return new SpoilsDiscardCardsAction(Match, activePlayer, (ISpoilsPlacementParentAction)AttackAction, cards);
                }
                else {
                    // Otherwise an automatic fief placement is tried before an automatic property
                    // placement; if neither applies, control falls through.
                    if (SpoilsAddFiefAction.IsActionAutomatic(AttackAction))
                        return SpoilsAddFiefAction.AutomaticAction(activePlayer, AttackAction);
                    if (SpoilsAddPropertyAction.IsActionAutomatic(activePlayer, AttackAction))
                        return SpoilsAddPropertyAction.AutomaticAction(activePlayer, AttackAction);
                }
            }
            else if (State == TurnState.BattleWaitingForBattleCard) {
                // The battle card is drawn for the defender. The draw is told whether anyone holds
                // church control, which CommitActionInAttackBattleCard also checks before entering
                // the church phase.
                return new DrawBattleCardAction(Match, AttackAction.TargetPlayer, AttackAction) {ChurchControllerExists = Match.PlayerWithChurchControl() != null};
            }
            else if (State==TurnState.BattleDefenseDamageResolution
                     || State == TurnState.BattleAttackDamageResolution) {
                // The damage dealer follows the phase, not activePlayer: Actor assigns attacker
                // damage and TargetPlayer assigns defender damage. The assignment is pre-filled
                // with the required damage before deciding whether to return it.
                var attacking = State == TurnState.BattleAttackDamageResolution;
                var damageDealer = attacking ? AttackAction.Actor : AttackAction.TargetPlayer;
                var action = new MilitaryDamageAssignmentAction(Match, damageDealer, AttackAction, attacking);
                action.DamageAssignment.AutoAssignRequiredDamage(false);
                
                // handle instant time loss scenarios
                if (Match.LivingPlayers.Count == 2
                    && AttackAction.TargetPlayer.Fiefs.Count == 1
                    && ((AttackAction)AttackAction).AttackedFiefIsDoomed()) {
                    // With two living players and the defender on its last fief, which this attack
                    // dooms, the pre-filled assignment is returned at once, with no
                    // predetermination check.
                    return action;
                }
                
                // A fully predetermined assignment is returned flagged IsOnlyAutomaticRemotely;
                // otherwise the phase waits for the player's choice.
                if (action.DamageAssignment.IsDamagePredetermined()) {
                    action.IsOnlyAutomaticRemotely = true;
                    return action;
                }
                
            }

            // When nothing automatic applies, a forfeited active player gets EnforcedAction's
            // default move.
            return activePlayer.HasForfeitedThisTurn ? EnforcedAction() : null;
        }
        /// <summary>
        /// Builds the default move for activePlayer in the current phase; a state not listed here
        /// throws.
        /// </summary>
        public IOrtusAction EnforcedAction()
        {
            IOrtusAction action = null;

            switch (State)
            {
                case TurnState.BattleWaitingForAttackForceSelection:
                    action = new ForcedCancelAttackAction(Match, activePlayer, AttackAction);
                    break;
                case TurnState.BattleWaitingForDefenseForceSelection:
                    action = new ResignMilitaryBattleAction(Match, activePlayer, AttackAction);
                    break;
                // No enforced move here; NextAction returns the draw whenever this state is
                // current.
                case TurnState.BattleWaitingForBattleCard:
                    break;
                case TurnState.BattleWaitingForChurchDecides:
                    action = new ChurchDecidesAction(Match, activePlayer, AttackAction, CardType.BattleNormal);
                    break;
                case TurnState.BattleWaitingForAttackerRansom:
                    action = new MilitaryRansomAction(Match, activePlayer, AttackAction);
                    break;
                // For a Viking attack whose assignment belongs to the attacker, the forced Viking
                // assignment is used. Every other case auto-assigns with false, while defense
                // damage below passes true.
                case TurnState.BattleAttackDamageResolution:
                    action = new MilitaryDamageAssignmentAction(Match, activePlayer, AttackAction, true);
                    var assignment = ((MilitaryDamageAssignmentAction)action).DamageAssignment as DamageAssignment;
                    if (AttackAction.IsVikingAttack
                        && assignment.IsAttackerDamageAssignment)
                        assignment.ForceVikingDamageAssignment();
                    else
                        assignment.AutoAssignRequiredDamage(false);
                    break;
                case TurnState.BattleWaitingForDefenderRansom:
                    action = new MilitaryRansomAction(Match, activePlayer, AttackAction);
                    break;
                case TurnState.BattleDefenseDamageResolution:
                    action = new MilitaryDamageAssignmentAction(Match, activePlayer, AttackAction, false);
                    ((MilitaryDamageAssignmentAction) action).DamageAssignment.AutoAssignRequiredDamage(true);
                    break;
                case TurnState.BattleWaitingForSpoilsPlacement:
                    // Ransom spoils come first: while any ransom card is unplaced, the first
                    // unplaced one in RansomSpoils order is placed.
                    if (AttackAction.PlacedRansomSpoils.Count != AttackAction.RansomSpoils.Count
                        && AttackAction.RansomSpoils.Count > 0)
                    {
                        var card = SafeLinq.FirstOrDefault(SafeLinq.Where(AttackAction.RansomSpoils, x => !AttackAction.PlacedRansomSpoils.Contains(x)), null);
                        // A fief anchor card becomes a new fief; any other card is added as
                        // property to the active player's first fief.
                        if (card.Type.IsFiefAnchorCardType())
                            action = new SpoilsAddFiefAction(Match, activePlayer, card, (ISpoilsPlacementParentAction)AttackAction);
                        else
                            action = new SpoilsAddPropertyAction(Match, activePlayer, card, activePlayer.Fiefs[0], (ISpoilsPlacementParentAction)AttackAction);
                    }
                    else if (AttackAction.PlacedSpoils.Count != AttackAction.PlaceableLimit)
                    {
                        // After ransom, ordinary spoils are placed one per call in Spoils order
                        // until PlacedSpoils matches PlaceableLimit.
                        var card = SafeLinq.FirstOrDefault(SafeLinq.Where(AttackAction.Spoils, x => !AttackAction.PlacedSpoils.Contains(x)), null);
                        if (card.Type.IsFiefAnchorCardType())
                            action = new SpoilsAddFiefAction(Match, activePlayer, card, (ISpoilsPlacementParentAction)AttackAction);
                        else
                            action = new SpoilsAddPropertyAction(Match, activePlayer, card, activePlayer.Fiefs[0], (ISpoilsPlacementParentAction)AttackAction);
                    }
                    else {
                        // With the limit met, every unplaced spoil goes into a single discard
                        // action.
                        action = new SpoilsDiscardCardsAction(Match, activePlayer, (ISpoilsPlacementParentAction)AttackAction, SafeLinq.ToList(SafeLinq.Where(AttackAction.Spoils, x => !AttackAction.PlacedSpoils.Contains(x))));    
                    }
                    break;
                default:
                    throw new Exception("Unhandled state detected trying to commit enforced action in " + State);
            }

            return action;
        }

        

        public void CommitAction(IOrtusAction action)
        {
            // Forfeit declarations and no-draw end turns go on the turn, not into the attack, and
            // leave State and activePlayer untouched.
            if (action is ForfeitDeclarationAction
                || action is EndTurnNoDrawAction) {
                Turn.AddAction(action);
                return;
            }
            
            // Any other action must be an ISubAction. It is logged on the attack before its phase
            // handler checks the type, so an action whose handler throws is already logged.
            AttackAction.AddSubAction((ISubAction) action);
            // Handlers either advance State and activePlayer or, when the battle ends, replace
            // Turn.CurrentStateObject themselves. Only the forced-cancel path sets State to Idle,
            // which the check after the switch turns into an IdleTurnState.
            switch (State)
            {
                case TurnState.BattleWaitingForAttackForceSelection:
                    CommitActionInAttackForceSelection(action);
                    break;
                case TurnState.BattleWaitingForDefenseForceSelection:
                    CommitActionInDefenseForceSelection(action);
                    break;
                case TurnState.BattleWaitingForBattleCard:
                    CommitActionInAttackBattleCard(action);
                    break;
                case TurnState.BattleWaitingForChurchDecides:
                    CommitActionInWaitingForChurchDecides(action);
                    break;
                case TurnState.BattleWaitingForAttackerRansom:
                    CommitActionInAttackerRansom(action);
                    break;
                case TurnState.BattleAttackDamageResolution:
                    CommitActionInAttackDamageResolution(action);
                    break;
                case TurnState.BattleWaitingForDefenderRansom:
                    CommitActionInDefenderRansom(action);
                    break;
                case TurnState.BattleDefenseDamageResolution:
                    CommitActionInDefenseDamageResolution(action);
                    break;
                case TurnState.BattleWaitingForSpoilsPlacement:
                    CommitActionInWaitingForSpoilsPlacement(action);
                    break;
                default:
                    throw new Exception("You have entered an unhandled state " + State);
            }

            // If committing an action transitions to the idle state, return to the idle turn state
            if (State == TurnState.Idle)
                Turn.CurrentStateObject = new IdleTurnState(Match, Turn);
        }

        /// <summary>
        /// After the attacker picks a force, the defender picks next. A forced cancel ends the
        /// attack with State Idle, and control returns to the attacker.
        /// </summary>
        private void CommitActionInAttackForceSelection(IOrtusAction action)
        {
            if (action is MilitaryForceSelectionAction) {
                State = TurnState.BattleWaitingForDefenseForceSelection;
                activePlayer = AttackAction.TargetPlayer;
            }
            else if (action is ForcedCancelAttackAction) {
                State = TurnState.Idle;
                activePlayer = AttackAction.Actor;
            }
            else {
                throw new ArgumentException("Attempting to commit action of the wrong type " + action);
            }
        }

        /// <summary>
        /// After the defender picks a force, the defender draws the battle card. Resigning skips
        /// the card and goes straight to attacker damage.
        /// </summary>
        private void CommitActionInDefenseForceSelection(IOrtusAction action)
        {
            if (action is MilitaryForceSelectionAction) {
                State = TurnState.BattleWaitingForBattleCard;
                activePlayer = AttackAction.TargetPlayer;
            }
            else if (action is ResignMilitaryBattleAction) {
                State = TurnState.BattleAttackDamageResolution;
                activePlayer = AttackAction.Actor;
            }
            else {
                throw new ArgumentException("Attempting to commit action of the wrong type " + action);
            }
        }

        /// <summary>
        /// The drawn card chooses the branch. A church-decides card goes to the church controller
        /// only if one exists. A defender-wins card goes to the attacker's ransom when ransom is
        /// allowed. Anything else, including church-decides with no controller, goes to attacker
        /// damage.
        /// </summary>
        private void CommitActionInAttackBattleCard(IOrtusAction action)
        {
            if (action is DrawBattleCardAction) {
                var drawBattleCardAction = (DrawBattleCardAction) action;
                var churchController = Match.PlayerWithChurchControl();
                if (drawBattleCardAction.DrawnCard.Type == CardType.BattleChurchDecides && churchController != null)
                {
                    State= TurnState.BattleWaitingForChurchDecides;
                    activePlayer = churchController;
                }
                else if (drawBattleCardAction.DrawnCard.Type == CardType.BattleDefenderWins
                         && AttackAction.AllowsRansom())
                {
                    State = TurnState.BattleWaitingForAttackerRansom;
                    activePlayer = AttackAction.Actor;
                }
                else
                {
                    State = TurnState.BattleAttackDamageResolution;
                    activePlayer = AttackAction.Actor;
                }
            }
            else {
                throw new ArgumentException("Attempting to commit action of the wrong type " + action);
            }
        }

        /// <summary>
        /// The church's chosen outcome card is handled like a drawn card, without the church
        /// branch.
        /// </summary>
        private void CommitActionInWaitingForChurchDecides(IOrtusAction action)
        {
            if (action is ChurchDecidesAction) {
                var churchDecidesAction = (ChurchDecidesAction) action;
                if (churchDecidesAction.BattleOutcomeCard.Type == CardType.BattleDefenderWins
                    && AttackAction.AllowsRansom())
                {
                    State = TurnState.BattleWaitingForAttackerRansom;
                    activePlayer = AttackAction.Actor;
                }
                else
                {
                    State = TurnState.BattleAttackDamageResolution;
                    activePlayer = AttackAction.Actor;
                }
            }
            else {
                throw new ArgumentException("Attempting to commit action of the wrong type " + action);
            }
        }

        /// <summary>
        /// After attacker damage, an attacker win with ransom allowed gives the defender a ransom
        /// step; otherwise the defender assigns damage. Either way TargetPlayer acts next.
        /// </summary>
        private void CommitActionInAttackDamageResolution(IOrtusAction action)
        {
            if (action is MilitaryDamageAssignmentAction) {
                if (AttackAction.BattleOutcome == CardType.BattleAttackWins && AttackAction.AllowsRansom())
                {
                    State = TurnState.BattleWaitingForDefenderRansom;
                    activePlayer = AttackAction.TargetPlayer;
                }
                else
                {
                    State = TurnState.BattleDefenseDamageResolution;
                    activePlayer = AttackAction.TargetPlayer;
                }
            }
            else {
                throw new ArgumentException("Attempting to commit action of the wrong type " + action);
            }
        }

        /// <summary>
        /// A defender win with ransom spoils makes the defender place them. An attacker win with
        /// ransom spoils, or a force able to steal with spoils present, makes the attacker place
        /// them. With nothing to place the battle ends: a Viking main player's turn finishes, a
        /// living main player returns to idle, and otherwise the turn finishes.
        /// </summary>
        private void CommitActionInDefenseDamageResolution(IOrtusAction action)
        {
            if (action is MilitaryDamageAssignmentAction) {
                if (AttackAction.BattleOutcome == CardType.BattleDefenderWins && AttackAction.RansomSpoils.Count > 0)
                {
                    State = TurnState.BattleWaitingForSpoilsPlacement;
                    activePlayer = AttackAction.TargetPlayer;
                }
                else if ((AttackAction.BattleOutcome == CardType.BattleAttackWins && AttackAction.RansomSpoils.Count > 0) ||
                    (AttackAction.AttackForce.NumberOfPropertiesForceCanSteal() > 0 && AttackAction.Spoils.Count > 0))
                {
                    State = TurnState.BattleWaitingForSpoilsPlacement;
                    activePlayer = AttackAction.Actor;
                }
                else
                {
                    if (Turn.MainPlayer.IsVikingPlayer) {
                        Turn.CurrentStateObject = new FinishedTurnState(Match, Turn);
                    }
                    else if (Match.LivingPlayers.Contains(Turn.MainPlayer))
                    {
                        Turn.CurrentStateObject = new IdleTurnState(Match, Turn);
                    }
                    else {
                        Turn.CurrentStateObject = new FinishedTurnState(Match, Turn);
                    }                    
                }
            }
            else {
                throw new ArgumentException("Attempting to commit action of the wrong type " + action);
            }
        }

        /// <summary>
        /// The attacker's ransom step leads into attacker damage.
        /// </summary>
        private void CommitActionInAttackerRansom(IOrtusAction action)
        {
            if (action is MilitaryRansomAction) {
                State = TurnState.BattleAttackDamageResolution;
                activePlayer = AttackAction.Actor;
            }
            else {
                throw new ArgumentException("Attempting to commit action of the wrong type " + action);
            }
        }

        /// <summary>
        /// The defender's ransom step leads into defender damage.
        /// </summary>
        private void CommitActionInDefenderRansom(IOrtusAction action)
        {
            if (action is MilitaryRansomAction) {
                State = TurnState.BattleDefenseDamageResolution;
                activePlayer = AttackAction.TargetPlayer;
            }
            else {
                throw new ArgumentException("Attempting to commit action of the wrong type " + action);
            }
        }

        /// <summary>
        /// A placement keeps the phase open until all ransom and ordinary spoils are placed by
        /// count, so 1 of 1 ransom and 3 of 3 spoils ends the battle. A discard needs all ransom
        /// cards placed and ends the battle whatever spoils remain, using the same ending rule as
        /// defender damage resolution.
        /// </summary>
        private void CommitActionInWaitingForSpoilsPlacement(IOrtusAction action)
        {
            if (action is ISpoilsPlacementSubAction)
            {
                if (AllRansomSpoilsHaveBeenPlaced() && AllSpoilsHaveBeenPlaced())
                {
                    if (Turn.MainPlayer.IsVikingPlayer) {
                        Turn.CurrentStateObject = new FinishedTurnState(Match, Turn);
                    }
                    else if (Match.LivingPlayers.Contains(Turn.MainPlayer)) {
                        Turn.CurrentStateObject = new IdleTurnState(Match, Turn);
                    }
                    else {
                        Turn.CurrentStateObject = new FinishedTurnState(Match, Turn);
                    }
                }
            }
            else if (action is SpoilsDiscardCardsAction)
            {
                if (!AllRansomSpoilsHaveBeenPlaced())
                    throw new Exception("Attempting to SpoilsDiscardCards action while there are still Ransom spoils to place");

                if (Turn.MainPlayer.IsVikingPlayer) {
                    Turn.CurrentStateObject = new FinishedTurnState(Match, Turn);
                }
                else if (Match.LivingPlayers.Contains(Turn.MainPlayer)) {
                    Turn.CurrentStateObject = new IdleTurnState(Match, Turn);
                }
                else {
                    Turn.CurrentStateObject = new FinishedTurnState(Match, Turn);
                }
            }
            else {
                throw new ArgumentException("Attempting to commit action of the wrong type " + action);
            }
        }
    }
}
