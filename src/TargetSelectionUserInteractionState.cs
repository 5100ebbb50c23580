/*
 * Runs the step after the player has chosen a card, while they pick a target for one of the
 * candidate actions that card allows. SetUp raises or outlines the trigger card and shows targets
 * for every action in ActiveActions. Each tap handler then passes the tapped object to
 * ActionToPerformWithTarget. If an action matches, the targets are hidden and that action is
 * committed; tapping the trigger card again cancels back to a state chosen from the current turn
 * state. The isShowingSelectionAndTargets flag is shared between SetUp, HideSelectionAndTargets
 * and TearDown so the targets are hidden only once.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class TargetSelectionUserInteractionState : BaseUserInteractionState
{
    /// <summary>
    /// True from the end of SetUp until HideSelectionAndTargets runs. TearDown reads it so that a
    /// state left after a committed action does not hide the targets a second time.
    /// </summary>
    private bool isShowingSelectionAndTargets;

    /// <summary>
    /// The card and action list are stored as given. SetUp, TearDown and every tap handler read
    /// them, so both must be set before SetUp runs.
    /// </summary>
    public TargetSelectionUserInteractionState(UserInteractionBehaviour context, ICard card, List<IOrtusAction> actions) : base(context)
    {
        TriggerCard = card;
        ActiveActions = actions;
    }

    #region BaseUserInteractionState

    public override string TutorialText
    {
        get
        {
            if (TriggerCard == null)
            {
                return "No tutorial text available.";
            }

            // Several card types share wording: Palace and Castle, and Prince and Champion, differ
            // only in the card name. Vassal and Monk add a second paragraph about sending an
            // emissary to the Vikings. Any type without a case, like a null TriggerCard, gets the
            // fallback text.
            switch (TriggerCard.Type)
            {
                case CardType.Palace:
                    return "Tap the highlighted area near your existing [990000][i]Fiefs[/i][-] to place your new [990000][i]Fief[/i][-].";
                case CardType.Castle:
                    return "Tap the highlighted area near your existing [990000][i]Fiefs[/i][-] to place your new [990000][i]Fief[/i][-].";
                case CardType.Marketplace:
                    return "Tap the highlighted area next to one of your [990000][i]Fiefs[/i][-] to place your [990000][i]Market Town[/i][-] on that [990000][i]Fief[/i][-].";
                case CardType.Land:
                    return "Tap the highlighted area next to one of your [990000][i]Fiefs[/i][-] to place your [990000][i]Land[/i][-] on that [990000][i]Fief[/i][-].";
                case CardType.Cathedral:
                    return "Tap the highlighted area next to one of your [990000][i]Fiefs[/i][-] to place your [990000][i]Cathedral[/i][-] on that [990000][i]Fief[/i][-].";
                case CardType.Church:
                    return "Tap the highlighted area next to one of your [990000][i]Fiefs[/i][-] to place your [990000][i]Church[/i][-] on that [990000][i]Fief[/i][-].";
                case CardType.Prince:
                    return "Tap the highlighted area just above the [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-] card of one of your [990000][i]Fiefs[/i][-] in order to install your [990000][i]Prince[/i][-] as a [990000][i]Lord[/i][-]. This will replace the [990000][i]Fief's[/i][-] existing [990000][i]Lord[/i][-], if one exists.";
                case CardType.Champion:
                    return "Tap the highlighted area just above the [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-] card of one of your [990000][i]Fiefs[/i][-] in order to install your [990000][i]Champion[/i][-] as a [990000][i]Lord[/i][-]. This will replace the [990000][i]Fief's[/i][-] existing [990000][i]Lord[/i][-], if one exists.";
                case CardType.Vassal:
                    return "Tap the highlighted area just above the [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-] card of one of your [990000][i]Fiefs[/i][-] in order to install your [990000][i]Vassal[/i][-] as a [990000][i]Lord[/i][-]. This will replace the [990000][i]Fief's[/i][-] existing [990000][i]Lord[/i][-], if one exists.\n\nTo send the [990000][i]Vassal[/i][-] to the Vikings as an emissary and improve your relations with them, tap the highlighted area next to the [990000][i]Vikings' Deck[/i][-].";
                case CardType.Monk:
                    return "Tap the highlighted area just above the [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-] card of one of your [990000][i]Fiefs[/i][-] in order to install your [990000][i]Monk[/i][-] as a Lord. This will replace the Fief's existing Lord, if one exists. A [990000][i]Monk Lord[/i][-], also known as an [990000][i]Abbot[/i][-], has the special ability of forcing a player to reveal his or her hand. This action may not be prevented with an [990000][i]Allies[/i][-] card.\n\nTo send the [990000][i]Monk[/i][-] to the [990000][i]Vikings[/i][-] as an emissary and improve your relations with them, tap the highlighted area next to the [990000][i]Vikings' Deck[/i][-].";
                case CardType.Mercenary:
                    return "Tap the highlighted area above your [990000][i]Fiefs[/i][-] area to put your [990000][i]Mercenary[/i][-] into play.";
                case CardType.Banquet:
                    return "Press the highlighted area in the center of the table to play the [990000][i]Banquet[/i][-] card.";
                case CardType.Banner:
                    {
                        string tutorial;
                        // The Banner text is built from parts, since which options apply depends
                        // on the live match.
                        bool canCoronate = CoronatePrinceAction.CanPerformAction(Context.Match, Context.Match.CurrentPlayer(), TriggerCard);
                        // True only when no living player is already King.
                        bool canBecomeKing = Context.Match.LivingPlayers.Any(player => player.IsKing) == false;
                        tutorial = "Tap the highlighted area in the center of the table to declare a [990000][i]Joust[/i][-].\n\n";
                        tutorial += canCoronate ? "Tap your [990000][i]Prince Lord[/i][-] to bequeath your Earldom to him and shuffle your [990000][i]Deck[/i][-].\n\n" : string.Empty;
                        // With canCoronate false and canBecomeKing true, the result is the joust
                        // line followed by the King line, each ending in two line breaks.
                        tutorial += canBecomeKing ? "Tap the highlighted area next to your [990000][i]Fief(s)[/i][-] to try to become [990000][i]King[/i][-].\n\n" : string.Empty;

                        return tutorial;
                    }
                default:
                    return "No tutorial text available.";
            }
        }
    }

    public ICard TriggerCard { get; set; }

    public List<IOrtusAction> ActiveActions { get; set; }

    public override void SetUp()
    {
        // The trigger card is looked for in the current player's hand first, then in their armies
        // hand. SetUp raises it with the matching select call over half a second.
        CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(TriggerCard);
        PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.Match.CurrentPlayer());

        if (playerBehavior.HandBehavior.AllCards.Contains(TriggerCard))
        {
            playerBehavior.SelectHandCard(cardBehavior, 0.5f, false);
        }
        else if (playerBehavior.ArmiesHandBehavior.AllCards.Contains(TriggerCard))
        {
            playerBehavior.SelectArmyCard(cardBehavior, 0.5f, false);
        }
        else
        {
            // A card in neither hand is still marked, with a gold outline only, so the player can
            // see what triggered the selection.
            LogHelper.LogWarning("Fell through with no Player Behavior duing selection of " + TriggerCard.Type);
            cardBehavior.SetOutlinedGold(true, 0.5f);
        }

        // Buttons are hidden because taps on the targets, or on the card itself, drive this state
        // rather than buttons.
        HideAllButtons();
        GameBehavior.Instance.ShowTargetsForActions(ActiveActions, 0.5f);

        // Set last, after the targets are shown, so HideSelectionAndTargets and TearDown know
        // there is something to undo.
        isShowingSelectionAndTargets = true;
    }

    public override void TearDown()
    {
        // Skipped when a commit has already called HideSelectionAndTargets, which clears the flag.
        if (isShowingSelectionAndTargets)
        {
            HideSelectionAndTargets();
        }

        // The trigger card's selection is undone by the same hand, armies hand, or outline-only
        // case that SetUp used. Here the player is looked up from Context.PlayerWithPerspective.
        CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(TriggerCard);
        PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.PlayerWithPerspective);
        
        if (playerBehavior.HandBehavior.AllCards.Contains(TriggerCard))
        {
            playerBehavior.DeselectHandCard(cardBehavior, 0.5f);
        }
        else if (playerBehavior.ArmiesHandBehavior.AllCards.Contains(TriggerCard))
        {
            playerBehavior.DeselectArmyCard(cardBehavior, 0.5f);
        }
        else
        {
            cardBehavior.SetOutlinedGold(false, 0.5f);
        }
    }

    /// <summary>
    /// A change of hand mode cancels selection only when the trigger card is still in one of the
    /// current player's hands.
    /// </summary>
    public override void DidUpdateHandModeWithSelectedCardForCurrentPlayer()
    {
        PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.Match.CurrentPlayer());
        
        if (playerBehavior.HandBehavior.AllCards.Contains(TriggerCard) || 
            playerBehavior.ArmiesHandBehavior.AllCards.Contains(TriggerCard))
        {
            CancelTargetSelection();
        }
    }

    private void CancelTargetSelection()
    {
        // Disabled before the new state is assigned. In the final else branch no state fits the
        // turn, so the state is re-enabled and stays active.
        Enabled = false;

        // Game over is checked first, so it wins over any turn state. Both politics waiting states
        // lead to the same politics state.
        if (Context.Match.IsGameOver())
        {
            Context.CurrentState = new GameOverUserInteractionState(Context);
        }
        else if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.PoliticsWaitingForCounter)
        {
            Context.CurrentState = new PoliticsUserInteractionState(Context);
        }
        else if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.PoliticsWaitingForVassal)
        {
            Context.CurrentState = new PoliticsUserInteractionState(Context);
        }
        else if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.Idle)
        {
            Context.CurrentState = new IdleUserInteractionState(Context);
        }
        else if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.JoustSelectAnte)
        {
            Context.CurrentState = new JoustingChooseAnteUserInteractionState(Context);
        }
        else
        {
            Enabled = true;
        }
    }

    /// <summary>
    /// A card tap has three possible outcomes, in this order. Tapping the trigger card cancels.
    /// Tapping a card that matches an action commits that action. Any other card is treated as a
    /// new card selection.
    /// </summary>
    public override void DidTapCardBehavior(ICardBehavior cardBehavior)
    {
        if (cardBehavior.CardModel == null)
        {
            // A behaviour with no card model is only logged and ignored.
            LogHelper.Log("Cannot perform action with cardBehavior: " + cardBehavior);
            return;
        }

        ICard card = cardBehavior.CardModel;

        if (card.Equals(TriggerCard))
        {
            CancelTargetSelection();
        } 
        else
        {
            // Stays false when no action matched, so the tap falls through to a new card
            // selection.
            bool didSomething = false;

            // check to see if this card being tapped corresponds to a target of an action
            IOrtusAction actionToPerform = ActionToPerformWithTarget(ActiveActions, cardBehavior);

            if (actionToPerform != null)
            {
                // Targets are hidden before the commit, which clears isShowingSelectionAndTargets
                // before TearDown can run.
                HideSelectionAndTargets();
                CommitAction(actionToPerform);
                didSomething = true;
            }

            if (didSomething == false)
            {
                UpdateUserInteractionStateForNewlySelectedCard(cardBehavior);
            }
        }
    }

    /// <summary>
    /// Play-area taps are matched through the area's inner Behavior, not the area itself. Taps that
    /// match no action are logged and leave the state unchanged.
    /// </summary>
    public override void DidTapPlayableAreaBehavior(PlayableAreaBehavior behavior)
    {
        // check to see if this footprint being tapped corresponds to a target of an action
        IOrtusAction actionToPerform = ActionToPerformWithTarget(ActiveActions, behavior.Behavior);

        if (actionToPerform != null)
        {
            HideSelectionAndTargets();
            CommitAction(actionToPerform);
        }
        else
        {
            LogHelper.LogError("Cannot perform action with behavior: " + behavior);
        }
    }

    /// <summary>
    /// Target-area taps can only commit an AbbotRevealAction, matched by the player held in the
    /// area's Context. A null behaviour, a null context, or a context that is not a player throws.
    /// </summary>
    public override void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior)
    {
        if (behavior != null &&
            behavior.Context != null)
        {
            if (behavior.Context is IPlayer)
            {
                IPlayer targetPlayer = (IPlayer)behavior.Context;
                // Only reveal actions are searched here. The first one whose TargetPlayer equals
                // the tapped player is used.
                List<IOrtusAction> abbotActions = ActiveActions.Where(candidate => candidate is AbbotRevealAction).ToList();

                IOrtusAction action = abbotActions.FirstOrDefault(delegate(IOrtusAction arg)
                {
                    return ((AbbotRevealAction)arg).TargetPlayer.Equals(targetPlayer);
                });

                // When no reveal action targets that player, nothing happens and the state stays
                // active.
                if (action != null)
                {
                    HideSelectionAndTargets();
                    CommitAction(action);
                }
            }
            else
            {
                throw new Exception("Unable to select player action with behavior: " + behavior.Context);
            }
        }
        else
        {
            throw new Exception("Unable to perform action with behavior: " + behavior);
        }
    }

    #endregion

    /// <summary>
    /// Undoes what SetUp showed. It hides the targets of all active actions and clears the gold
    /// outline over one second, then removes the trigger card from the current player's selected
    /// hand cards. Both the hand and armies-hand branches use RemoveHandCardFromSelected.
    /// </summary>
    protected void HideSelectionAndTargets()
    {
        ICardBehavior cardBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(TriggerCard);

        GameBehavior.Instance.HideTargetsForActions(ActiveActions, 1f);

        // When the trigger card has no mapped behaviour, only the targets are hidden. The flag is
        // still cleared at the end.
        if (cardBehavior != null)
        {
            cardBehavior.SetOutlinedGold(false, 1f);

            // The selection list is touched only while the match reports a current player.
            if (Context.Match.CurrentPlayer() != null)
            {
                PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(Context.Match.CurrentPlayer());

                if (playerBehavior.HandBehavior.AllCards.Contains(TriggerCard))
                {
                    playerBehavior.RemoveHandCardFromSelected(cardBehavior);
                }
                else if (playerBehavior.ArmiesHandBehavior.AllCards.Contains(TriggerCard))
                {
                    playerBehavior.RemoveHandCardFromSelected(cardBehavior);
                }
            }
        }

        isShowingSelectionAndTargets = false;
    }

    /// <summary>
    /// Returns the first action in list order whose target rule accepts the object, or null if none
    /// does. Each action type accepts only certain target kinds. For example, with a list of
    /// [BanquetAction, JoustParentAction] and an IGameBehavior target, the BanquetAction is
    /// returned and the joust is never reached.
    /// </summary>
    protected IOrtusAction ActionToPerformWithTarget(List<IOrtusAction> actions, object target)
    {
        foreach (IOrtusAction action in actions)
        {
            if (action is BuildFiefAction)
            {
                if (target is IPlayerBehavior)
                {
                    BuildFiefAction buildFiefAction = (BuildFiefAction)action;
                    IPlayerBehavior playerBehavior = (IPlayerBehavior)target;

                    // A fief can be built only by tapping the acting player's own player
                    // behaviour.
                    if (buildFiefAction.Actor.Equals(playerBehavior.PlayerModel))
                    {
                        return action;
                    }
                }
            }
            else if (action is AddPropertyAction)
            {
                if (target is ICardCollectionBehavior)
                {
                    AddPropertyAction propertyAction = (AddPropertyAction)action;
                    ICardCollectionBehavior collectionBehavior = (ICardCollectionBehavior)target;

                    // Property and lord targets match when the collection's GroupID equals the
                    // action's TargetFief.
                    if (propertyAction.TargetFief.Equals(collectionBehavior.GroupID))
                    {
                        return action;
                    }
                }
            }
            else if (action is InstallLordAction)
            {
                InstallLordAction installLordAction = (InstallLordAction)action;

                if (target is ICardCollectionBehavior)
                {
                    ICardCollectionBehavior collectionBehavior = (ICardCollectionBehavior)target;

                    if (installLordAction.TargetFief.Equals(collectionBehavior.GroupID))
                    {
                        return action;
                    }
                }
                else if (target is ICardBehavior)
                {
                    ICardBehavior cardBehavior = (ICardBehavior)target;

                    // A lord can also be installed by tapping the fief's anchor card, meaning the
                    // Castle or Palace under it.
                    if (installLordAction.TargetFief.Anchor.Equals(cardBehavior.CardModel))
                    {
                        return action;
                    }
                }
            }
            else if (action is ReplaceLordAction)
            {
                if (target is ICardBehavior)
                {
                    ReplaceLordAction replaceLordAction = (ReplaceLordAction)action;
                    ICardBehavior cardBehavior = (ICardBehavior)target;

                    // A replacement matches either when the sitting lord card itself is tapped or
                    // when the anchor card of one of the actor's fiefs is tapped. The second case
                    // holds only if that fief's lord is the lord being replaced.
                    if (replaceLordAction.ReplacedLordCard.Equals(cardBehavior.CardModel))
                    {
                        return action;
                    }

                    foreach (IFief fief in action.Actor.Fiefs)
                    {
                        if (cardBehavior.CardModel.Equals(fief.Anchor) &&
                            fief.Lord != null &&
                            fief.Lord.Equals(replaceLordAction.ReplacedLordCard))
                        {
                            return action;
                        }
                    }
                }
            }
            else if (action is PlaceMercenaryAction)
            {
                if (target is IPlayerBehavior)
                {
                    PlaceMercenaryAction mercenaryAction = (PlaceMercenaryAction)action;
                    IPlayerBehavior playerBehavior = (IPlayerBehavior)target;

                    if (mercenaryAction.Actor.Equals(playerBehavior.PlayerModel))
                    {
                        return action;
                    }
                }
            }
            else if (action is BanquetAction)
            {
                // Banquet and joust actions match any game-level target, with no further check.
                if (target is IGameBehavior)
                {
                    return action;
                }
            }
            else if (action is JoustParentAction) 
            {
                if (target is IGameBehavior)
                {
                    return action;
                }
            }
            else if (action is SlotArmyAction)
            {
                if (target is ICardCollectionBehavior)
                {
                    SlotArmyAction slotArmyAction = (SlotArmyAction)action;
                    ICardCollectionBehavior collectionBehavior = (ICardCollectionBehavior)target;

                    if (slotArmyAction.TargetArmyLeader.Equals(collectionBehavior.GroupID))
                    {
                        return action;
                    }
                }
            }
            else if (action is JoustOptOutAction)
            {
                // Opting out of a joust and playing a banner match any card collection tap,
                // whatever its GroupID.
                if (target is ICardCollectionBehavior)
                {
                    return action;
                }
            }
            else if (action is PlayBannerAction)
            {
                if (target is ICardCollectionBehavior)
                {
                    return action;
                }
            }
            else if (action is CoronatePrinceAction)
            {
                // Coronation matches the Prince card itself, or the anchor of the actor's fief
                // whose lord is that Prince. This follows the same two-way rule as the lord
                // replacement above.
                if (target is ICardBehavior)
                {
                    CoronatePrinceAction coronateAction = (CoronatePrinceAction)action;
                    ICardBehavior cardBehavior = (ICardBehavior)target;

                    if (cardBehavior.CardModel != null &&
                        coronateAction.PrinceCard.Equals(cardBehavior.CardModel))
                    {
                        return action;
                    }
                    foreach (IFief fief in action.Actor.Fiefs)
                    {
                        if (cardBehavior.CardModel.Equals(fief.Anchor) &&
                            fief.Lord != null &&
                            fief.Lord.Equals(coronateAction.PrinceCard))
                        {
                            return action;
                        }
                    }
                }
            }
            else if (action is CounterAction)
            {
                // Counter and Vassal-as-politics actions match only the central politics area.
                if (target is PoliticsCenterAreaBehavior)
                {
                    return action;
                }
            }
            else if (action is PlayVassalAsPoliticsAction)
            {
                if (target is PoliticsCenterAreaBehavior)
                {
                    return action;
                }
            }
            else if (action is AbbotRevealAction)
            {
                // Only a card behaviour target can match a reveal action; other targets are
                // passed over.
                AbbotRevealAction revealAction = (AbbotRevealAction)action;
                ICardBehavior cardBehavior = target as ICardBehavior;
                ICard card = cardBehavior != null ? cardBehavior.CardModel : null;

                // The tapped card must be in the target player's hand.
                if (card != null && revealAction.TargetPlayer.Hand.Contains(card))
                {
                    return action;
                }
            }
            else if (action is SendEmissaryAction)
            {
                // An emissary matches any card collection tap, or a tap on a card already in the
                // Vikings' discard pile.
                if (target is ICardCollectionBehavior)
                {
                    return action;
                }
                else if (target is ICardBehavior)
                {
                    ICardBehavior cardBehavior = (ICardBehavior)target;

                    if (Context.Match.VikingsPlayer.DiscardPile.Contains(cardBehavior.CardModel))
                    {
                        return action;
                    }
                }
            }
        }

        // Null tells the callers that the tap did not match any active action.
        return null;
    }
}
