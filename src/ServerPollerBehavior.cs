using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles request polling requests and responses (chat, time left in turn, etc)
/// </summary>
public class ServerPollerBehavior : MonoBehaviour {
    /// <summary>
    /// A time-left reply whose local round trip is at or above this many seconds is discarded as
    /// too imprecise to correct for latency.
    /// </summary>
    private float MaxAllowableRoundtripTime = 5.0f;
    private float chatPollDelay = 2.0f;
    private float actionPollDelay = 0.5f;
    private float timerPollDelay = 2.0f;

    /// <summary>
    /// Pairs each outstanding time-left request with the local time it was sent, oldest first, so a
    /// reply can be corrected by its own round trip.
    /// </summary>
    private List<KeyValuePair<ORHTTPRequest<TimerInfo>, DateTime>> timerRequestList;

    /// <summary>
    /// This is the authoritative match reference that all other client-local matches should be derived from.
    /// </summary>
    public AuthoritativeMatch authMatch;

    /// <summary>
    /// List of unsynced actions that need to have a time_left appended.
    /// </summary>
    public UnsyncedActionQueue unsyncedActionQueue;

    /// <summary>
    /// Complete list of chat messages, either received from or sent to the server.
    /// </summary>
    public List<ChatMessageModel> chatMessageModelList;

    /// <summary>
    /// Observer to this poller behavior.
    /// </summary>
    public IServerPollerBehaviorDelegate Delegate;

    /// <summary>
    /// The build delegate for the timer update observer.
    /// </summary>
    public ITimerUpdateDelegate TimerUpdateDelegate;

    /// <summary>
    /// Set once the match is wound down after a validation failure; the polling entry points and
    /// TryToCommitNextAction return early from then on.
    /// </summary>
    private bool stopDoingEverything;

    public DateTime chatPollStart;
    private int actionPollFailures;

    private bool shouldContinuePollingForTimeLeft;
    private bool shouldContinuePollingForActions;

    /// <summary>
    /// Whether a last-action request is currently waiting for a response.
    /// </summary>
    private bool hasPendingPollForActionsRequest;

    public void Awake() {
        this.timerRequestList = new List<KeyValuePair<ORHTTPRequest<TimerInfo>, DateTime>>();
    }

    /// <summary>
    /// Start polling for chat.
    /// </summary>
    public void Start() {
        // Chat before this moment is never requested, so messages from before this behaviour
        // started are not fetched.
        this.chatPollStart = DateTime.UtcNow;
        PollForNewChat();
    }

    IEnumerator SchedulePollForNewAction() {
        yield return new WaitForSeconds(actionPollDelay);
        PollForNewAction();
    }

    IEnumerator SchedulePollForTimeLeft() {
        yield return new WaitForSeconds(timerPollDelay);
        PollForTimeLeft();
    }

    IEnumerator SchedulePollForNewChat() {
        yield return new WaitForSeconds(chatPollDelay);
        PollForNewChat();
    }

    /// <summary>
    /// Start polling for time left in turn.  Will be called from turn flow and/or when the game UI loads.
    /// </summary>
    public void StartPollingForTimeLeft() {
        if (stopDoingEverything)
            return;

        // Stops a pending schedule first so a repeated call cannot leave two timer loops running.
        StopCoroutine("SchedulePollForTimeLeft");
        this.shouldContinuePollingForTimeLeft = true;
        StartCoroutine("SchedulePollForTimeLeft");
    }

    /// <summary>
    /// Stop polling for time left in turn.  Should be called on dropping out of a timed match's UI.
    /// </summary>
    public void StopPollingForTimeLeft() {
        this.shouldContinuePollingForTimeLeft = false;
        StopCoroutine("SchedulePollForTimeLeft");
        RemoveAllTimePolls();
    }

