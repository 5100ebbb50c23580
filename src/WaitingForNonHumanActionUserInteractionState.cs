/*
 * Runs turns that the local user does not play, committing one action at a time: a pending
 * mandatory action first, otherwise the turn state's next action, otherwise the current player's
 * AI action. The isCommittingAction flag blocks overlapping commits. Success only clears the flag,
 * while failure clears it and tries the selection again. SetUp subscribes to the static pause and
 * resume events and TearDown removes them, so the two must be called in pairs. While paused,
 * nothing is committed until a resume arrives. When mulligans are allowed, the confirm and cancel
 * buttons commit a MulliganAction for the perspective player instead.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.AI;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using UnityEngine;

public class WaitingForNonHumanActionUserInteractionState : BaseUserInteractionState {
    /// <summary>
    /// Keyed by user service identifier; a current player with no entry gets no AI action.
    /// </summary>
    private Dictionary<string, AIActionManager> aiPlayerObjectDictionary;
    /// <summary>
    /// Set from the start of a commit until its success or failure callback; entering
    /// PerformQueuedActions while it is set throws.
    /// </summary>
    private bool isCommittingAction = false;
    private bool allowMulligan;

    public WaitingForNonHumanActionUserInteractionState (
        UserInteractionBehaviour context,
        Dictionary<string, AIActionManager> aiPlayerObjectDictionary,
        bool allowMulligan
    ) : base (context) {
        this.aiPlayerObjectDictionary = aiPlayerObjectDictionary;
        this.allowMulligan = allowMulligan;
    }

    public override void SetUp () {
        HideAllButtons();
        MatchControllerBehavior.didPauseGame += HandleDidPauseGame;
        MatchControllerBehavior.didResumeGame += HandleDidResumeGame;
        // If the game is already paused at setup, the first commit waits for didResumeGame.
        if (!MatchControllerBehavior.Instance.IsGamePaused) {
            PerformQueuedActions();
        }
    }

    /// <summary>
    /// The events are static, so a handler left subscribed would keep driving a state that has been
    /// replaced.
    /// </summary>
    public override void TearDown () {
        MatchControllerBehavior.didPauseGame -= HandleDidPauseGame;
        MatchControllerBehavior.didResumeGame -= HandleDidResumeGame;
    }

    /// <summary>
    /// Cancel commits a mulligan with false, and unlike confirm it passes extra arguments to
    /// CommitAction.
    /// </summary>
    public override void DidTapCancelButton () {
        if (allowMulligan) {
            MulliganAction action = new MulliganAction(Context.Match, MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective(), false);
            MatchControllerBehavior.Instance.CommitAction(action, null, null, true);
        } else {
            // When mulligans are not allowed, both buttons throw instead of committing.
            throw new Exception("you shouldn't have been able to hit this button!");
        }
    }

    public override void DidTapConfirmButton () {
        if (allowMulligan) {
            MulliganAction action = new MulliganAction(Context.Match, MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective(), true);
            MatchControllerBehavior.Instance.CommitAction(action);
        } else {
            throw new Exception("you shouldn't have been able to hit this button!");
        }
    }

    public override string TutorialText {
        get {
            if (allowMulligan) {
                return string.Empty;
            } else {
                return "It's not your turn right now. No actions are possible unless it is your turn.";
            }
        }
    }

    private bool CanAIControlUserInteraction () {
        return MatchControllerBehavior.Instance.GetCanAnotherPlayerControlUserInteraction();
    }
    
    private void PerformQueuedActions () {
        if (isCommittingAction) {
            throw new Exception("Attempting to commit an action while an action is already being committed");
        }

        // The mandatory check is made before the turn state's next action is used, so a pending
        // mandatory action always wins. If no branch applies, nothing is committed.
        bool needsToCommitMandatoryAction = MatchControllerBehavior.Instance.GetNextMandatoryAction() != null;
        IOrtusAction nextAction = Context.Match.CurrentTurn().CurrentStateObject.NextAction();
        if (needsToCommitMandatoryAction) {
            CommitNextMandatoryAction();
        } else if (nextAction != null) {
            isCommittingAction = true;
            CommitAction(nextAction, FinishCommittingActionWithSuccess, FinishCommittingActionWithFailure);
        } else if (CanAIControlUserInteraction()) {
            CommitNextAIAction();
        }
    }

    private void CommitNextMandatoryAction () {
        IOrtusAction nextAction = MatchControllerBehavior.Instance.GetNextMandatoryAction();
        // The action is committed only when its actor is the turn's active player; otherwise a
        // warning is logged and the flag stays false.
        if (nextAction != null && nextAction.Actor == Context.Match.CurrentTurn().ActivePlayer) {
            isCommittingAction = true;
            CommitAction(nextAction, FinishCommittingActionWithSuccess, FinishCommittingActionWithFailure);
        } else {
            LogHelper.LogWarning("Tried to commit "+ nextAction.Type + " with actor " + Context.Match.CurrentTurn().ActivePlayer.Name);
        }
    }

    private void CommitNextAIAction () {
        AIActionManager aiActionManager;
        // If no AI manager exists for the current player, or it returns null, nothing is committed
        // and the flag stays false.
        if (aiPlayerObjectDictionary.TryGetValue(Context.Match.CurrentPlayer().UserServiceIdentifier, out aiActionManager)) {
            IOrtusAction nextAction = aiActionManager.GetNextAction();
            if (nextAction != null) {
                isCommittingAction = true;
                CommitAction(nextAction, FinishCommittingActionWithSuccess, FinishCommittingActionWithFailure);
            }
        }
    }

    private void FinishCommittingActionWithSuccess () {
        // Success does not start the next action here; a resume or a later SetUp does that.
        isCommittingAction = false;
    }

    private void FinishCommittingActionWithFailure () {
        isCommittingAction = false;
        // On failure the whole selection is retried at once; if the game is paused, the retry
        // waits for resume.
        if (!MatchControllerBehavior.Instance.IsGamePaused) {
            PerformQueuedActions();
        }
    }

    public void HandleDidPauseGame () {
        // Nothing to do on did pause
    }

    public void HandleDidResumeGame () {
        // A resume during a commit is ignored, because that commit's own callback continues the
        // sequence.
        if(isCommittingAction) {
            // Let the action perform its own handler
        } else {
            PerformQueuedActions();
        }
    }
}
