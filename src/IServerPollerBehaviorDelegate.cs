/*
 * Receives the next action produced by a server poller, which the delegate then tries to commit.
 */
using CymeMex.Models.v1;
using UnityEngine;

public interface IServerPollerBehaviorDelegate {
	void TryToCommitAction(IOrtusAction nextAction);
}
