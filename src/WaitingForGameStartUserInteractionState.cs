/*
 * Waits for the match intro animation with camera gestures turned off and with viking bag and deck
 * taps ignored. It subscribes to the intro-end event in SetUp and unsubscribes in TearDown. When
 * the event fires, it commits a set-up action for the match's first player.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class WaitingForGameStartUserInteractionState : BaseUserInteractionState
{
	public WaitingForGameStartUserInteractionState(UserInteractionBehaviour context) : base(context)
	{
	}

	public override void SetUp ()
	{
		MatchControllerBehavior.didEndIntroAnimation += HandleDidEndIntroAnimation;
		
		CameraBehavior.Instance.SetGesturesAllowed(false);
	}

	public override void TearDown ()
	{
		// Removing the handler here stops it from firing after this state has been left. Gestures
		// are also turned back on.
		MatchControllerBehavior.didEndIntroAnimation -= HandleDidEndIntroAnimation;
		
		CameraBehavior.Instance.SetGesturesAllowed(true);
	}
	
	protected virtual void HandleDidEndIntroAnimation()
	{
		IMatch match = Context.Match;
		// The set-up action is always built with Players[0] as its actor.
		SetUpGameAction setUpGameAction = new SetUpGameAction(match, match.Players[0]);
		
		MatchControllerBehavior.Instance.CommitAction(setUpGameAction);
	}
	
	public override void DidTapVikingsBagBehavior (VikingBagBehavior behavior)
	{
	}

	public override void DidTapDeckBehavior (IDeckBehavior deckBehavior)
	{
	}
}
