/*
 * Lets the current player place captured spoils cards after an attack, one card at a time. The
 * parent action is the current turn's main action. A first tap on a card asks the engine for its
 * placement actions, outlines the card in gold and shows their targets. A tap on a playable area
 * then picks the matching action and commits it. Success clears the selection and failure shows it
 * again.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class SpoilsPlacementUserInteractionState : BaseUserInteractionState {
    public SpoilsPlacementUserInteractionState (UserInteractionBehaviour context) : base (context) {
        // The turn's main action must implement ISpoilsPlacementParentAction or this cast throws.
        this.ParentAction = (ISpoilsPlacementParentAction)context.Match.CurrentTurn().MainAction;
    }
    
    /// <summary>
    /// SelectedCard and PossibleActions are set and cleared together; both null means nothing is
    /// selected.
    /// </summary>
    protected ICard SelectedCard {
        get; set;
    }
    
    protected List<IOrtusAction> PossibleActions {
        get; set;
    }
    
    protected ISpoilsPlacementParentAction ParentAction {
        get; set;
    }
    
    public override void SetUp () {
        if (this.ParentAction is AttackAction) {
            AttackAction concreteParentAction = this.ParentAction as AttackAction;
            // Shows spoil slots for whichever is smaller, cards left or room left: 3 spoils, a
            // limit of 2 and 1 placed gives 1.
            int numberToDisplay = Math.Min(concreteParentAction.Spoils.Count, concreteParentAction.PlaceableLimit - concreteParentAction.PlacedSpoils.Count);
            (GameBehavior.Instance.CenterCardAreaBehavior as AttackCenterAreaBehavior).ShowSpoilsUIS(numberToDisplay);
        }
    }

    public override void TearDown () {
        if (this.ParentAction is AttackAction) {
            (GameBehavior.Instance.CenterCardAreaBehavior as AttackCenterAreaBehavior).HideSpoilsUIS();
        }
        this.ClearStateLabelText();
        this.HideSelections();
    }
    
    public override string TutorialText {
        get {
            return "The properties you captured are located in the center of the table. Place each card by tapping on it, then tapping where you wish to place it.";
        }
    }
    
    /// <summary>
    /// Gold outline on the chosen card plus the targets of its placement actions; each part is
    /// skipped when unset.
    /// </summary>
    protected void ShowSelections () {
        if (this.SelectedCard != null) {
            var selectedCardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(this.SelectedCard);
            selectedCardBehavior.SetOutlinedGold(true, 1.0f);
        }
        
        if (this.PossibleActions != null) {
            GameBehavior.Instance.ShowTargetsForActions(this.PossibleActions);
        }
    }
    
    protected void HideSelections () {
        if (this.SelectedCard != null) {
            var selectedCardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(this.SelectedCard);
            selectedCardBehavior.SetOutlinedGold(false, 1.0f);
        }
        
        if (this.PossibleActions != null) {
            GameBehavior.Instance.HideTargetsForActions(this.PossibleActions);
        }
    }
    
    /// <summary>
    /// Tapping the selected card deselects it; with nothing selected, a card with placements is
    /// selected; tapping another card drops the old selection first, so if the new card has no
    /// placements nothing stays selected.
    /// </summary>
    public override void DidTapCardBehavior (ICardBehavior cardBehavior) {
        ICard card = cardBehavior.CardModel;
        if (card != null) {
            if (card.Equals(this.SelectedCard)) {
                this.HideSelections();
                this.PossibleActions = null;
                this.SelectedCard = null; 
            } else if (this.SelectedCard == null) {
                var actions = this.Context.Engine.PossibleSpoilsPlacementSubActionsForCard(this.Context.Match, this.Context.Match.CurrentPlayer(), card, this.ParentAction);
                if (actions.Count > 0) {
                    this.PossibleActions = actions;
                    this.SelectedCard = card;
                    this.ShowSelections();
                }
            } else {
                this.HideSelections();
                this.PossibleActions = null;
                this.SelectedCard = null;
                var actions = this.Context.Engine.PossibleSpoilsPlacementSubActionsForCard(this.Context.Match, this.Context.Match.CurrentPlayer(), card, this.ParentAction);
                if (actions.Count > 0) {
                    this.PossibleActions = actions;
                    this.SelectedCard = card;
                    this.ShowSelections();
                } 
            }
        } else {
            LogHelper.LogError("Cannot choose spoils of card: " + cardBehavior);
        }
    }
    
    /// <summary>
    /// A tap on a playable area before a card has been selected is ignored.
    /// </summary>
    public override void DidTapPlayableAreaBehavior (PlayableAreaBehavior behavior) {
        if (this.PossibleActions == null) {
            return;
        }
        // The target is the view object held by the tapped playable area.
        var action = this.ActionToPerformWithTarget(this.PossibleActions, behavior.Behavior);
        if (action != null) {
            // Only simple card actions are committed; a matched action of another kind is ignored
            // without a log.
            if (action is ISimpleCardAction) {
                // Targets are hidden before the commit; failure shows them again, success clears
                // the selection.
                this.HideSelections();
                ISimpleCardAction simpleAction = (ISimpleCardAction)action;
                this.CommitAction(simpleAction, this.HandlePlaceSpoilsCommitSuccess, this.HandlePlaceSpoilsCommitFailure);
            }
        } else {
            LogHelper.LogError("Cannot perform action with behavior: " + behavior);
        }
    }
    
    protected void HandlePlaceSpoilsCommitSuccess () {
        this.PossibleActions = null;
        this.SelectedCard = null;
    }
    
    protected void HandlePlaceSpoilsCommitFailure () {
        this.ShowSelections();
    }
    
    /// <summary>
    /// Returns the first action matching the target: a property placement needs a fief view whose
    /// GroupID equals the action's TargetFief, and a fief placement needs a player view whose model
    /// is the action's actor. Null when none matches.
    /// </summary>
    protected IOrtusAction ActionToPerformWithTarget (List<IOrtusAction> actions, object target) {
        foreach (var action in actions) {
            if (action is SpoilsAddPropertyAction && target is IFiefBehavior) {
                var knownAction = (SpoilsAddPropertyAction)action;
                // The fief view is read through ICardCollectionBehavior to get its GroupID, so it
                // must implement that too.
                var targetFief = (ICardCollectionBehavior)target;
                if (knownAction.TargetFief.Equals(targetFief.GroupID)) {
                    return action;
                }
            } else if (action is SpoilsAddFiefAction && target is IPlayerBehavior) {
                var knownAction = (SpoilsAddFiefAction)action;
                var targetPlayer = (IPlayerBehavior)target;
                if (knownAction.Actor.Equals(targetPlayer.PlayerModel)) {
                    return action;
                }
            }
        }
        return null;
    }
};
