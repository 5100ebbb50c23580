/*
 * Reuses the spoils placement state at the end of a joust; it only sets the label to "Claim
 * Spoils" with the joust flourish.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class JoustingResolutionUserInteractionState : SpoilsPlacementUserInteractionState {

	public JoustingResolutionUserInteractionState(UserInteractionBehaviour context) : base(context) {}

	public override void SetUp() {
		SetStateLabelText("Claim Spoils", InGameFlourishState.Joust);
	}
}
