/*
 * Runs one side's damage-assignment step of a battle: it creates or receives a
 * MilitaryDamageAssignmentAction, auto-assigns the required damage, then lets the player tap cards
 * to place or clear damage and commits when Confirm is tapped. The label, the Confirm button, the
 * damage widget, the per-card markers, the ransom markers and the revealed towers are all derived
 * from the shared activeAction's DamageAssignment and refreshed after each tap. SetUp must run
 * before any tap or TearDown, since activeAction may only be created there. If the commit fails,
 * the hidden indicators and button are restored so the player can try again.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class AttackDamageAssignmentUserInteractionState : AttackBaseUserInteractionState
{
    /// <summary>
    /// May be passed in already built. When it is null, SetUp creates it. Its Actor is the player
    /// whose cards, towers and markers this state shows.
    /// </summary>
    protected MilitaryDamageAssignmentAction activeAction;

	public AttackDamageAssignmentUserInteractionState(UserInteractionBehaviour context, MilitaryDamageAssignmentAction action = null) : base(context)
	{
        activeAction = action;
	}

    public override string TutorialText
    {
        get { return "Your forces have performed admirably, but some of them may have been killed or captured in battle. Depending on the nature and outcome of the attack, all damage may be assigned automatically, or you may need to manually assign damage to cards of your choosing (only those involved in the attack, or [990000][i]Towers[/i][-]) by tapping on them. Or you may not be taking any damage at all!\n\nEach red marker represents one point of damage. If you must assign damage manually, the red markers on the left side of the screen will indicate how much damage your opponent has sent to your Earldom. When you tap on a card, a red marker will move to that card, and a white marker, representing damage already assigned, will take its place. Once all the damage is assigned to your forces (or damage is already assigned to all valid targets), press the \"[990000][b]Confirm[/b][-]\" button to continue to the next phase."; }
    }

    /// <summary>
    /// True only when the defender is assigning damage from an attack of type AttackTowers. For
    /// example, the attacker's own assignment gives false whatever the attack type.
    /// </summary>
    private bool ShouldRevealTowers
    {
        get
        {
            return !activeAction.IsAttackerDamageAssignment && activeAction.AttackAction.Type == ActionType.AttackTowers;
        }
    }

    /// <summary>
    /// Returns the first ransom sub-action of the attack whose actor equals the assigning player,
    /// or null when there is none; in that case the ransom markers are skipped.
    /// </summary>
    private IMilitaryRansomAction RansomActionForActivePlayer
    {
        get
        {
            foreach (ISubAction subAction in attackAction.SubActions)
            {
                if (subAction is MilitaryRansomAction && subAction.Actor.Equals(activeAction.Actor))
                {
                    return (IMilitaryRansomAction)subAction;
                }
            }
            return null;
        }
    }

    public override void SetUp()
    {
        // The turn state picks the side: in BattleAttackDamageResolution the attacker assigns
        // (flag true), and otherwise the target player assigns (flag false).
        if (activeAction == null)
        {
            if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleAttackDamageResolution)
            {
                activeAction = new MilitaryDamageAssignmentAction(Context.Match, attackAction.Actor, attackAction, true);
                // Auto-assigning before SetUpUI lets the label, the button and the markers reflect
                // any damage already placed.
                activeAction.DamageAssignment.AutoAssignRequiredDamage(forceFullDamage: false);
            }
            else
            {
                activeAction = new MilitaryDamageAssignmentAction(Context.Match, attackAction.TargetPlayer, attackAction, false);
                activeAction.DamageAssignment.AutoAssignRequiredDamage(forceFullDamage: false);
            }
        }

        SetUpUI();
    }

    public override void TearDown()
    {
        if (ShouldRevealTowers)
        {
            IPlayerBehavior behavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(activeAction.Actor);
            behavior.HideTowers(0.5f);
        }

        ClearStateLabelText();
        HideIndicators();
        HideAllButtons();
    }

    protected void SetUpUI()
    {
        // Set up label indicator
        string labelText = string.Empty;
        if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleAttackDamageResolution)
        {
            labelText = "Assign Damage";
        }
        else
        {
            labelText = "Assign Damage";
        }
        // The label becomes "Resolve Battle" once nothing is left to place by hand, either because
        // every point is placed or because the damage is predetermined.
        if (activeAction.DamageAssignment.IsAllPossibleDamageAssigned() || activeAction.DamageAssignment.IsDamagePredetermined())
        {
            labelText = "Resolve Battle";
        }
        SetStateLabelText(labelText, InGameFlourishState.Attack);

        if (ShouldRevealTowers)
        {
            IPlayerBehavior behavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(activeAction.Actor);
            behavior.ShowTowers(0.5f);
        }

        UpdateVisibleButtons();

        InGameDamageWidgetBehavior.Instance.Show();
        InGameDamageWidgetBehavior.Instance.SetUp(activeAction.DamageAssignment.IncomingDamage());
        ShowIndicators();

        // The camera is refocused only from AngleCenter mode and only when there is incoming
        // damage.
        if (CameraBehavior.Instance.Mode == CameraZoomMode.AngleCenter)
        {
            if (activeAction.DamageAssignment.IncomingDamage() > 0)
            {
                // Refocus happens for the attacker's assignment, for a tower attack, or when the
                // damage is less than the blocking cards plus the towers. For example, 3 damage
                // against 2 cards and 2 towers (4) refocuses, while 4 damage does not.
                if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleAttackDamageResolution ||
                    attackAction.Type == ActionType.AttackTowers ||
                    (activeAction.BlockingForce() != null && activeAction.DamageAssignment.IncomingDamage() < activeAction.BlockingForce().CardOriginPairs.Count + activeAction.Actor.Towers.Count))
                {
                    CameraBehavior.Instance.AdjustCameraFocus(activeAction.Actor, CameraZoomMode.AngleCenter, 1f, false);
                }
            }
        }
    }

    /// <summary>
    /// Tower cards stay face down unless ShouldRevealTowers holds. Every other card is shown face
    /// up.
    /// </summary>
    protected bool GetIsCardFaceUp(ICard card)
    {
        if (activeAction.Actor.Towers.Contains(card) && !ShouldRevealTowers)
        {
            return false;
        }
        return true;
    }

    protected void UpdateButtonsAndHUDIndicators()
    {
        UpdateVisibleButtons();
        ShowPlayerDamageIndicators();
    }

    private void UpdateVisibleButtons()
    {
        // The flag passed for Confirm uses the same test as the label and DidTapSingleGUIButton,
        // so the button and the commit check stay in step.
        bool isAllAssigned = false;
        if (activeAction.DamageAssignment.IsAllPossibleDamageAssigned() || activeAction.DamageAssignment.IsDamagePredetermined())
        {
            isAllAssigned = true;
        }
        ShowTextButton("Confirm", isAllAssigned);
    }

    private void ShowPlayerDamageIndicators()
    {
        InGameDamageWidgetBehavior.Instance.SetAssigned(activeAction.DamageAssignment.AssignedDamage());
    }

    private void ShowCardDamageIndicators()
    {
        // Cards that have no mapped behavior are skipped rather than treated as errors.
        foreach (KeyValuePair<ICard, int> pair in activeAction.DamageAssignment.AssignmentPairs)
        {
            ICardBehavior behavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(pair.Key);
            if (behavior != null)
            {
                behavior.ShowDamageIndicators(pair.Value, GetIsCardFaceUp(pair.Key));
            }
        }
    }

    private void HideCardDamageIndicators()
    {
        foreach (KeyValuePair<ICard, int> pair in activeAction.DamageAssignment.AssignmentPairs)
        {
            ICardBehavior behavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(pair.Key);
            if (behavior != null)
            {
                behavior.RemoveDamageIndicators();
            }
        }
    }

    /// <summary>
    /// Paired with HideIndicators. Both look up the same ransom action, so markers that were shown
    /// get hidden again.
    /// </summary>
    private void ShowIndicators()
    {
        ShowPlayerDamageIndicators();
        ShowCardDamageIndicators();

        IMilitaryRansomAction ransomAction = RansomActionForActivePlayer;
        if (ransomAction != null)
        {
            ShowRansomIndicatorsWithAction(ransomAction);
        }
    }

    private void HideIndicators()
    {
        InGameDamageWidgetBehavior.Instance.Hide();
        HideCardDamageIndicators();

        IMilitaryRansomAction ransomAction = RansomActionForActivePlayer;
        if (ransomAction != null)
        {
            HideRansomIndicatorsWithAction(ransomAction);
        }
    }

    /// <summary>
    /// A tap toggles the card: a card that already holds damage is reset to 0, and a card with none
    /// gets as much as it can take. In both cases CanAssignDamage must allow the change first.
    /// </summary>
    public override void DidTapCardBehavior(ICardBehavior cardBehavior)
    {
        if (cardBehavior.CardModel != null)
        {
            ICard card = cardBehavior.CardModel;

            // Predetermined damage cannot be changed by hand, so taps are ignored.
            if (activeAction.DamageAssignment.IsDamagePredetermined())
            {
                return;
            }

            if (activeAction.DamageAssignment.DamageForCard(card) > 0)
            {
                if (activeAction.DamageAssignment.CanAssignDamage(card, 0))
                {
                    activeAction.DamageAssignment.AssignDamage(card, 0);
                    cardBehavior.RemoveDamageIndicators();
                    UpdateButtonsAndHUDIndicators();
                }
            }
            else
            {
                // The damage is capped by what the card can hold and by what is still unassigned.
                // For example, with a max of 3, incoming 5 and assigned 4, it gets 1.
                int damage = System.Math.Min(activeAction.DamageAssignment.MaxAssignableDamageForCard(card), activeAction.DamageAssignment.IncomingDamage() - activeAction.DamageAssignment.AssignedDamage());
                if (activeAction.DamageAssignment.CanAssignDamage(card, damage))
                {
                    activeAction.DamageAssignment.AssignDamage(card, damage);
                    cardBehavior.ShowDamageIndicators(damage, GetIsCardFaceUp(card));
                    UpdateButtonsAndHUDIndicators();
                }
            }
        }
        else
        {
            LogHelper.LogError("Cannot perform action with cardBehavior: " + cardBehavior);
        }
    }

    public override void DidTapSingleGUIButton()
    {
        // Same completion test as Confirm. Until it passes, the tap does nothing.
        if (activeAction.DamageAssignment.IsAllPossibleDamageAssigned() || activeAction.DamageAssignment.IsDamagePredetermined())
        {
            HideIndicators();
            HideAllButtons();

            // After the defender's assignment in a Viking attack aimed at the player who has
            // perspective, the local turn is handed off.
            if (attackAction.IsVikingAttack &&
                attackAction.TargetPlayer == MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective() &&
                !activeAction.IsAttackerDamageAssignment)
            {
                MatchControllerBehavior.Instance.IsLocalTurn = false;
            }

            // Returns the camera to the perspective player's fiefs before the commit.
            if (CameraBehavior.Instance.Mode == CameraZoomMode.AngleCenter)
            {
                CameraBehavior.Instance.AdjustCameraFocus(CameraBehavior.Instance.PlayerWithPerspective, CameraZoomMode.PlayerFiefs, 1f, false);
            }

            // The failure callback is needed because the indicators and buttons were hidden just
            // above.
            CommitAction(activeAction, null, HandleDamageAssignmentFailure);
        }
    }

    /// <summary>
    /// Restores the Confirm button and all markers after a rejected commit. Assignments already in
    /// activeAction are kept.
    /// </summary>
    public void HandleDamageAssignmentFailure()
    {
        UpdateVisibleButtons();
        ShowIndicators();
    }
}
