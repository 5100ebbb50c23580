/*
 * Told whether a waiting state's initial sync succeeded or failed; that state is passed in both
 * cases.
 */
using UnityEngine;
using CymeMex.Models.v1;

public interface IWaitingForInitialSyncUserInteractionStateDelegate {

	void InitialSyncDidSucceed(WaitingForInitialSyncUserInteractionState userInteractionState);
	void InitialSyncDidFail(WaitingForInitialSyncUserInteractionState userInteractionState);
}
