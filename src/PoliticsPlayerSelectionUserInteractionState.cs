/*
 * Lets the current player pick which opponent a politics card will attack, when the possible
 * actions aim at more than one player. The state is built from a non-empty list of politics
 * actions, and the trigger card is read from the first one. SetUp either highlights that card and
 * shows a target area around each targeted player, or, if only one player is targeted, hands over
 * at once to PoliticsTargetSelectionUserInteractionState. Tapping a player's area narrows the
 * actions to that player and moves to target selection. Tapping the trigger card, pressing Cancel
 * or changing hand mode returns to the idle state.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class PoliticsPlayerSelectionUserInteractionState : BaseUserInteractionState {
    /// <summary>
    /// Own copy of the caller's list, so later changes to that list do not alter this state; every
    /// entry is cast to IPoliticsAction, so each must implement it.
    /// </summary>
    protected List<IOrtusAction> allPossiblePolitics;
    /// <summary>
    /// The card that started the politics move; tapping it again cancels the selection.
    /// </summary>
    ICard triggerCard;
    
    public PoliticsPlayerSelectionUserInteractionState(UserInteractionBehaviour context, List<IOrtusAction> possibleActions) : base (context) {
        // An empty list is rejected because the trigger card is read from the first action just
        // below.
        if (possibleActions.Count == 0) {
            throw new Exception ("Unable to create a " + this.GetType () + " with no possible actions.");
        }
        this.allPossiblePolitics = new List<IOrtusAction> (possibleActions);
        this.triggerCard = ((IPoliticsAction)SafeLinq.FirstOrDefault (this.allPossiblePolitics)).TriggerCard;
    }
    
    public override string TutorialText {
        get {
            return "To perform a political attack, you must first choose an enemy. Do so by tapping the highlighted " +
                   "area surrounding the opponent you wish to attack; this will zoom in on the Earldom of the chosen opponent.";
        }
    }

    /// <summary>
    /// Rebuilt on each access; the set removes duplicates, so actions aimed at A, A and B give {A,
    /// B}.
    /// </summary>
    private HashSet<IPlayer> TargetedPlayers {
        get {
            var players = new HashSet<IPlayer>();
            foreach (var politicsAction in this.allPossiblePolitics) {
                players.Add(((IPoliticsAction)politicsAction).TargetPlayer);
            }
            return players;
        }
    }
    
    private bool CanTargetMultiplePlayers {
        get {
            return this.TargetedPlayers.Count > 1;
        }
    }
    
    /// <summary>
    /// With a single target player there is nothing to choose, so the full list is passed as both
    /// the full and the filtered list.
    /// </summary>
    public override void SetUp () {
        if (this.CanTargetMultiplePlayers) {
            this.SetUpTableState();
        } else {
            this.Context.CurrentState = new PoliticsTargetSelectionUserInteractionState(this.Context, this.allPossiblePolitics, this.allPossiblePolitics);
        }
    }
    
    /// <summary>
    /// Mirrors SetUpTableState, recomputing the same player set to hide the areas it showed.
    /// </summary>
    public override void TearDown () {
        this.SetCardHighlight(false, 0.5f);
        this.SetPlayerTargetAreaVisibility(this.TargetedPlayers, false, 1f);
        this.ClearStateLabelText();
        this.HideAllButtons();
    }
    
    protected void SetUpTableState () {
        this.SetCardHighlight(true, 0.5f);
        this.SetPlayerTargetAreaVisibility(this.TargetedPlayers, true, 1f);
        this.SetStateLabelText("Select Target", InGameFlourishState.Politics);
        this.ShowTextButton("Cancel");
    }

    /// <summary>
    /// Each player's view is found through ModelBehaviorMapper; the area is shown with an empty
    /// label.
    /// </summary>
    void SetPlayerTargetAreaVisibility(IEnumerable<IPlayer> playerTargets, bool isVisible, float duration) {
        foreach (IPlayer player in playerTargets) {
            IPlayerBehavior playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
            if (isVisible) {
                playerBehavior.ShowTargetAreaBehavior(player, string.Empty, duration);
            } else {
                playerBehavior.HideTargetAreaBehavior(duration);
            }
        }
    }
    
    /// <summary>
    /// The trigger card is selected or deselected in the current player's hand; nothing happens
    /// when the mapper returns null for it.
    /// </summary>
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
    
    public override void DidUpdateHandModeWithSelectedCardForCurrentPlayer () {
        this.CancelTargetSelection();
    }

    void CancelTargetSelection () {
        this.Enabled = false;
        this.Context.CurrentState = new IdleUserInteractionState(this.Context);
    }
    
    /// <summary>
    /// Any card other than the trigger card is passed to the base handler as a fresh card
    /// selection.
    /// </summary>
    public override void DidTapCardBehavior (ICardBehavior cardBehavior) {
        if (cardBehavior.CardModel == null) {
            LogHelper.Log("Cannot perform action with cardBehavior: " + cardBehavior);
            return;
        }

        var card = cardBehavior.CardModel;
        if (card.Equals(this.triggerCard)) {
            this.CancelTargetSelection();
        } else {
            this.UpdateUserInteractionStateForNewlySelectedCard(cardBehavior);
        }
    }
    
    public override void DidTapTargetAreaBehavior (ITargetAreaBehavior behavior) {
        if (behavior != null && behavior.Context != null) {
            if (behavior.Context is IPlayer) {
                IPlayer targetPlayer = (IPlayer)behavior.Context;
                // Keeps only the actions aimed at the tapped player; the full list also goes along
                // so the next state's Cancel can rebuild this one.
                List<IOrtusAction> targetedPolitics = this.allPossiblePolitics.Where(action => ((IPoliticsAction)action).TargetPlayer.Equals(targetPlayer)).ToList();
                this.Context.CurrentState = new PoliticsTargetSelectionUserInteractionState(
                    this.Context, 
                    this.allPossiblePolitics, 
                    targetedPolitics);
            } else {
                // Only areas whose context is a player can be chosen here.
                throw new Exception ("Unable to select player action with behavior: " + behavior.Context);
            }
        } else {
            throw new Exception ("Unable to perform action with behavior: " + behavior);
        }
    }
    
    /// <summary>
    /// The only button shown is Cancel.
    /// </summary>
    public override void DidTapSingleGUIButton () {
        this.CancelTargetSelection();
    }
};
