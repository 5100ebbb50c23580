/*
 * Lets the current player pick which player to attack when the possible attacks point at more than
 * one player. The constructor copies the attack list and refuses an empty one. SetUp either
 * highlights a target area around each targeted player, or goes straight to
 * AttackTargetSelectionUserInteractionState when only one player is targeted. Tapping a player's
 * area narrows the attacks to that player and hands both the full and the narrowed list to the
 * target selection state, which can rebuild this state from the full list. didSelectPlayerTarget
 * tells TearDown whether to leave the Viking force display on screen for that next state.
 */
using System.Collections.Generic;
using CymeMex.Utilities.Shared;
using CymeMex.Models.v1;
using DarkTonic.MasterAudio;
using UnityEngine;


public class AttackPlayerSelectionUserInteractionState : BaseUserInteractionState 
{
	/// <summary>
	/// Every entry is cast to IAttackAction in TargetedPlayers and in the tap filter, so a
	/// non-attack action here makes those casts throw.
	/// </summary>
	protected List<IOrtusAction> allPossibleAttacks;
    /// <summary>
    /// Set only when a player area is tapped; read by HideSelections to decide whether the Viking
    /// force display fades out.
    /// </summary>
    private bool didSelectPlayerTarget;

    public AttackPlayerSelectionUserInteractionState(UserInteractionBehaviour context) : this(context, AttackAction.PossibleActions(context.Match, context.Match.CurrentPlayer(), true)) 
	{

	}
    
	public AttackPlayerSelectionUserInteractionState(UserInteractionBehaviour context, List<IOrtusAction> possibleActions) : base(context)
    {
		// Copied so later changes to the caller's list do not affect this state; the target
		// selection state passes its own full list back through here.
		allPossibleAttacks = new List<IOrtusAction>(possibleActions);

        if (allPossibleAttacks.Count == 0) 
		{
            throw new System.Exception("Unable to create a " + GetType() + " with no possible actions.");
        }
    }

	public override string TutorialText 
	{
		get
		{
            if (IsVikingAttack)
            {
                return "You have won control of the [990000][i]Vikings[/i][-]. You may attack any player, including yourself, or you may choose not to attack. If you do not wish to attack, press the \"[990000][b]Pass[/b][-]\" button in the lower right, and the [990000][i]Vikings[/i][-] will forfeit their turn. Otherwise, you must choose a target player.\n\n" +

                "To choose a player, you must tap the highlighted area surrounding the opponent you wish to attack; this will zoom in on the Earldom of the chosen opponent. Once a player has been selected, the next step is selecting one of the highlighted targets. For a [990000][i]Tower[/i][-] attack, tap on that player's [990000][i]Towers[/i][-]. To [990000][i]Siege[/i][-] a [990000][i]Fief[/i][-], potentially destroying it, tap on the [990000][i]Palace[/i][-] or [990000][i]Castle[/i][-] building of that [990000][i]Fief[/i][-]. To [990000][i]Raid[/i][-] a [990000][i]Fief[/i][-], attempting to destroy its properties, tap on any of that [990000][i]Fief's[/i][-] properties.";
            }           

			return "To perform an attack, you must first choose an enemy. Do so by tapping the highlighted area surrounding the opponent you wish to attack; this will zoom in on the Earldom of the chosen opponent.";
		}
	}

    /// <summary>
    /// Rebuilt on every read, and the HashSet removes duplicates: a siege and a raid on player B
    /// plus a tower attack on player C give two players, not three.
    /// </summary>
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

    private bool CanTargetMultiplePlayers 
    {
        get { return TargetedPlayers.Count > 1; }
    }

    /// <summary>
    /// Only the first action is checked, so the result rests on that entry; the Count test cannot
    /// fail once the constructor has run.
    /// </summary>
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

    public override void SetUp()
    {
        // With one targetable player there is nothing to choose, so the state is replaced at once
        // and none of the table highlights are shown.
        if (CanTargetMultiplePlayers) 
        {
            SetUpTableState();
        }
        else 
        {
            // Since we know all possible attacks target the same player, we can skip this state
            Context.CurrentState = new AttackTargetSelectionUserInteractionState(Context, allPossibleAttacks, allPossibleAttacks);
        }
    }

	public override void TearDown()
    {
        HideSelections();
	}

