/*
 * Puts the match UI into a waiting mode while it asks the server for the actions recorded after
 * the last action this match knows of. SetUp hides the buttons, clears the label and starts the
 * request, which goes into the internet checker's queue. On success the returned actions go into
 * the unsynced action queue before the delegate is told. Both callbacks hide the progress HUD that
 * the request shows, and each outcome calls exactly one delegate method.
 */
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;

public class WaitingForInitialSyncUserInteractionState : BaseUserInteractionState {
    /// <summary>
    /// Its service identifier and last action decide where the server should start returning
    /// actions.
    /// </summary>
    private AuthoritativeMatch authMatch;
    /// <summary>
    /// This state only adds the server's actions to this queue and never reads from it.
    /// </summary>
    private UnsyncedActionQueue unsyncedActionQueue;
    /// <summary>
    /// Receives InitialSyncDidSucceed or InitialSyncDidFail once per request, passing this state.
    /// </summary>
    private IWaitingForInitialSyncUserInteractionStateDelegate stateDelegate;

    public WaitingForInitialSyncUserInteractionState (
        UserInteractionBehaviour context, 
        AuthoritativeMatch authMatch, 
        UnsyncedActionQueue unsyncedActionQueue, 
        IWaitingForInitialSyncUserInteractionStateDelegate stateDelegate
    ) : base(context) {
        this.authMatch = authMatch;
        this.unsyncedActionQueue = unsyncedActionQueue;
        this.stateDelegate = stateDelegate;
    }

    public override void SetUp () 
    {
        HideAllButtons();
        ClearStateLabelText();
        GetLatestMatchState();
    }

    public override void TearDown () {}

    public override string TutorialText {
        get {
            return "Syncing this match with the server.";
        }
    }
    
    private void GetLatestMatchState () {
        OrtusProgressHUD.Instance.ShowProgressHUD("Waiting for server");
        // The request carries either the last local action's GUID or, when no action exists yet,
        // no GUID and DateTime.MinValue, so the server can return every action from the start.
        LastActionInfo lastActionInfo = new LastActionInfo();
        lastActionInfo.MatchServiceIdentifier = authMatch.ServiceIdentifier;
        IOrtusAction lastAction = authMatch.Match.LastAction();
        if (lastAction != null) {
            lastActionInfo.ActionGUID = authMatch.Match.LastAction().GUID;
        } else {
            // if we haven't submitted any actions, then give a minimum time for the starting actions, by specifying no guid and a minimum timestamp
            lastActionInfo.TimeStamp = System.DateTime.MinValue;         
        }
        // Both callbacks are bound here, and each one hides the HUD shown at the start of this
        // method.
        ORHTTPRequest<DTOList<MatchAction>> request = HTTPRequestBuilder.GetUnsyncedActionsRequest(lastActionInfo, CymeMexSettings.Instance.AuthToken, HandleStateRequestSuccess, HandleStateRequestFailure);
        InternetCheckerBehavior.Instance.QueueRequest(request);
    }

    private void HandleStateRequestSuccess(ORHTTPRequest<DTOList<MatchAction>> request) {
        LogHelper.Log("HandleStateRequestSuccess");
        OrtusProgressHUD.Instance.HideProgressHUD();
        DTOList<MatchAction> result = request.MappingResult.Payload;
        // The actions are queued before the delegate is told, so the delegate already finds them
        // in the queue when InitialSyncDidSucceed runs.
        unsyncedActionQueue.AddUnsyncedActions(result);
        stateDelegate.InitialSyncDidSucceed(this);
    }

    private void HandleStateRequestFailure(ORHTTPRequest<DTOList<MatchAction>> request) {
        LogHelper.Log("HandleStateRequestFailure");
        OrtusProgressHUD.Instance.HideProgressHUD();
        stateDelegate.InitialSyncDidFail(this);
    }
}
