using CymeMex.Models.v1;

/// This class represents the Spoils state specific for Tutorial World.
///
/// @see AttackSpoilsPlacementUserInteractionState
///


public class TutorialAttackSpoilsPlacementUserInteractionState : TutorialSpoilsPlacementUserInteractionState
{
	/// <summary>
	/// Sets the attack header and then runs the shared tutorial spoils setup.
	/// </summary>
	public TutorialAttackSpoilsPlacementUserInteractionState(UserInteractionBehaviour context) : 
        base(context)
	{
		
	}
	
	public override void SetUp()
	{
		// The cast assumes the parent action is an attack; any other type throws here.
		IAttackAction attackAction = (IAttackAction)this.ParentAction;
		
		// Set state label
		if (this.Context.Match.CurrentPlayer().Equals(attackAction.Actor))
		{
			SetStateLabelText("Claim Spoils", InGameFlourishState.Attack);
		}
		else
		{
			SetStateLabelText("Claim Spoils", InGameFlourishState.Attack);
		}
		
		// The base setup runs after the label is set.
		base.SetUp();
	}	
}
