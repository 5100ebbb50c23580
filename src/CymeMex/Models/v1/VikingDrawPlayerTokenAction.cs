/*
 * Lets the Vikings' turn decide which player controls the Vikings: PerformAction stores the player
 * returned by the Vikings' random token draw in the public vikingsController field. The chosen
 * player is archived and relinked through the match linker. The copy constructor finds the same
 * player by GUID in the target match, so the copy never holds a player object from another match.
 * PossibleActions offers a single instance when the static CanPerformAction holds.
 */
namespace CymeMex.Models.v1 {
    using System;
    using System.Collections.Generic;
    using CymeMex.Utilities.Shared;
    
    [Serializable]
    public class VikingDrawPlayerTokenAction : OrtusAction {
        public IPlayer vikingsController;
        
        /// <summary>
        /// No controller is chosen here; vikingsController stays null until PerformAction or
        /// decoding sets it.
        /// </summary>
        public VikingDrawPlayerTokenAction(IMatch match) 
            : base(match, match.Vikings.VikingPlayer, ActionType.VikingDrawPlayerToken) {
            
        }
        
        public VikingDrawPlayerTokenAction(IMatch match, VikingDrawPlayerTokenAction other) 
            : base(match, other) {
            if (other.vikingsController != null) {
                // If no player in the given match has that GUID, the field ends up null.
                vikingsController = match.Players.FirstOrDefault(x => x.GUID.Equals(other.vikingsController.GUID));
            }
        }

        public VikingDrawPlayerTokenAction(ModelArchive archive)
            : base(archive) {
            
        }

        public override void EncodeWithArchive(ModelArchive archive) {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("v", vikingsController);
        }
        
        public override void DecodeWithArchive(ModelArchive archive) {
            base.DecodeWithArchive(archive);
            vikingsController = (IPlayer)archive.DecodeEncodableModelForKey("v");
        }
        
        public override void LinkWithMatch(MatchLinker linker) {
            base.LinkWithMatch(linker);
            vikingsController = linker.FindPlayer(vikingsController);
        }

        public override bool CanPerformAction() {
            return CanPerformAction(Match);
        }
        
        /// <summary>
        /// Unlike the card draw, this also requires that the Vikings can muster a force, and it
        /// expects the VikingsWaitingForTokenDraw state; any failed check returns false.
        /// </summary>
        public static bool CanPerformAction(IMatch match) {
            // is it the vikings turn?
            if (!match.CurrentPlayer().Equals(match.VikingsPlayer)) {
                return false;
            }
            
            // have the remaining beads been removed?
            if (match.Vikings.RemainingBeads() > 0) {
                return false;
            }
            
            // can the vikings muster a force?
            if (!VikingMilitaryForce.PlayerCanMusterForce(match, match.VikingsPlayer)) {
                return false;
            }
            
            // is the current turn in the correct state?
            if (match.CurrentTurn().CurrentTurnState != TurnState.VikingsWaitingForTokenDraw) {
                return false;
            }
            
            return true;
        }
        
        public override void PerformAction() {
            vikingsController = Match.Vikings.PlayerForRandomTokenDraw();
        }
        
        public static List<IOrtusAction> PossibleActions(IMatch match) {
            List<IOrtusAction> possibleActions = new List<IOrtusAction>();
            if (VikingDrawPlayerTokenAction.CanPerformAction(match)) {
                possibleActions.Add(new VikingDrawPlayerTokenAction(match));
            }
            return possibleActions;
        }
    }
}
