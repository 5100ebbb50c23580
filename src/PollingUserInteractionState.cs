/*
 * Base state for waiting on the server through a ServerPollerBehavior. SetUp makes this state the
 * poller's delegate, then commits the first queued unsynced action if there is one, or polls for a
 * new action otherwise. TearDown stops polling; both do nothing when no poller was given.
 * TryToCommitAction must be overridden.
 */
using System;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class PollingUserInteractionState : BaseUserInteractionState, IServerPollerBehaviorDelegate {
    
    protected bool isCommittingAction;
    protected ServerPollerBehavior pollingBehavior;
    
    public PollingUserInteractionState (UserInteractionBehaviour context, ServerPollerBehavior pollingBehavior) : base (context) {
        this.pollingBehavior = pollingBehavior;
    }

    public override void SetUp () {
        if (this.pollingBehavior == null) {
            return;
        }

        // Set before committing or polling so the poller's callbacks reach this state.
        this.pollingBehavior.Delegate = this;
        // if we have unsynced actions (first go, commit them)
        // otherwise (second go, poll)
        if (pollingBehavior.unsyncedActionQueue.UnsyncedServerActions.Count > 0) {
            IOrtusAction action = pollingBehavior.unsyncedActionQueue.UnsyncedServerActions[0].Action;
            LogHelper.Log("unsynced server actions: " + pollingBehavior.unsyncedActionQueue.UnsyncedServerActions.Count);
            LogHelper.Log("next action trying to commit is " + action.Type + " with GUID " + action.GUID);
            // Only the queue head is logged here; the poller itself picks the next action to
            // commit.
            this.pollingBehavior.TryToCommitNextAction ();
        } else {
            this.pollingBehavior.PollForNewAction ();
        }
    }
    
    public override void TearDown () {
        if (this.pollingBehavior == null) {
            return;
        }

        this.pollingBehavior.StopPollingForNewAction ();
    }
    
    /// <summary>
    /// Throws here; a subclass must supply the commit.
    /// </summary>
    public virtual void TryToCommitAction(IOrtusAction action) {
        throw new NotImplementedException("needs to be handled in subclass");
    }
}