    /// <summary>
    /// Invoked to start a request for how much time is left.  Different than a turn timeout timer - asks a server how much time
    /// is left in the match, which can be compared against the turn timer.  Creates a pair of the request and a local datetime.
    /// The local time is used so that no clock skews are present in the turn timer.
    /// </summary>
    public void PollForTimeLeft() {
        // Caps outstanding time-left requests at 10; while that many are unanswered no new request
        // is sent, but the schedule keeps running.
        if (this.timerRequestList.Count < 10) {
            TimerInfo timerInfo = new TimerInfo();
            timerInfo.MatchServiceIdentifier = authMatch.ServiceIdentifier;

            var request = HTTPRequestBuilder.GetTurnTimeRemaining(timerInfo, CymeMexSettings.Instance.AuthToken, TimeLeftPollRequestSuccess, TimeLeftPollRequestFailure);
            // Local time rather than UTC is used, which is fine here because only the difference
            // between two local readings is used.
            var pair = new KeyValuePair<ORHTTPRequest<TimerInfo>, DateTime>(request, DateTime.Now); //use local time (since TimeSpan won't be skewed)
            timerRequestList.Add(pair);

            InternetCheckerBehavior.Instance.QueueRequest(request);
        }

        // Reschedules whether or not a request was sent, so the loop survives a full request list.
        if (this.shouldContinuePollingForTimeLeft) {
            StartCoroutine("SchedulePollForTimeLeft");
        }
    }

    /// <summary>
    /// Removes all RespondToTimeLeftPoll requests and timers.  Should only be invoked when you enter and exit a match that
    /// needs to poll for other player actions (namely, Quick) or if the match has ended.
    /// </summary>
    public void RemoveAllTimePolls() {
        if (timerRequestList != null)
            timerRequestList.Clear();
    }

    /// <summary>
    /// Compares what the server says for how much time is left in a turn, corrected by half the local round trip, and passes it
    /// to the delegate (the Match's controller, in this case), which ultimately has the say on whether or not to accept it.
    /// </summary>
    private void TimeLeftPollRequestSuccess(ORHTTPRequest<TimerInfo> request) {
        TimerInfo timerInfo = request.MappingResult.Payload;
        int requestIndex = timerRequestList.FindIndex(x => x.Key.Equals(request));
        if(requestIndex >= 0) {
            // Measures this request's round trip, e.g. sent 1.2 s ago.
            TimeSpan nowTime = DateTime.Now.Subtract(timerRequestList[requestIndex].Value); //subtract local time used to instantiate request
            double remainingTime;
            // A non-positive span (clock change) or one of MaxAllowableRoundtripTime or more is
            // ignored, but the request is still removed below.
            if (nowTime.TotalSeconds > 0 && nowTime.TotalSeconds < MaxAllowableRoundtripTime) {
                // Assumes the server answered halfway through the trip: TimeLeft 30 with a 1.2 s
                // round trip gives 29.4.
                remainingTime = timerInfo.TimeLeft - (nowTime.TotalSeconds / 2.0);
                if (TimerUpdateDelegate != null)    //don't want to stop polling or scrap requests if its null (will possibly become null again), just ignoring this result
                    TimerUpdateDelegate.UpdateTimeLeft(remainingTime);
                else
                    Debug.LogWarning("Trying to update timer with no update delegate");
            }
            // Drops this request and every older one still waiting, so a late reply to an older
            // request is ignored since it would carry a staler time.
            timerRequestList.RemoveRange(0, requestIndex + 1);  //remove all requests from start index to end range, including index.  won't remove any super old ones left over from before.
        }
    }

    private void TimeLeftPollRequestFailure(ORHTTPRequest<TimerInfo> request) {
        // On failure only this request is removed, freeing room under the cap of 10.
        timerRequestList.RemoveAll(x => x.Key.Equals(request));
    }

    public void StopPollingForNewAction() {
        this.shouldContinuePollingForActions = false;
        StopCoroutine("SchedulePollForNewAction");
    }

    /// <summary>
    /// Sends a request to the server to check if the server's last action is the same as the authoritative match's last action.  If not, 
    /// it queries the server for missed actions.
    /// </summary>
    public void PollForNewAction() {
        //once the match has been wound down, don't continue
        if (stopDoingEverything)
            return;

        // Set before the pending check so that a call made while a request is in flight still
        // reenables processing of its response.
        this.shouldContinuePollingForActions = true;
        // Only one last-action request is in flight at a time; extra calls just wait for the
        // outstanding one.
        if (!hasPendingPollForActionsRequest) {
            var request = HTTPRequestBuilder.LastActionInfoRequest(authMatch, CymeMexSettings.Instance.AuthToken, HandleActionPollRequestSuccess, HandleActionPollRequestFailure);
            InternetCheckerBehavior.Instance.QueueRequest(request);
            hasPendingPollForActionsRequest = true;
        }
    }

