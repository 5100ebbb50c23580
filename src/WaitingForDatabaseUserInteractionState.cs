/*
 * Polls the database manager for pending IO by re-scheduling itself every WaitTimeInSeconds
 * through the animation action manager. Once no IO is pending, it asks the match controller for
 * the next interaction state. If ShouldForceWaitingForServer is set, it assigns the another-player
 * state instead. It then sets HasUpdatedTheUIS.
 */
using CymeMex.Client.Database.Managers;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class WaitingForDatabaseUserInteractionState : BaseUserInteractionState
{
	private static float WaitTimeInSeconds = 0.1f;
	
	public bool ShouldForceWaitingForServer { get; set; }
	
	public bool HasUpdatedTheUIS { get; set; }

	public WaitingForDatabaseUserInteractionState(UserInteractionBehaviour context) : base(context)
	{
	}

	public override void SetUp ()
	{
		CheckDatabaseActivity();
	}

	public override void TearDown ()
	{
	}

	public override string TutorialText
	{
		get
		{
			return string.Empty;
		}
	}

	private void CheckDatabaseActivity()
	{
		if (DatabaseManagerBehavior.Instance.WaitingOnDatabaseIO())
		{
			// The scheduled action calls this method again, so polling repeats at 0.1 second
			// intervals until the database reports no pending IO.
			System.Action action = () =>
			{
				CheckDatabaseActivity();
				return;
			};
			AnimationActionManagerBehavior.Instance.AddTimedActionSequence(WaitTimeInSeconds, action);
		}
		else
		{
			if (!ShouldForceWaitingForServer)
			{
				MatchControllerBehavior.Instance.UpdateUserInteractionState();
			}
			else
			{
				// This goes through the queued CurrentState setter, so the switch happens on the
				// next UserInteractionBehaviour.Update.
				UserInteractionBehaviour.Instance.CurrentState = MatchControllerBehavior.Instance.GetAnotherPlayerCanActUserInteractionState();
			}
			HasUpdatedTheUIS = true;
		}
	}
}
