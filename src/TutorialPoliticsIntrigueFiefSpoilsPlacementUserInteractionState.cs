/// <summary>
/// Tutorial spoils placement for politics intrigue on a fief; it labels the step Claim Spoils under
/// the politics flourish before the base set-up runs.
/// </summary>
public class TutorialPoliticsIntrigueFiefSpoilsPlacementUserInteractionState : TutorialSpoilsPlacementUserInteractionState
{
    public TutorialPoliticsIntrigueFiefSpoilsPlacementUserInteractionState(UserInteractionBehaviour context)
        : base(context)
    {
    }
    
    public override void SetUp()
    {
        SetStateLabelText("Claim Spoils", InGameFlourishState.Politics);
        
        base.SetUp();
    }
}
