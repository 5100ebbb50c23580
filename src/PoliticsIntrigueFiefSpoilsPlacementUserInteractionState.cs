/// <summary>
/// Spoils placement after an Intrigue on a fief, differing only in showing "Claim Spoils" with the
/// politics flourish.
/// </summary>
public class PoliticsIntrigueFiefSpoilsPlacementUserInteractionState : SpoilsPlacementUserInteractionState {

    public PoliticsIntrigueFiefSpoilsPlacementUserInteractionState(UserInteractionBehaviour context) : base(context) { }

    public override void SetUp() {
        this.SetStateLabelText("Claim Spoils", InGameFlourishState.Politics);
    }
}