    protected void SetUpTableState() 
    {
        SetPlayerTargetAreaVisibility(TargetedPlayers, true, 1f);
        SetStateLabelText("Select Target", InGameFlourishState.Attack);

        // Buttons
        string buttonText = IsVikingAttack ? "Pass" : "Cancel";
        // The tap on this button arrives in DidTapSingleGUIButton, which either passes the Viking
        // turn or cancels to idle.
        ShowTextButton(buttonText, true);

        // UI
        if (IsVikingAttack)
        {
            VikingMilitaryForce vikingForce = new VikingMilitaryForce(Context.Match, Context.Match.VikingsPlayer);
            // Cards are added before Damage is read, so the shown attack value includes the Viking
            // cards from the army hand; defense is shown as 0.
            vikingForce.AddVikingCardsFromArmyHand();
            ShowForceUI(ForceCenterAreaType.AttackerOnly, vikingForce.Damage(), 0, Context.Match.CurrentPlayer());
        }
    }

    private void SetPlayerTargetAreaVisibility(IEnumerable<IPlayer> playerTargets, bool isVisible, float duration) 
    {
        foreach (IPlayer player in playerTargets) 
        {
            // Hard cast, so a behavior that is not an IPlayerBehavior throws here.
            IPlayerBehavior behavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);

            if (isVisible)
            {
                behavior.ShowTargetAreaBehavior(player, string.Empty, duration);
            }
            else
            {
                behavior.HideTargetAreaBehavior(duration);
            }
        }
    }

	private void HideSelections() 
	{
        SetPlayerTargetAreaVisibility(TargetedPlayers, false, 1f);
		ClearStateLabelText();
		HideAllButtons();

        // After a player was chosen the display stays up;
        // AttackTargetSelectionUserInteractionState only shows it itself when one player is
        // targetable, and fades it in its own TearDown.
        if (IsVikingAttack && !didSelectPlayerTarget)
        {
            ForceCenterAreaBehavior.Instance.FadeOut();
        }
	}

    private void ShowForceUI(ForceCenterAreaType type, int attackForce, int defenseForce, IPlayer player)
    {
        // The panel takes the local rotation of the given player's behavior, which here is the
        // current player.
        Quaternion rotation = (ModelBehaviorMapper.Instance.GetBehaviorForModel(player) as PlayerBehavior).transform.localRotation;
        ForceCenterAreaBehavior.Instance.SetUp(type, attackForce, defenseForce, rotation);
        ForceCenterAreaBehavior.Instance.FadeIn();
    }

    #region User Action Events

    public override void DidTapCardBehavior(ICardBehavior cardBehavior) 
    {
	UpdateUserInteractionStateForNewlySelectedCard(cardBehavior);
    }

    public override void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior)
    {
        // A null behavior or a null context throws instead of being ignored; a context that is not
        // a player throws below.
        if (behavior != null && behavior.Context != null) 
        {
            if (behavior.Context is IPlayer) 
            {
                IPlayer targetPlayer = (IPlayer)behavior.Context;

                // Keeps only the attacks aimed at the tapped player, e.g. the siege and raid on
                // player B but not the tower attack on player C.
                List<IOrtusAction> playerFilteredAttacks = allPossibleAttacks.Where(delegate(IOrtusAction action)
                {
                    IAttackAction attack = (IAttackAction)action;
                    return attack.TargetPlayer.Equals(targetPlayer);
                }).ToList();

                // Set before the new state is assigned so HideSelections sees it whenever TearDown
                // runs.
                didSelectPlayerTarget = true;
                // The full list goes along so the next state's Cancel button can come back here
                // with every player still targetable.
                Context.CurrentState = new AttackTargetSelectionUserInteractionState(Context, allPossibleAttacks, playerFilteredAttacks);
            }
            else 
            {
                throw new System.Exception("Unable to select player action with behavior: " + behavior.Context);
            }
        }
        else 
        {
            throw new System.Exception("Unable to perform action with behavior: " + behavior);
        }
    }

    public override void DidTapSingleGUIButton() 
    {
        if (IsVikingAttack)
        {
            IOrtusAction endVikingAction = new EndVikingTurnAction(Context.Match, Context.Match.CurrentPlayer());

            // Hides highlights, label, buttons and, since no player was chosen, the Viking force
            // display before the turn is passed.
            HideSelections();
            CommitAction(endVikingAction);
        }
        else
        {
            // Cancel outside a Viking attack drops the attack and returns to idle.
            Context.CurrentState = new IdleUserInteractionState(Context);
        }
    }
    #endregion
}
