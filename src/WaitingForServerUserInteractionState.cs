using CymeMex.Models.v1;
using CymeMex.Webservice;
using UnityEngine;
using System;

/// <summary>
/// Shown while another player acts on the server; relies on the polling base for updates, so base
/// SetUp and TearDown must keep running.
/// </summary>
public class WaitingForServerUserInteractionState : PollingUserInteractionState {
    public WaitingForServerUserInteractionState(UserInteractionBehaviour context, ServerPollerBehavior pollingBehavior) : base(context, pollingBehavior) { }
    
    public override void SetUp () {
        base.SetUp();
        HideAllButtons();
        SetupStateLabel();
    }

    public override void TearDown () {
        ClearStateLabelText();
        base.TearDown();
    }

    public override string TutorialText {
        get {
            return "It's not your turn right now. No actions are possible unless it is your turn.";
        }
    }

    private void SetupStateLabel () {
        IMatch match = Context.Match;
        IOrtusAction currentMainAction = match.CurrentTurn().MainAction;
        if (currentMainAction != null) {
            // The notice shows only when the perspective player is the target and the attack is
            // still waiting for defenders to be picked.
            if (currentMainAction is IAttackAction && 
                    ((IAttackAction)currentMainAction).TargetPlayer.Equals(Context.PlayerWithPerspective) && 
                    Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackForceSelection) {
                SetStateLabelText("Under Attack!", InGameFlourishState.Attack);
            } else {
                ClearStateLabelText();
            }
        } else {
            ClearStateLabelText();
        }

        // A mulligan selection left open from an earlier state is closed, since no choice can be
        // made here.
        if (MulliganUIBehavior.Instance.IsShowing) {
            MulliganUIBehavior.Instance.HideSelectionUI();    
        }
    }

    public override void TryToCommitAction (IOrtusAction nextAction) {
        // Set before any branch so bag and deck taps are ignored while this commit runs.
        isCommittingAction = true;
        // Actions of this kind are only automatic on other devices, so the local player may need
        // to act on them here.
        if (nextAction.IsOnlyAutomaticRemotely) {
            if (nextAction is MilitaryDamageAssignmentAction) {
                if (nextAction.Actor.Equals(Context.PlayerWithPerspective)) {
                    // Untimed matches let the local defender assign damage by hand; the action is
                    // linked to the match first because the next state works on it.
                    if (!MatchControllerBehavior.Instance.IsGameTimed()) {
                        nextAction.LinkWithMatch(new MatchLinker(Context.Match));
                        Context.CurrentState = new AttackDamageAssignmentUserInteractionState(Context, (MilitaryDamageAssignmentAction)nextAction);
                    } else {
                        // In timed matches the local turn ends and the server makes the assignment
                        // later.
                        MatchControllerBehavior.Instance.IsLocalTurn = false;
                        // The server will assign the damage on restart when it's time to do so
                        // for timed matches
                        CommitAction(nextAction);
                    }
                } else {
                    // There is no need to send the damage assignment up as soon as the server
                    // starts presenting it because it won't be selectable anyway
                    // The only reason this state exists, besides convenience, is to make the experience
                    // smoother experience for the remote player

                    // If the remote player's device crashes however, he will never finish the assignment
                    // and the action will never be committed to the server.
                    CommitAction(nextAction);
                }
            } else {
                throw new Exception("got unexpected only-automatic-remotely action " + nextAction);
            }
        } else {
            CommitAction(nextAction);
        }
    }

    public override void DidTapVikingsBagBehavior(VikingBagBehavior bagBehavior) {
        if (isCommittingAction) {
            return;
        }
        // Pausing stops the polled game from moving on while the tokens are shown; the timed
        // sequence lifts the pause after 3 seconds.
        MatchControllerBehavior.Instance.IsGamePaused = true;
        IPlayer player = Context.Match.VikingsPlayer;
        VikingBehavior vikingBehavior = (VikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3f, () => {
            // After some wait time, we assume if there's been no additional taps on the vikings bag 
            // or viking army deck, the player has released their tap and we can continue
            MatchControllerBehavior.Instance.IsGamePaused = false;
        }, new AnimationAction(0f, 1f, (duration) => {
            // Show the player's tokens for the duration specified by the action
            vikingBehavior.ShowPlayerTokens(duration);
        }));
    }

    public override void DidTapDeckBehavior(IDeckBehavior deckBehavior) {
        if (isCommittingAction) {
            return;
        }
        // Only the viking army deck reveals tokens; taps on other decks do nothing in this state.
        if (deckBehavior.DeckModel is VikingArmyDeck) {
            MatchControllerBehavior.Instance.IsGamePaused = true;
            VikingBehavior vikingBehavior = (VikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.Match.VikingsPlayer);
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3f, () => {
                // After some wait time, we assume if there's been no additional taps on the vikings bag 
                // or viking army deck, the player has released their tap and we can continue
                MatchControllerBehavior.Instance.IsGamePaused = false;
            }, new AnimationAction(0f, 1f, (duration) => {
                // Show the player's tokens for the duration specified by the action
                vikingBehavior.ShowPlayerTokens(duration);
            }));
        }
    }
}
