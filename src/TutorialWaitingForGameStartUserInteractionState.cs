/*
 * Keeps the base waiting behaviour, but when the intro animation ends it commits the first
 * mandatory tutorial action instead of building a game set-up action.
 */
using CymeMex.Models.v1;

public class TutorialWaitingForGameStartUserInteractionState : WaitingForGameStartUserInteractionState 
{
	public TutorialWaitingForGameStartUserInteractionState(UserInteractionBehaviour context) : base(context)
	{
	}
	
	public override void SetUp()
	{
		base.SetUp();
	}
	
	public override void TearDown()
	{
		base.TearDown();
	}
	
	protected override void HandleDidEndIntroAnimation()
	{
		CommitAction(MandatoryActions()[0]);
	}
}
