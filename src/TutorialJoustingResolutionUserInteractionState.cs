/// <summary>
/// Tutorial spoils placement used after a joust; it sets the Claim Spoils label for the joust
/// flourish, then runs the base set-up.
/// </summary>
public class TutorialJoustingResolutionUserInteractionState : TutorialSpoilsPlacementUserInteractionState
{
    public TutorialJoustingResolutionUserInteractionState(UserInteractionBehaviour context)
        : base(context)
    {
    }
    
    public override void SetUp()
    {
        SetStateLabelText("Claim Spoils", InGameFlourishState.Joust);
        
        base.SetUp();
    }
}