    /// <summary>
    /// Processed the response to the last-action on the server request.
    /// </summary>
    private void HandleActionPollRequestSuccess(ORHTTPRequest<LastActionInfo> request) {
        // Cleared before the stop check so polling can restart later even if this response is
        // discarded.
        hasPendingPollForActionsRequest = false;

        //check for a pending scrap flag
        if (!shouldContinuePollingForActions) {
            return;
        }

        // Any success resets the count, so only three failures in a row kick the user.
        actionPollFailures = 0;

        LastActionInfo info = request.MappingResult.Payload;

        if (info.ActionGUID == null) {
            //This means that the server thinks we haven't taken an action yet.  This should only occur
            //when we are local to the match.  Just keply polling until the match controller updates.
            StartCoroutine("SchedulePollForNewAction");
        } else {
            bool actionExistsLocally = (authMatch.Match.ActionWithIdentifier(info.ActionGUID) != null);
            
            if (actionExistsLocally) {
                //let's just try this again later, no unsynced actions to worry about
                StartCoroutine("SchedulePollForNewAction");
            } else {
                //there was an action missed from the server (game flow should be generated from the actions).
                //make an additional request to get the actions that were missed.
                GetUnsyncedActions();
            }
        }
    }

    private void HandleActionPollRequestFailure(ORHTTPRequest<LastActionInfo> request) {
        hasPendingPollForActionsRequest = false;

        if (!shouldContinuePollingForActions) {
            return;
        }

        actionPollFailures += 1;
        // The third straight failure kicks the user out, and because polling is not retried then,
        // the count never goes past 3.
        if (actionPollFailures == 3) {
            MatchControllerBehavior.Instance.KickUserOutOfGameWithErrorMessage("Sorry, we are experiencing some connection issues. Please press OK to return to the menu.");
        } else {
            // Retries at once, with no delay, until the failure limit is reached.
            PollForNewAction();
        }
    }

    /// <summary>
    /// This method gets the missed actions that are on the server.  It prioritizes sending the action GUID of the match's last action (if its not nil).
    /// If the match's last action is nil, it sends the oldest possible date.  This is in-case the server knows of actions that this client doesn't (indicating a
    /// mapping error on the server).
    /// </summary>
    private void GetUnsyncedActions() {
        LastActionInfo info = new LastActionInfo();
        info.MatchServiceIdentifier = authMatch.ServiceIdentifier;

        IOrtusAction lastAction = authMatch.Match.LastAction();
        if (lastAction != null) {
            info.ActionGUID = authMatch.Match.LastAction().GUID;
        } else {
            // With no local action, the earliest possible date asks the server for every action in
            // the match.
            info.TimeStamp = DateTime.MinValue;
        }
        var unsyncedRequest = HTTPRequestBuilder.GetUnsyncedActionsRequest(info, CymeMexSettings.Instance.AuthToken, HandleGetUnsyncedActionsSuccess, HandleGetUnsyncedActionsFailure);
        InternetCheckerBehavior.Instance.QueueRequest(unsyncedRequest);
    }

    /// <summary>
    /// Treat' em like you already got 'em.
    /// </summary>
    private void HandleGetUnsyncedActionsSuccess(ORHTTPRequest<DTOList<MatchAction>> request) {
        var syncedActionDTOs = request.MappingResult.Payload;
        unsyncedActionQueue.AddUnsyncedActions(syncedActionDTOs);

        // The queue may already hold actions, so this checks the queue, not just the new payload.
        if (unsyncedActionQueue.UnsyncedServerActions.Count > 0) {
            TryToCommitNextAction();
        }
    }

