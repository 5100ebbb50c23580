/*
 * Shows the Claim Spoils label for spoils placement after an attack, then runs the shared SetUp of
 * SpoilsPlacementUserInteractionState.
 */
using CymeMex.Utilities.Shared;
using CymeMex.Models.v1;

public class AttackSpoilsPlacementUserInteractionState : SpoilsPlacementUserInteractionState 
{
    public AttackSpoilsPlacementUserInteractionState(UserInteractionBehaviour context) : base(context)
    {

    }

    public override void SetUp() 
    {
        // ParentAction is hard cast, so this state only works under an attack action; both
        // branches below set the same label.
        IAttackAction action = (IAttackAction)ParentAction;

        if (Context.Match.CurrentPlayer().Equals(action.Actor)) 
        {
            SetStateLabelText("Claim Spoils", InGameFlourishState.Attack);
        }
        else 
        {
            SetStateLabelText("Claim Spoils", InGameFlourishState.Attack);
        }

        base.SetUp();
    }
}
