/*
 * Lets the current player choose the exact card to hit with a Treachery or Intrigue once the
 * target player is fixed. It holds both the full action list and the subset aimed at one player.
 * SetUp highlights the trigger card, moves the camera to that player and shows the targets of the
 * subset. A tapped card is matched against the subset by GetActionToPerformWithTarget; a match is
 * committed after the camera returns to the acting player, and a failed commit moves the camera
 * back and clears the choice. Cancel returns to player selection when the full list spans several
 * players, otherwise to the idle state.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class PoliticsTargetSelectionUserInteractionState : BaseUserInteractionState {
    /// <summary>
    /// Kept only to rebuild player selection on Cancel and to find the acting player and trigger
    /// card.
    /// </summary>
    List<IOrtusAction> allPossiblePolitics;
    /// <summary>
    /// The actions aimed at targetPlayer; their targets are the ones shown and matched against
    /// taps.
    /// </summary>
    protected List<IOrtusAction> playerFilteredPolitics;
    IPlayer targetPlayer;
    /// <summary>
    /// Set just before a commit so TearDown leaves that action's target shown; cleared again on
    /// commit failure.
    /// </summary>
    protected IOrtusAction selectedAction;
    ICard triggerCard;
    
    public PoliticsTargetSelectionUserInteractionState(
        UserInteractionBehaviour context, 
        List<IOrtusAction> allPossiblePolitics, 
        List<IOrtusAction> playerFilteredPolitics) : base (context) {
        
        // The target player is read from the first filtered action, so that list must not be
        // empty.
        if (playerFilteredPolitics.Count == 0) {
            throw new Exception ("Unable to create a " + this.GetType () + " with no possible actions.");
        }
        
        this.allPossiblePolitics = new List<IOrtusAction>(allPossiblePolitics);
        this.playerFilteredPolitics = new List<IOrtusAction>(playerFilteredPolitics);
        // Callers pass actions aimed at a single player, so the first one's target stands for all
        // of them.
        this.targetPlayer = ((IPoliticsAction)this.playerFilteredPolitics[0]).TargetPlayer;
        this.triggerCard = ((IPoliticsAction)SafeLinq.FirstOrDefault (this.allPossiblePolitics)).TriggerCard;
    }
    
    public override string TutorialText {
        get {
            // The text depends on the trigger card type; any type other than Treachery or Intrigue
            // throws.
            if (this.triggerCard.Type == CardType.Treachery) {
                return "To perform a [990000][i]Treachery[/i][-] on an opponent's [990000][i]Lord[/i][-], tap on the desired [990000][i]Lord[/i][-]. If successful, this will kill the targeted [990000][i]Lord[/i][-]. It will also destroy the targeted [990000][i]Lord's[/i][-] entire [990000][i]Fief[/i][-], unless the [990000][i]Lord[/i][-] is a [990000][i]Prince[/i][-].\n\nIf you wish for an opponent to discard two random cards from his or her hand, tap on that opponent's face-down hand.\n\nTo kill an opponent's [990000][i]Mercenary[/i][-], as well as its attached armies, tap on the desired [990000][i]Mercenary[/i][-].\n\nThe opponent has a chance of potentially thwarting your plans by playing an [990000][i]Allies[/i][-] card in response, at which point a [990000][i]Political Struggle[/i][-] begins!";
            } else if (this.triggerCard.Type == CardType.Intrigue) {
                return "To perform an [990000][i]Intrigue[/i][-] on an opponent's [990000][i]Fief[/i][-], tap on any property attached to that [990000][i]Fief[/i][-]. If the [990000][i]Intrigue[/i][-] succeeds, you may steal up to two properties from the targeted [990000][i]Fief[/i][-].\n\nTo steal an opponent's [990000][i]Mercenary[/i][-], as well as its attached armies, tap on the desired [990000][i]Mercenary[/i][-].\n\nIf any opponent's [990000][i]Army Reserve Pool[/i][-] is not empty, tap on any of the face-down army cards in that opponent's [990000][i]Army Reserve Pool[/i][-] to steal up to two of their armies.\n\nThe opponent has a chance of potentially thwarting your plans by playing an [990000][i]Allies[/i][-] card in response, at which point a [990000][i]Political Struggle[/i][-] begins!";
            } else {
                throw new Exception("Unable to show look up tutorial text in " + this + " with trigger card of type " + this.triggerCard.Type);
            }
        }
    }
    
    HashSet<IPlayer> TargetedPlayers {
        get {
            var players = new HashSet<IPlayer>();
            foreach (var politicsAction in this.allPossiblePolitics) {
                players.Add(((IPoliticsAction)politicsAction).TargetPlayer);
            }
            return players;
        }
    }
    
    /// <summary>
    /// True when the full list aims at two or more distinct players, which decides where Cancel
    /// leads.
    /// </summary>
    bool CanTargetMultiplePlayers {
        get {
            return this.TargetedPlayers.Count > 1;
        }
    }
    
    /// <summary>
    /// Walks the actions in order and returns the first whose target contains the tapped card, or
    /// null if none does or the target is not a card view with a model. Treachery on a lord matches
    /// the fief's lord or anchor; on a mercenary, its anchor or slotted armies; on a player, any
    /// card in that player's hand. Intrigue on a fief matches its anchor or properties; on a
    /// mercenary, as above; on armies, any card in the target's army hand. For example, tapping a
    /// property of a fief hit by an IntrigueFief action returns that action.
    /// </summary>
    protected IOrtusAction GetActionToPerformWithTarget (List<IOrtusAction> actions, object target) {
        foreach (var action in actions) {
            if (action is TreacheryAction && target is ICardBehavior && ((ICardBehavior)target).CardModel != null) {
                var treacheryAction = (TreacheryAction)action;
                var tappedCard = (ICardBehavior)target;
                var card = tappedCard.CardModel;
                if (treacheryAction.Type == ActionType.TreacheryLord) {
                    // For this action type PoliticsTarget is cast to IFief, so it must be a fief.
                    if (((IFief)treacheryAction.PoliticsTarget).Lord.Equals(card) || ((IFief)treacheryAction.PoliticsTarget).Anchor.Equals(card)) {
                        return action;
                    }
                } else if (treacheryAction.Type == ActionType.TreacheryMercenary) {
                    // Mercenary actions need PoliticsTarget to be an IArmyLeader.
                    var target_leader = (IArmyLeader)treacheryAction.PoliticsTarget;
                    if (target_leader.Anchor.Equals(card) || target_leader.SlottedArmies.Contains(card)) {
                        return action;
                    }
                } else if (treacheryAction.Type == ActionType.TreacheryPlayer) {
                    // Any card in the target's hand selects the hand discard, since those cards
                    // are face down.
                    if (treacheryAction.TargetPlayer.Hand.Contains(card)) {
                        return action;
                    }
                }
            } else if (action is IntrigueAction && target is ICardBehavior && ((ICardBehavior)target).CardModel != null) {
                var intrigueAction = (IntrigueAction)action;
                var tappedCard = (ICardBehavior)target;
                var card = tappedCard.CardModel;
                if (intrigueAction.Type == ActionType.IntrigueFief) {
                    if (((IFief)intrigueAction.PoliticsTarget).Anchor.Equals(card) || ((IFief)intrigueAction.PoliticsTarget).Properties.Contains(card)) {
                        return action;
                    }
                } else if (intrigueAction.Type == ActionType.IntrigueMercenary) {
                    var target_leader = (IArmyLeader)intrigueAction.PoliticsTarget;
                    if (target_leader.Anchor.Equals(card) || target_leader.SlottedArmies.Contains(card)) {
                        return action;
                    }
                } else if (intrigueAction.Type == ActionType.IntrigueArmy) {
                    // Any face-down card in the target's army reserve selects the army steal.
                    if (intrigueAction.TargetPlayer.ArmyHand.Contains(card)) {
                        return action;
                    }
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Order: highlight the trigger card, zoom to the target, then show only the filtered targets
    /// with the label and Cancel button.
    /// </summary>
    public override void SetUp () {
        this.SetCardHighlight(true, 0.5f);
        this.ZoomInOnTarget();
        GameBehavior.Instance.ShowTargetsForActions(this.playerFilteredPolitics);
        this.SetStateLabelText ("Select Target", InGameFlourishState.Politics);
        this.ShowTextButton ("Cancel");
    }
    
    public override void TearDown () {
        this.SetCardHighlight(false, 0.5f);
        // Hides every filtered target except the one being committed; with nothing selected all
        // are hidden, so three filtered actions with one selected hide two.
        var actionsToHide = this.playerFilteredPolitics.Where(action => this.selectedAction == null || this.selectedAction != action).ToList();
        GameBehavior.Instance.HideTargetsForActions(actionsToHide);
        this.ClearStateLabelText();
        this.HideAllButtons();
    }
    
    private void SetCardHighlight (bool isVisible, float duration) {
        var playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(this.Context.Match.CurrentPlayer());
        var cardBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(this.triggerCard);
        
        if (cardBehavior != null) {
            if (isVisible) {
                playerBehavior.SelectHandCard(cardBehavior, duration, false);
            } else {
                playerBehavior.DeselectHandCard(cardBehavior, duration);
            }
        }
    }
    
    void ZoomInOnTarget () {
        CameraBehavior.Instance.AdjustCameraFocus(this.targetPlayer, 1.0f, false);
    }
    
    /// <summary>
    /// The acting player is taken from the first of all the actions.
    /// </summary>
    protected void ResetCameraZoom () {
        IPlayer actor = this.allPossiblePolitics.FirstOrDefault().Actor;
        CameraBehavior.Instance.AdjustCameraFocus(actor, 1.0f, false);
    }

    public override void DidUpdateHandModeWithSelectedCardForCurrentPlayer () {
        this.CancelTargetSelection();
    }

    void CancelTargetSelection () {
        this.Enabled = false;
        this.Context.CurrentState = new IdleUserInteractionState(this.Context);
    }
    
    public override void DidTapCardBehavior (ICardBehavior cardBehavior) {
        if (cardBehavior.CardModel == null) {
            LogHelper.Log("Cannot perform action with cardBehavior: " + cardBehavior);
            return;
        }

        var card = cardBehavior.CardModel;
        // Tapping the trigger card again abandons the attack and brings the camera back first.
        if (card.Equals(this.triggerCard)) {
            this.ResetCameraZoom ();
            this.CancelTargetSelection();
        } else {
            IOrtusAction action = this.GetActionToPerformWithTarget(this.playerFilteredPolitics, cardBehavior);
            if (action != null) {
                // Recorded before the commit so TearDown keeps this target shown; the label and
                // buttons are cleared because the choice is made.
                this.selectedAction = action;
                this.ResetCameraZoom ();
                this.ClearStateLabelText();
                this.HideAllButtons();
                // No success handler is passed; on failure HandleCommitPoliticsFailure restores
                // the zoom.
                this.CommitAction(action, null, this.HandleCommitPoliticsFailure);
            } else {
                // A card outside every filtered target is treated as choosing a different card to
                // play.
                this.UpdateUserInteractionStateForNewlySelectedCard(cardBehavior);
            }
        }
    }
    
    public override void DidTapSingleGUIButton () {
        // Going back to player selection only makes sense when more than one player can be
        // attacked.
        if (this.CanTargetMultiplePlayers) {
            this.Context.CurrentState = new PoliticsPlayerSelectionUserInteractionState(this.Context, this.allPossiblePolitics);
        } else {
            this.CancelTargetSelection();
        }
        // Runs after the new state is set; it reads only this instance's list, so the order still
        // works.
        this.ResetCameraZoom ();
    }
    
    /// <summary>
    /// Re-zooms on the target player and clears the choice so TearDown would hide all targets
    /// again.
    /// </summary>
    protected void HandleCommitPoliticsFailure () {
        this.ZoomInOnTarget ();
        this.selectedAction = null;
    }
};
