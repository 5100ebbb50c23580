/*
 * Lets the player pick hand cards to place as Towers, then confirm or cancel. Each tap on a card
 * that CreateTowersAction accepts toggles it in or out of TowersCreated and plays a matching
 * animation. Confirm commits the action when at least one tower is chosen. Cancel, or Confirm with
 * none chosen, returns every chosen card to the hand and moves to the idle or game-over state.
 * successfulTowerPlacement is set only from the commit callback, and TearDown reads it to decide
 * whether the chosen cards must be returned.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TowerSelectionUserInteractionState : BaseUserInteractionState
{
    /// <summary>
    /// Set only inside the CommitAction callback. While false, TearDown treats the state as
    /// abandoned and animates every chosen card back into the hand.
    /// </summary>
    private bool successfulTowerPlacement;

    public TowerSelectionUserInteractionState(UserInteractionBehaviour context, CreateTowersAction action) : base(context)
    {
        ActiveAction = action;
    }

    public CreateTowersAction ActiveAction { get; set; }

    #region BaseUserInteractionState

    public override string TutorialText
    {
        get
        {
            return "[990000][i]Towers[/i][-] are very helpful in defending, because they automatically negate damage from an attack on your [990000][i]Fiefs[/i][-]. Furthermore, [990000][i]Towers[/i][-] only take damage when they are specifically the target of an attack. In this case, each [990000][i]Tower[/i][-] is destroyed and discarded upon taking 1 point of damage, once damage is first absorbed by any fielded defending forces.\n\nTo add more [990000][i]Towers[/i][-], simply select one or more cards in your hand to be placed as [990000][i]Towers[/i][-], then press the \"[990000][b]Confirm[/b][-]\" button to the right of your Earldom. To change your mind and exit [990000][i]Towering[/i][-] mode, press the \"[990000][b]Cancel[/b][-]\" button.";
        }
    }

    /// <summary>
    /// Returns false so the hand stays in the raised mode that SetUp sets for the whole selection.
    /// </summary>
    public override bool CanChangeHandMode()
    {
        return false;
    }

    public override void SetUp()
    {
        SetStateLabelText("Select Cards to Tower", InGameFlourishState.Tower);

        // Towers are shown, and the hand raised, for the acting player, which need not be the one
        // the camera follows.
        PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveAction.Actor);
        playerBehavior.ShowTowers(0.5f);

        playerBehavior.SetPlayerHandMode(PlayerHandMode.HandUp, 0.5f);
        UpdateButtons();
    }

    public override void TearDown()
    {
        // Clean up, in case we fell through or did this in an illegal manner
        if (successfulTowerPlacement == false)
        {
            // Disabled first so that no more taps are handled while the cards animate back. Only
            // the visuals are reverted here, since TowersCreated is not cleared.
            Enabled = false;
            this.RemoveAllCardsAndAnimate();
        }

        HideAllButtons();
        ClearStateLabelText();

        PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveAction.Actor);
        playerBehavior.HideTowers(0.5f);
    }

    protected virtual void UpdateButtons()
    {
        // The first flag is true only when at least one tower has been chosen. The Cancel flag is
        // always true.
        ShowConfirmAndCancelButtons(ActiveAction.TowersCreated.Count > 0, true, "Confirm", "Cancel");
    }

    private void CancelTowerSelectionAndChangeUIS()
    {
        Enabled = false;
        this.RemoveAllCardsAndAnimate();

        if (Context.Match.IsGameOver())
        {
            Context.CurrentState = new GameOverUserInteractionState(Context);
        }
        else
        {
            this.Context.CurrentState = new IdleUserInteractionState(Context);
        }
    }

    public override void DidTapCardBehavior(ICardBehavior cardBehavior)
    {
        if (cardBehavior.CardModel != null)
        {
            ICard card = cardBehavior.CardModel;

            // CanAddCard decides whether a card can be toggled at all. A card that is already
            // chosen and passes the check is removed, any other passing card is added. Model and
            // animation change together so the table matches TowersCreated.
            if (ActiveAction.CanAddCard(card))
            {
                if (ActiveAction.TowersCreated.Contains(card))
                {
                    ActiveAction.RemoveTower(card);
                    AnimateCardRemoval(cardBehavior.CardModel);
                }
                else
                {
                    ActiveAction.AddTower(card);
                    AnimateCardAddition(cardBehavior.CardModel);
                }
            }
            else
            {
                LogHelper.Log("Cannot tower with card: " + card);
            }

            // Runs after every tap on a card with a model, so the Confirm flag follows the current
            // tower count.
            UpdateButtons();
        }
        else
        {
            LogHelper.LogError("Cannot tower with cardBehavior: " + cardBehavior);
        }
    }

    public override void DidTapConfirmButton()
    {
        // With zero towers, Confirm behaves exactly like Cancel.
        if (ActiveAction.TowersCreated.Count > 0)
        {
            // The temporary towers are consolidated before the commit, and buttons and label are
            // cleared at once, so nothing can be tapped while the action is processed.
            AnimateCardConsolidation();

            HideAllButtons();
            ClearStateLabelText();

            this.CommitAction(ActiveAction, () =>
            {
                this.successfulTowerPlacement = true;
            });
        }
        else
        {
            this.CancelTowerSelectionAndChangeUIS();
        }       
    }

    public override void DidTapCancelButton()
    {
        this.CancelTowerSelectionAndChangeUIS();
    }

    #endregion

    protected void AnimateCardConsolidation()
    {
        PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveAction.Actor);
        playerBehavior.TowersBehavior.ConsolidateTowers();
    }

    /// <summary>
    /// The three steps share the same 0 to 1 timing inside a one-second sequence, so the card
    /// leaves the hand, appears as a temporary tower and plays its sound together.
    /// </summary>
    protected void AnimateCardAddition(ICard card)
    {
        List<AnimationAction> animationActions = new List<AnimationAction>();
        PlayerBehavior behavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveAction.Actor);

        animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration)
        {
            behavior.RemoveCardsFromHand(new List<ICard> { card }, duration);
        }));

        animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration)
        {
            behavior.TowersBehavior.AddTemporaryTowers(new List<ICard> { card }, duration);
        }));
        
        animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration) 
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("cardWoosh", Vector3.zero);
        }));
        
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1f, animationActions.ToArray());
    }

    /// <summary>
    /// Mirrors AnimateCardAddition with the same timing: the card goes back to the hand and its
    /// temporary tower is removed.
    /// </summary>
    protected void AnimateCardRemoval(ICard card)
    {
        List<AnimationAction> animationActions = new List<AnimationAction>();
        PlayerBehavior behavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveAction.Actor);

        animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration)
        {
            behavior.AddCardsToHand(new List<ICard> { card }, duration);
        }));

        animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration)
        {
            behavior.TowersBehavior.RemoveTemporaryTowers(new List<ICard>{ card }, duration);
        }));

        animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("cardWoosh", Vector3.zero);
        }));

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1f, animationActions.ToArray());
    }

    /// <summary>
    /// Queues one return animation per chosen card and leaves the action's tower list unchanged.
    /// </summary>
    protected void RemoveAllCardsAndAnimate()
    {
        foreach (ICard card in ActiveAction.TowersCreated)
        {
            AnimateCardRemoval(card);
        }
    }
}
