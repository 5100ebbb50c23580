/*
 * Tutorial Viking token draw that sets the Vikings' controller to a preset player instead of
 * drawing at random; it needs the base conditions and a non-null player.
 */
namespace CymeMex.Models.v1 {
    using System;

    [Serializable]
    public class TutorialVikingDrawPlayerTokenAction : VikingDrawPlayerTokenAction {
        private IPlayer winningPlayer;
        public TutorialVikingDrawPlayerTokenAction(IMatch match, IPlayer winningPlayerToken)
            : base(match) {
            winningPlayer = winningPlayerToken;
        }

        public TutorialVikingDrawPlayerTokenAction(ModelArchive archive)
            : base(archive) {
            
        }

        public override void PerformAction() {
            vikingsController = winningPlayer;
        }

        public override bool CanPerformAction () {
            return base.CanPerformAction() && winningPlayer != null;
        }
    }
}
