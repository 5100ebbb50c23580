/*
 * Lets one side assemble its force for a battle: the attacker while the turn is in
 * BattleWaitingForAttackForceSelection, and otherwise the attack's target player as defender. Each
 * card tap moves a card between its origin (fief lord, army leader, hand or army pool) and the
 * center force, with animation and sound, then refreshes the shown damage totals and buttons.
 * Confirm commits the MilitaryForceSelectionAction and Concede commits a
 * ResignMilitaryBattleAction. The shared isCommittingAction flag hides the buttons during a commit
 * and stops TearDown from sending cards back; on failure the flag is cleared and every card
 * returns to its origin.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class AttackForceSelectionUserInteractionState : AttackBaseUserInteractionState
{
    /// <summary>
    /// Created in SetUp for the side chosen by the turn state. ActiveForce and every tap handler
    /// depend on it.
    /// </summary>
    protected MilitaryForceSelectionAction activeAction;
    /// <summary>
    /// Set when a commit starts and cleared only on failure. While true, the buttons stay hidden
    /// and TearDown leaves the selected cards in the center.
    /// </summary>
    protected bool isCommittingAction;

    public AttackForceSelectionUserInteractionState(UserInteractionBehaviour context)
        : base(context)
    {
        isCommittingAction = false;
    }

    public override string TutorialText
    {
        get
        {
            // The same turn-state test as SetUp chooses attacker or defender help text.
            if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackForceSelection)
            {
                return "Adding forces to your attack is easy!\n\nTo attack with [990000][i]Face Cards[/i][-] from your hand or from [990000][i]Fiefs[/i][-] you control, simply tap on them, and they will automatically assemble into your forces near the middle of the table.\n\n[990000][i]Mercenaries[/i][-], the [990000][i]King[/i][-], and any of their attached armies can also be added by tapping on them.\n\nIf you have land under your control and your [990000][i]Army Reserve Pool[/i][-] is not empty, you can add these armies to your attack by tapping on the [990000][i]Army Reserve Pool[/i][-], then tapping on the desired card(s).\n\nIn a successful [990000][i]Raid[/i][-] or [990000][i]Siege[/i][-], if your attacking force contains a [990000][i]Prince Lord[/i][-] or a [990000][i]Vassal Lord[/i][-], you will be able to claim either one or two destroyed properties (including [990000][i]Castles[/i][-] and [990000][i]Palaces[/i][-]).\n\nIf at any time you wish to withdraw a card from the attack, tap on it and it will return to its origin.\n\nTo finalize your attacking force, press the \"[990000][b]Confirm[/b][-]\" button to the right of your Earldom. To quickly withdraw all currently attacking forces, press the \"[990000][b]Cancel[/b][-]\" button.";
            }
            else
            {
                return "If you wish not to defend the attack, press the \"[990000][b]Concede[/b][-]\" button to the right of your Earldom. By doing this you will take full damage, deal no damage to your opponent, and you will not be able to draw a [990000][i]Battle Card[/i][-].\n\nTo defend with [990000][i]Face Cards[/i][-] from your hand or from [990000][i]Fiefs[/i][-] you control, simply tap on them, and they will automatically assemble into your forces near the middle of the table.\n\n[990000][i]Mercenaries[/i][-], the [990000][i]King[/i][-], and any of their attached armies can also be added by tapping on them.\n\nIf you have land under your control and your [990000][i]Army Reserve Pool[/i][-] is not empty, you can add these armies to your defense by tapping on the [990000][i]Army Reserve Pool[/i][-], then tapping on the desired card(s).\n\nIf at any time you wish to withdraw a card from defense, tap on it and it will return to its origin.\n\nTo finalize your defending force, press the \"[990000][b]Confirm[/b][-]\" button to the right of your Earldom. To quickly withdraw all currently defending forces, press the \"[990000][b]Cancel[/b][-]\" button.";
            }
        }
    }

    /// <summary>
    /// Shorthand for the force held by activeAction. It is only usable after SetUp.
    /// </summary>
    protected IMilitaryForce ActiveForce
    {
        get
        {
            return activeAction.SelectedMilitaryForce;
        }
    }

    public override void SetUp()
    {
        if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackForceSelection)
        {
            SetStateLabelText("Select Forces", InGameFlourishState.Attack);
        }
        else
        {
            SetStateLabelText("Select Forces", InGameFlourishState.Attack);
        }

        if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackForceSelection)
        {
            // The in-progress force is registered with GameBehavior as the temporary attack force.
            // HandleCommitActionSuccess clears it again.
            activeAction = new MilitaryForceSelectionAction(Context.Match, attackAction.Actor, attackAction, true);
            GameBehavior.Instance.SetAttackCenterAreaTemporaryAttackForce(activeAction.SelectedMilitaryForce);
            ShowForceUI(ForceCenterAreaType.AttackerOnly, 0, 0, Context.Match.CurrentPlayer());
        }
        else
        {
            activeAction = new MilitaryForceSelectionAction(Context.Match, attackAction.TargetPlayer, attackAction, false);
            GameBehavior.Instance.SetAttackCenterAreaTemporaryDefenseForce(activeAction.SelectedMilitaryForce);
            // The defender's extra value is the target's tower count, except in a tower attack,
            // where it is 0. For example, 2 towers against a non-tower attack gives 2.
            int towerDamage = attackAction.Type == ActionType.AttackTowers ? 0 : attackAction.TargetPlayer.Towers.Count;
            // The defender sees the attack's damage against its tower value from the start, while
            // the attacker's area starts at 0 and 0.
            ShowForceUI(ForceCenterAreaType.Defender, attackAction.AttackForce.Damage(), towerDamage, Context.Match.CurrentPlayer());
        }

        UpdateButtons();
    }

    public override void TearDown()
    {
        // Cards return to their origins only when the state is left without a commit in progress.
        if (!isCommittingAction)
        {
            RemoveAllCardsAndAnimate();
        }

        ClearStateLabelText();
        HideAllButtons();
        ForceCenterAreaBehavior.Instance.FadeOut();
    }

    private void ShowForceUI(ForceCenterAreaType type, int attackForce, int defenseForce, IPlayer player)
    {
        // The center area takes the current player's board rotation so that it faces that player.
        Quaternion rotation = (ModelBehaviorMapper.Instance.GetBehaviorForModel(player) as PlayerBehavior).transform.localRotation;
        ForceCenterAreaBehavior.Instance.SetUp(type, attackForce, defenseForce, rotation);
        ForceCenterAreaBehavior.Instance.FadeIn();
    }

    public override void DidTapCardBehavior(ICardBehavior cardBehavior)
    {
        if (cardBehavior.CardModel != null)
        {
            ICard card = cardBehavior.CardModel;
            // When the tapped card resolves to a lord through LordCardFromFiefAnchor and that lord
            // is not in the force yet, the lord is used instead. Once the lord is in, the tapped
            // card itself is handled.
            ICard cardAnchor = LordCardFromFiefAnchor(card);
            if (cardAnchor != null && !ActiveForce.ContainsCard(cardAnchor))
            {
                card = cardAnchor;
            }

            // Cards that are not found at any of the owner's origins are ignored.
            OrtusLocation origin = OriginOfCard(card);
            if (origin == null)
            {
                return;
            }

            // Tapping a card that is already in the force withdraws it. Otherwise the card is
            // added if CanAdd allows it, or the refusal is only logged.
            if (ActiveForce.ContainsCard(card))
            {
                AnimateCardRemoval(card, origin);
                ActiveForce.Remove(card, origin);
            }
            else if (ActiveForce.CanAdd(card, origin))
            {
                AnimateCardAddition(card, origin);
                ActiveForce.Add(card, origin, false);
            }
            else
            {
                LogHelper.Log("Cannot add: " + card + ", " + origin);
            }

            UpdateDamageValues();
            UpdateButtons();
        }
        else
        {
            LogHelper.LogError("Cannot perform action with cardBehavior: " + cardBehavior);
        }
    }

    /// <summary>
    /// The attacker's area shows its own force damage against 0.
    /// </summary>
    private void UpdateDamageValues()
    {
        if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackForceSelection)
        {
            ForceCenterAreaBehavior.Instance.UpdateValues(ActiveForce.Damage(), 0);
        }
        else
        {
            // For the defender, each card in the force counts one, plus the towers unless it is a
            // tower attack. For example, 3 cards and 2 towers give 5.
            int defenseForceDamage = ActiveForce.CardOriginPairs.Count;
            defenseForceDamage += attackAction.Type == ActionType.AttackTowers ? 0 : attackAction.TargetPlayer.Towers.Count;
            ForceCenterAreaBehavior.Instance.UpdateValues(attackAction.AttackForce.Damage(), defenseForceDamage);
        }
    }

    /// <summary>
    /// Throws on an empty force. UpdateButtons only shows Confirm when at least one card is
    /// selected.
    /// </summary>
    public override void DidTapConfirmButton()
    {
        if (ActiveForce.CardOriginPairs.Count > 0)
        {
            SubmitForceSelection();
            // After submitting, the owner's hand is raised unless it is in AllDown mode.
            PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveForce.Owner);
            if (playerBehavior.PlayerHandMode != PlayerHandMode.AllDown)
            {
                playerBehavior.SetPlayerHandMode(PlayerHandMode.HandUp, 0.5f);
            }
        }
        else
        {
            throw new Exception("Should not be able to confirm a military force selection without any force selected");
        }
    }

    /// <summary>
    /// Cancel returns every selected card and refreshes the totals and buttons. Like Confirm, it
    /// throws on an empty force.
    /// </summary>
    public override void DidTapCancelButton()
    {
        if (ActiveForce.CardOriginPairs.Count > 0)
        {
            RemoveAllForcesAndUpdate();
        }
        else
        {
            throw new Exception("Should not be able to cancel a military force selection without any force selected");
        }
    }

    private void RemoveAllForcesAndUpdate()
    {
        RemoveAllCardsAndAnimate();
        UpdateDamageValues();
        UpdateButtons();
    }

    /// <summary>
    /// The single button is only shown as Concede, so tapping it resigns the battle.
    /// </summary>
    public override void DidTapSingleGUIButton()
    {
        SubmitResignation();
    }

    /// <summary>
    /// Button rules: all hidden while committing; Confirm and Cancel when any card is selected;
    /// nothing for an empty attacking force; Concede for an empty defending force.
    /// </summary>
    public virtual void UpdateButtons()
    {
        if (isCommittingAction)
        {
            HideAllButtons();
        }
        else
        {
            if (ActiveForce.CardOriginPairs.Count > 0)
            {
                ShowConfirmAndCancelButtons(true, true, "Confirm", "Cancel");
            }
            else if (activeAction.IsAttackForce)
            {
                HideAllButtons();
            }
            else
            {
                ShowTextButton("Concede", true);
            }
        }
    }

    protected void SubmitForceSelection()
    {
        // The flag is set and the buttons are hidden before the commit starts, so the player
        // cannot submit twice.
        isCommittingAction = true;
        UpdateButtons();

        CommitAction(activeAction, HandleCommitActionSuccess, HandleCommitActionFailure, true);
    }

    protected void SubmitResignation()
    {
        isCommittingAction = true;
        UpdateButtons();

        // The resignation is made for the force's owner against the same attack action.
        ResignMilitaryBattleAction resignAction = new ResignMilitaryBattleAction(Context.Match, ActiveForce.Owner, attackAction);
        CommitAction(resignAction, HandleCommitActionSuccess, HandleCommitActionFailure, false);
    }

    /// <summary>
    /// Clears whichever temporary center force was set in SetUp. Resignation reaches this handler
    /// too.
    /// </summary>
    private void HandleCommitActionSuccess()
    {
        if (activeAction.IsAttackForce)
        {
            GameBehavior.Instance.SetAttackCenterAreaTemporaryAttackForce(null);
        }
        else
        {
            GameBehavior.Instance.SetAttackCenterAreaTemporaryDefenseForce(null);
        }
    }

    /// <summary>
    /// Returns every selected card and re-shows the buttons so the player can choose again.
    /// </summary>
    private void HandleCommitActionFailure()
    {
        isCommittingAction = false;
        RemoveAllForcesAndUpdate();
    }

    /// <summary>
    /// Searches in a fixed order: fief lords, then army leaders (anchor or slotted armies), then
    /// hand, then army pool. The first match wins, and null means the card is not one of the
    /// owner's.
    /// </summary>
    protected OrtusLocation OriginOfCard(ICard card)
    {
        // Check each fief for any lords on it
        foreach (IFief fief in ActiveForce.Owner.Fiefs)
        {
            if (fief.Lord != null && fief.Lord.Equals(card))
            {
                return new OrtusLocation(fief);
            }
        }

        // Check each ArmyLeader for anchor or onboard armies
        foreach (IArmyLeader leader in ActiveForce.Owner.ArmyLeaders)
        {
            if ((leader.Anchor != null && leader.Anchor.Equals(card)) || leader.SlottedArmies.Contains(card))
            {
                return new OrtusLocation(leader);
            }
        }

        if (ActiveForce.Owner.Hand.Contains(card))
        {
            return new OrtusLocation(GameLocation.Hand);
        }

        if (ActiveForce.Owner.ArmyHand.Contains(card))
        {
            return new OrtusLocation(GameLocation.ArmyPool);
        }

        return null;
    }

    /// <summary>
    /// Queues one sequence that takes the card off its origin, places it in the center and plays a
    /// sound: "cardWoosh" for the hand or army pool, "cardPlace" for a fief or army leader.
    /// </summary>
    protected void AnimateCardAddition(ICard card, OrtusLocation origin)
    {
        List<AnimationAction> animations = new List<AnimationAction>();

        animations.Add(new AnimationAction(0, 1, delegate(float duration)
        {
            RemoveCardFromOrigin(card, origin, duration);
        }));
        animations.Add(new AnimationAction(0, 1, delegate(float duration)
        {
            GameBehavior.Instance.AddCardToCenter(card, duration);
        }));
        if (origin.Matches(GameLocation.ArmyPool) || origin.Matches(GameLocation.Hand))
        {
            animations.Add(new AnimationAction(0, 1, delegate(float duration)
            {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", Vector3.zero, 1f);
            }));
        }
        else
        {
            animations.Add(new AnimationAction(0, 1, delegate(float duration)
            {
                MasterAudio.PlaySound3DAtVector3("cardPlace", Vector3.zero, 1f);
            }));
        }
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1, animations.ToArray());
    }

    /// <summary>
    /// Mirrors AnimateCardAddition: the card goes back to its origin and leaves the center, with
    /// the same choice of sound.
    /// </summary>
    private void AnimateCardRemoval(ICard card, OrtusLocation origin)
    {
        List<AnimationAction> animations = new List<AnimationAction>();

        animations.Add(new AnimationAction(0, 1, delegate(float duration)
        {
            ReturnCardToOrigin(card, origin, duration);
        }));
        animations.Add(new AnimationAction(0, 1, delegate(float duration)
        {
            GameBehavior.Instance.RemoveCardFromCenter(card, duration);
        }));
        if (origin.Matches(GameLocation.ArmyPool) || origin.Matches(GameLocation.Hand))
        {
            animations.Add(new AnimationAction(0, 1, delegate(float duration)
            {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", Vector3.zero, 1f);
            }));
        }
        else
        {
            animations.Add(new AnimationAction(0, 1, delegate(float duration)
            {
                MasterAudio.PlaySound3DAtVector3("cardPlace", Vector3.zero, 1f);
            }));
        }
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1, animations.ToArray());
    }

    private void RemoveAllCardsAndAnimate()
    {
        // Loops over a copy, because Remove changes ActiveForce.CardOriginPairs while the loop is
        // running.
        List<CardOriginPair> cardOriginPairs = new List<CardOriginPair>(ActiveForce.CardOriginPairs);
        foreach (CardOriginPair cardOriginPair in cardOriginPairs)
        {
            ActiveForce.Remove(cardOriginPair.Card, cardOriginPair.Origin);
            AnimateCardRemoval(cardOriginPair.Card, cardOriginPair.Origin);
        }
    }

    /// <summary>
    /// The origin's type picks the player-behavior call that puts the card back. An origin that
    /// matches none of the branches does nothing.
    /// </summary>
    private void ReturnCardToOrigin(ICard card, OrtusLocation origin, float duration)
    {
        IPlayerBehavior behavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveForce.Owner);

        if (origin.Matches(GameLocation.Hand))
        {
            behavior.AddCardsToHand(new List<ICard> { card }, duration);
        }
        else if (origin.Matches(GameLocation.ArmyPool))
        {
            behavior.AddArmiesToHand(new List<ICard> { card }, duration);
        }
        else if (origin.WrappedLocation is IFief)
        {
            behavior.AddLordCardToFief((IFief)origin.WrappedLocation, card, duration);
        }
        else if (origin.WrappedLocation is IArmyLeader)
        {
            behavior.AddCardToArmyLeader((IArmyLeader)origin.WrappedLocation, card, duration);
        }
    }

    /// <summary>
    /// Mirrors ReturnCardToOrigin, taking the card away from the same kinds of origin.
    /// </summary>
    private void RemoveCardFromOrigin(ICard card, OrtusLocation origin, float duration)
    {
        IPlayerBehavior behavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ActiveForce.Owner);

        if (origin.Matches(GameLocation.Hand))
        {
            behavior.RemoveCardsFromHand(new List<ICard> { card }, duration);
        }
        else if (origin.Matches(GameLocation.ArmyPool))
        {
            behavior.RemoveArmiesFromHand(new List<ICard> { card }, duration);
        }
        else if (origin.WrappedLocation is IFief)
        {
            behavior.RemoveLordCardFromFief((IFief)origin.WrappedLocation, card, duration);
        }
        else if (origin.WrappedLocation is IArmyLeader)
        {
            behavior.RemoveCardFromArmyLeader((IArmyLeader)origin.WrappedLocation, card, duration);
        }
    }
}
