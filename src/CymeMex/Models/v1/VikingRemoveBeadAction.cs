/*
 * Handles the bead-removal step of the Vikings' turn. The constructor reads the Vikings' state at
 * that moment and records whether a player attacked this round, whether this step leaves the cup
 * empty, and whether the last bead should be animated. The copy constructor and the archive
 * methods carry these flags over unchanged. PerformAction removes a bead only when no attack
 * happened, so a true RemovedWhiteBead leaves the cup unchanged. The action is allowed only on the
 * Vikings' turn, before their army cards are drawn, while the turn waits for bead removal.
 */
namespace CymeMex.Models.v1 {
    using System;
    using System.Collections.Generic;
    
    [Serializable]
    public class VikingRemoveBeadAction : OrtusAction {
        public VikingRemoveBeadAction(IMatch match) 
            : base(match, match.Vikings.VikingPlayer, ActionType.VikingRemoveBead) {

            if (match.Vikings.PlayerHasAttackedThisRound) {
                RemovedWhiteBead = true;
            }
            
            // only one black bead is left on the cup
            if (match.Vikings.RemainingBeads() == 0 || 
                match.Vikings.RemainingBeads() == 1 && !match.Vikings.PlayerHasAttackedThisRound) {
                AllBeadsRemoved = true;
            } else {
                AllBeadsRemoved = false;
            }

            // Set whenever exactly one bead remains, even when no bead will actually be removed.
            if (match.Vikings.RemainingBeads() == 1) {
                ShouldAnimateLastBead = true;
            }
        }
        
        public VikingRemoveBeadAction(IMatch match, VikingRemoveBeadAction other) 
            : base(match, other) {

			RemovedWhiteBead = other.RemovedWhiteBead;
            AllBeadsRemoved = other.AllBeadsRemoved;
            ShouldAnimateLastBead = other.ShouldAnimateLastBead;
        }

        public VikingRemoveBeadAction(ModelArchive archive)
            : base(archive) {
            
        }

        public bool RemovedWhiteBead { get; set; }
        public bool AllBeadsRemoved { get; set; }
        public bool ShouldAnimateLastBead { get; set; }
        
        public override void EncodeWithArchive(ModelArchive archive) {
            base.EncodeWithArchive(archive);
            archive.EncodeBoolForKey("r", RemovedWhiteBead);
            archive.EncodeBoolForKey("a", AllBeadsRemoved);
            archive.EncodeBoolForKey("s", ShouldAnimateLastBead);
        }
        
        public override void DecodeWithArchive(ModelArchive archive) {
            base.DecodeWithArchive(archive);
            RemovedWhiteBead = archive.DecodeBoolForKey("r");
            AllBeadsRemoved = archive.DecodeBoolForKey("a");
            ShouldAnimateLastBead = archive.DecodeBoolForKey("s");
        }

        public override bool CanPerformAction() {
            return CanPerformAction(Match);
        }
        
        public static bool CanPerformAction(IMatch match) {
            // is it the vikings turn?
            if (!match.CurrentPlayer().Equals(match.VikingsPlayer)) {
                return false;
            }

            // have the army cards been drawn?
            if (match.Vikings.HaveDrawnArmyCards) {
            	return false;
            } 
            
            // is the current turn in the correct state?
            if (match.CurrentTurn().CurrentTurnState != TurnState.VikingsWaitingForBeadRemoval) {
                return false;
            }
            
            return true;
        }
        
        public override void PerformAction() {
            if (!RemovedWhiteBead) {
                Match.Vikings.RemoveBead();
            }
        }
        
        public static List<IOrtusAction> PossibleActions(IMatch match) {
            List<IOrtusAction> possibleActions = new List<IOrtusAction>();
            if (VikingRemoveBeadAction.CanPerformAction(match)) {
                possibleActions.Add(new VikingRemoveBeadAction(match));
            }
            return possibleActions;
        }
    }
}
