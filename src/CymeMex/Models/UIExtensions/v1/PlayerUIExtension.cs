/*
 * Extends IPlayer with a check that is true only when the match has a current joust and the
 * player's tilter pair has an origin whose wrapped location equals GameLocation.Hand. A missing
 * joust, pair or origin gives false.
 */
using CymeMex.Models.v1;

namespace CymeMex.Models.UIExtensions.v1 {
    public static class PlayerUIExtension 
    {
        public static bool IsJoustPokerHandFaceDownForMatch(this IPlayer player, IMatch match) {
            IJoustParentAction currentJoustAction = match.CurrentJoustAction();
            if (currentJoustAction != null) {
                CardOriginPair tilterAndOrigin = currentJoustAction.JoustModel.TilterOriginPairForPlayer(player);
                if (tilterAndOrigin != null && tilterAndOrigin.Origin != null && tilterAndOrigin.Origin.WrappedLocation.Equals(GameLocation.Hand)) {
                    return true;
                }
            }

            return false;
        }
    }
}
