/*
 * Second step of choosing an attack: focuses the camera on one player, highlights the targets of
 * the attacks against that player and commits the attack matching the tapped card. It keeps the
 * full attack list so its Cancel button can rebuild AttackPlayerSelectionUserInteractionState when
 * more than one player can be targeted. The single button instead passes a Viking turn or cancels
 * to idle. selectedAction keeps the chosen attack's highlight when the others are hidden, and is
 * cleared if the commit fails. TearDown returns the camera to the current player and fades out the
 * force display.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using DarkTonic.MasterAudio;
using UnityEngine;

public class AttackTargetSelectionUserInteractionState : BaseUserInteractionState 
{
	/// <summary>
	/// Full list across all players; used for TargetedPlayers, IsVikingAttack and going back to
	/// player selection.
	/// </summary>
	private List<IOrtusAction> allPossibleAttacks;
    protected List<IOrtusAction> playerFilteredAttacks;

	/// <summary>
	/// Taken from the first filtered attack; the filtered list is expected to hold attacks on one
	/// player only.
	/// </summary>
	private IPlayer targetPlayer;
    /// <summary>
    /// Null until a target is tapped; reset by HandleCommitAttackFailure.
    /// </summary>
    protected IOrtusAction selectedAction;

	public AttackTargetSelectionUserInteractionState(UserInteractionBehaviour context, List<IOrtusAction> allPossibleAttacks, List<IOrtusAction> playerFilteredAttacks) : base(context)
	{
		// Only the filtered list is checked; the full list is copied as given.
		if (playerFilteredAttacks.Count == 0) 
		{
			throw new System.Exception("Unable to create a " + GetType() + " with no possible actions.");
		}

		this.allPossibleAttacks = new List<IOrtusAction>(allPossibleAttacks);
		this.playerFilteredAttacks = new List<IOrtusAction>(playerFilteredAttacks);

		targetPlayer = ((IAttackAction)this.playerFilteredAttacks[0]).TargetPlayer;
	}

	public override string TutorialText
	{
		get
		{
            return "Once a player has been selected, the next step is selecting one of the highlighted targets. For a [990000][i]Tower[/i][-] attack, tap on that player's [990000][i]Towers[/i][-]. To [990000][i]Siege[/i][-] a [990000][i]Fief[/i][-], potentially destroying it, tap on the [990000][i]Palace[/i][-] or [990000][i]Castle[/i][-] building of that [990000][i]Fief[/i][-]. To [990000][i]Raid[/i][-] a [990000][i]Fief[/i][-], attempting to destroy its properties, tap on any of that [990000][i]Fief's[/i][-] properties.";
		}
	}

    private HashSet<IPlayer> TargetedPlayers 
    {
        get 
        {
            HashSet<IPlayer> players = new HashSet<IPlayer>();
            foreach (IAttackAction action in allPossibleAttacks) 
            {
                players.Add(action.TargetPlayer);
            }

            return players;
        }
    }

    /// <summary>
    /// Decides whether Cancel goes back to player selection or the button acts as Pass or Cancel.
    /// </summary>
    protected bool CanTargetMultiplePlayers 
    {
        get { return TargetedPlayers.Count > 1; }
    }

    protected bool IsVikingAttack 
    { 
        get 
        {
            if (allPossibleAttacks.Count > 0 && allPossibleAttacks[0] is IAttackAction)
            {
                return ((IAttackAction)allPossibleAttacks[0]).IsVikingAttack;
            }
            return false;
        }
    }

    /// <summary>
    /// Returns the first action, in list order, whose target matches the tapped card, or null for a
    /// non-card target, a card without a model or no match.
    /// </summary>
    protected IOrtusAction GetActionToPerformWithTarget(List<IOrtusAction> actions, object target)
    {
        foreach (IOrtusAction action in actions) 
        {
            if (action is IAttackAction && target is ICardBehavior) 
            {
                ICardBehavior card = (ICardBehavior)target;

                if (card.CardModel != null)
                {
                    IAttackAction attack = (IAttackAction)action;
                    ICard cardModel = card.CardModel;

                    // A fief anchor card matches a siege only when it is the target fief's own
                    // anchor.
                    if (cardModel.Type.IsFiefAnchorCardType() && action.Type == ActionType.AttackSiege && attack.TargetFief.Anchor.Equals(cardModel)) 
                    {
                        return action;
                    }
                    else if (cardModel.Type.IsPropertyType() && action.Type == ActionType.AttackRaid && attack.TargetFief.Properties.Contains(cardModel)) 
                    {
                        return action;
                    }
                    else if (action.Type == ActionType.AttackTowers && attack.TargetPlayer.Towers.Contains(cardModel))
                    {
                        return action;
                    }
                }
            }
        }

        return null;
    }

	public override void SetUp()
	{
        CameraBehavior.Instance.AdjustCameraFocus(targetPlayer, 1f);

		// Highlight targets
        GameBehavior.Instance.ShowTargetsForActions(playerFilteredAttacks, 1f);
        SetStateLabelText("Select Target", InGameFlourishState.Attack);

        // Buttons
        string buttonText = string.Empty;
        // Checked before IsVikingAttack, so a Viking attack on several players shows Cancel, not
        // Pass, and does not show the force display here; the player selection state leaves it
        // visible.
        if (CanTargetMultiplePlayers)
        {
            buttonText = "Cancel";
        }
        else if (IsVikingAttack)
        {
            buttonText = "Pass";

            VikingMilitaryForce vikingForce = new VikingMilitaryForce(Context.Match, Context.Match.VikingsPlayer);
            vikingForce.AddVikingCardsFromArmyHand();
            ShowForceUI(ForceCenterAreaType.AttackerOnly, vikingForce.Damage(), 0, Context.Match.CurrentPlayer());
        }
        else
        {
            buttonText = "Cancel";
        }

        ShowTextButton(buttonText, true);
	}

	public override void TearDown()
    {
        CameraBehavior.Instance.AdjustCameraFocus(Context.Match.CurrentPlayer(), 1f);
        HideSelections();
        // Faded out on every teardown, whether or not this state showed it.
        ForceCenterAreaBehavior.Instance.FadeOut();
	}

	private void HideSelections()
	{
        // Hide targets
        List<IOrtusAction> filteredActions = playerFilteredAttacks.Where(delegate(IOrtusAction action) {
            // Every attack except the selected one loses its highlight.
            return selectedAction == null || selectedAction != action;
        }).ToList();

        GameBehavior.Instance.HideTargetsForActions(filteredActions);
		ClearStateLabelText();
		HideAllButtons();
	}

    private void ShowForceUI(ForceCenterAreaType type, int attackForce, int defenseForce, IPlayer player)
    {
        Quaternion rotation = (ModelBehaviorMapper.Instance.GetBehaviorForModel(player) as PlayerBehavior).transform.localRotation;
        ForceCenterAreaBehavior.Instance.SetUp(type, attackForce, defenseForce, rotation);
        ForceCenterAreaBehavior.Instance.FadeIn();
    }

	#region User Action Events
	public override void DidTapCardBehavior(ICardBehavior cardBehavior) 
    {
        IOrtusAction actionToPerform = GetActionToPerformWithTarget(playerFilteredAttacks, cardBehavior);
        if (actionToPerform != null) 
        {
            // Set before HideSelections so the committed attack's targets stay highlighted.
            selectedAction = actionToPerform;
            CommitAction(actionToPerform, null, HandleCommitAttackFailure);
            HideSelections();
        }
        else 
        {
		    // Cards that match no attack are handed to the base state's card handling.
		    UpdateUserInteractionStateForNewlySelectedCard(cardBehavior);
        }
	}

    public override void DidTapSingleGUIButton() 
    {
        if (CanTargetMultiplePlayers)
        {
            // The full list is passed back so every targetable player is highlighted again.
            Context.CurrentState = new AttackPlayerSelectionUserInteractionState(Context, allPossibleAttacks);
        }
        else if (IsVikingAttack)
        {
            IOrtusAction endVikingAction = new EndVikingTurnAction(Context.Match, Context.Match.CurrentPlayer());
            // Pass ends the Viking turn without attacking.
            CommitAction(endVikingAction);
        }
        else
        {
            Context.CurrentState = new IdleUserInteractionState(Context);
        }
    }

    protected void HandleCommitAttackFailure() 
    {
        // Clearing the selection lets a later HideSelections hide every target, the failed one
        // included.
        selectedAction = null;
    }
    #endregion
}