    /// <summary>
    /// If there is an external error (ie, two devices on the same account, or a reinstall of the app mid-match), then
    /// remove the match from the player profile and wind down the match.  Otherwise, loop until we are ok.
    /// </summary>
    private void HandleGetUnsyncedActionsFailure(ORHTTPRequest<DTOList<MatchAction>> request) {
        // Only this validation subcode ends the match; any other failure, including no mapping
        // result, retries at once with no limit.
        if (request.MappingResult != null && request.MappingResult.SubCode == ServiceReturnCodeMinor.MatchActionDTOActionValidation) {
            // Set first so that no poll or commit started during the wind-down runs.
            stopDoingEverything = true;
            MatchControllerBehavior.Instance.KickUserOutOfGameWithErrorMessage("Sorry, we are experiencing some connection issues. Please press OK to return to the menu.");

            StopPollingForTimeLeft();
            StopPollingForNewAction();
            DatabaseManagerBehavior.Instance.DelayedDeleteSavedAuthMatch(authMatch);
        } else {
            GetUnsyncedActions();
        }
    }

    public void TryToCommitNextAction() {
        if (stopDoingEverything)
            return;

        // Commits only the head of the queue; the queue must not be empty when this is called.
        StartCoroutine(TryToCommitRunner(unsyncedActionQueue.UnsyncedServerActions[0].Action));
    }
    
    /// <summary>
    /// Waits while loading or while an untimed game is paused before handing the action to the delegate.
    /// </summary>
    IEnumerator TryToCommitRunner(IOrtusAction action) {
        // Waits frame by frame while loading, and while paused only in untimed games, since timed
        // games go on while paused.
        while (LoadingScreenManager.IsLoading || (!MatchControllerBehavior.Instance.IsGameTimed() && MatchControllerBehavior.Instance.IsGamePaused)) {
            yield return null;
        }

        Delegate.TryToCommitAction(action);
    }


    /// <summary>
    /// Poll the server for chat messages.
    /// </summary>
    public void PollForNewChat() {
        ChatMessage chatObject = new ChatMessage();
        chatObject.MatchServiceIdentifier = authMatch.ServiceIdentifier;
        chatObject.TimeStamp = chatPollStart;

        //query the patch for messages after the most recent one
        if (chatMessageModelList.Count > 0) {
            ChatMessageModel mostRecentMessage = chatMessageModelList.GetLast();
            // Uses the newer of the poll start and the latest local message so older messages are
            // not fetched again.
            if (mostRecentMessage.timestamp > chatPollStart) {
                chatObject.TimeStamp = mostRecentMessage.timestamp;
            }
        }

        var request = HTTPRequestBuilder.GetMessagesAfterMessage(chatObject, CymeMexSettings.Instance.AuthToken,
            ChatPollRequestSuccess, ChatPollRequestFailure);
        InternetCheckerBehavior.Instance.QueueRequest(request);
    }

    private void ChatPollRequestSuccess(ORHTTPRequest<DTOList<ChatMessage>> requestResponse) {
        DTOList<ChatMessage> dtoMessages = requestResponse.MappingResult.Payload;
        List<ChatMessageModel> newChatMessages = new List<ChatMessageModel>();
        foreach (ChatMessage dtoMessage in dtoMessages) {
            ChatMessageModel chatMessageModel = new ChatMessageModel();
            chatMessageModel.messageType = ChatMessageType.PlayerMessage;
            chatMessageModel.content = dtoMessage.Content;
            chatMessageModel.timestamp = dtoMessage.TimeStamp;
            // Sender is null if no player matches the identifier.
            chatMessageModel.sender = authMatch.Match.Players.FirstOrDefault(x => x.UserServiceIdentifier.Equals(dtoMessage.SenderServiceIdentifier));

            newChatMessages.Add(chatMessageModel);
        }

        // Without both instances the messages are dropped and chat polling stops, since nothing
        // reschedules it.
        if (MatchControllerBehavior.Instance != null && InGameChatNotificationPanelBehavior.Instance != null) {
            // The sender's own messages, and those of a sender who is not a player, are left out
            // of the notification panel but kept in the full list below.
            InGameChatNotificationPanelBehavior.Instance.AddChatMessages(newChatMessages.Where(x => x.sender != null && !x.sender.Equals(MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective())).ToList());
            chatMessageModelList.AddRange(newChatMessages); //add all messages associated with the match locally, because we want all messages
                                                            //to be scrollable, not just ones from an opponent.
            StartCoroutine(SchedulePollForNewChat());
        }
    }

    private void ChatPollRequestFailure(ORHTTPRequest<DTOList<ChatMessage>> failure) {
        // Retries at once with no delay or limit.
        PollForNewChat();
    }
}
