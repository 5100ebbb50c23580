/*
 * Drives the defending or continuing side of a political struggle while a politics action is
 * waiting for a reply. SetUp labels the step by turn state, can make hand cards glow when they
 * have possible sub-actions, and shows a Concede button. A tapped card is sent to the engine, with
 * a fief anchor replaced by its lord card, and any resulting sub-actions open target selection, or
 * the game-over state if the match has ended. Concede commits the engine's first resigning action.
 * Both paths read the politicsAction field inherited from the base class.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class PoliticsUserInteractionState : PoliticsBaseUserInteractionState {
    public PoliticsUserInteractionState(UserInteractionBehaviour context) : base (context) {
    }
    
    public override string TutorialText {
        get {
            // Counter and vassal turn states have their own help text; any other state falls back
            // to the base class text.
            var turnState = this.Context.Match.CurrentTurn().CurrentTurnState;
            if (turnState == TurnState.PoliticsWaitingForCounter) {
                return "When a political attack is played against you, the opponent's politics card will show in the center, and the target of the attack (cards belonging to you) will be highlighted. A [990000][i]Treachery[/i][-] card seeks to destroy your belongings, while an [990000][i]Intrigue[/i][-] card wishes to steal them.\n\nTo attempt to thwart the attack, you may play an [990000][i]Allies[/i][-] card from your hand. To do so, tap the [990000][i]Allies[/i][-] card in your hand, then tap the highlighted area in the center of the table. Note that this action is not guaranteed to defend the attack, since your opponent may continue the [990000][i]Political Struggle[/i][-] by playing [990000][i]Vassals[/i][-] from his or her hand or [990000][i]Fiefs[/i][-].\n\nIf you do not wish to stop the attack, or you have no [990000][i]Allies[/i][-] cards in your hand, press the \"[990000][b]Concede[/b][-]\" button to admit defeat.";
            } else if (turnState == TurnState.PoliticsWaitingForVassal) {
                return "If an [990000][i]Allies[/i][-] card has been played in response to a political attack, a [990000][i]Political Struggle[/i][-] has been initiated. Each side of the political attack must then, in turn, play a [990000][i]Vassal[/i][-] card, either from the hand or from a [990000][i]Fief[/i][-], until one side concedes, being unable or unwilling to do so. Once complete, all [990000][i]Vassals[/i][-] played from the hand are discarded, and all participating [990000][i]Vassal[/i][-] Lords from the losing side are also discarded. If the person who started the political attack is the one to concede, the attack is thwarted. Otherwise, the attack succeeds and the effects carry through.\n\nIt is your turn to continue the [990000][i]Political Struggle[/i][-]. If you want to give up, press the \"[990000][b]Concede[/b][-]\" button in the lower right. To continue the [990000][i]Political Struggle[/i][-], tap a [990000][i]Vassal[/i][-] in your hand or in one of your [990000][i]Fiefs[/i][-], then tap the highlighted area in the center of the table.";
            } else {
                return base.TutorialText;
            }
        }
    }
    
    /// <summary>
    /// A card glows only if the engine reports at least one politics sub-action for it against the
    /// pending politics action.
    /// </summary>
    void ShowCardGlowsInHand () {
        foreach (var card in this.Context.Match.CurrentPlayer().Hand) {
            if (this.Context.Engine.PossiblePoliticsSubActionsForCard(this.Context.Match, this.Context.Match.CurrentPlayer(), card, this.politicsAction).Count > 0) {
                (ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior).ShouldGlowInHand (true);
            }
        }
    }
    
    /// <summary>
    /// Uses the hand of the player whose perspective is shown, and turns off the glow only on cards
    /// that report IsHighlighted.
    /// </summary>
    void HideCardGlowsInHand () {
        foreach (var card in MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective().Hand) {
            var cardBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel (card) as CardBehavior;
            if (cardBehavior.IsHighlighted) {
                cardBehavior.ShouldGlowInHand (false);
            }
        }
    }
    
    public override void SetUp () {
        // Waiting for a counter means no Allies card has been played yet, so the step starts the
        // struggle; any other state continues it.
        if (this.Context.Match.CurrentTurn().CurrentTurnState == TurnState.PoliticsWaitingForCounter) {
            this.SetStateLabelText ("Initiate Struggle", InGameFlourishState.Politics);
        } else {
            this.SetStateLabelText ("Continue Struggle", InGameFlourishState.Politics);
        }
        // Glows are skipped when the setting is off; TearDown still runs HideCardGlowsInHand.
        if (CymeMexSettings.Instance.CardGlowEnabled) {
            this.ShowCardGlowsInHand ();
        }
        this.ShowTextButton ("Concede");
    }
    
    public override void TearDown () {
        this.ClearStateLabelText();
        this.HideCardGlowsInHand();
        this.HideAllButtons();
    }
    
    public override void DidTapCardBehavior (ICardBehavior cardBehavior) {
        if (cardBehavior.CardModel != null) {
            ICard card = cardBehavior.CardModel;
            // Tapping a fief's anchor is treated as tapping its lord, so a lord inside a fief can
            // be played as a vassal.
            ICard lordCard = this.LordCardFromFiefAnchor(card);
            if (lordCard != null) {
                card = lordCard;
            }
            List<IOrtusAction> actions = this.Context.Engine.PossiblePoliticsSubActionsForCard(this.Context.Match, this.Context.Match.CurrentPlayer(), card, this.politicsAction);
            // A card with no sub-actions is ignored and the state stays put.
            if (actions.Count > 0) {
                // Game over is checked before opening target selection.
                if (this.Context.Match.IsGameOver()) {
                    this.Context.CurrentState = new GameOverUserInteractionState(this.Context);
                } else {
                    this.Context.CurrentState = new TargetSelectionUserInteractionState(this.Context, card, actions);
                }
            }
        } else {
            LogHelper.LogError("Cannot perform action with cardBehavior: " + cardBehavior);
        }
    }
    
    public override void DidTapSingleGUIButton () {
        // Conceding commits the first resigning action the engine offers; with none, the tap does
        // nothing.
        List<IOrtusAction> actions = this.Context.Engine.PossiblePoliticsResigningActions(this.Context.Match, this.Context.Match.CurrentPlayer(), this.politicsAction);
        if (actions.Count > 0) {
            this.CommitAction(actions[0]);
        }
    }
};
