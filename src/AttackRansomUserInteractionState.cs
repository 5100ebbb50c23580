/*
 * Lets the losing side of a battle save lords from its military force by pairing each with a
 * property it gives up, building a MilitaryRansomAction. SetUp picks the attacker or the defender
 * from the turn state. Selection alternates: tapping a lord marks it and its home fief and sets
 * isLordPicked, then tapping a property pairs it with that lord in a shared color and shows a
 * translucent ghost copy moving to the center area. RansomedLords, RansomedProperties, lordFiefs
 * and lordSpoils are kept in the same order, so one index names one lord, property, fief and ghost
 * card, and RemoveRansomedSet relies on that to undo a pair. Confirm commits a balanced action;
 * Cancel undoes selections or, with none, commits the empty action.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;
using CymeMex.Models.v1;
using UnityEngine;
using DarkTonic.MasterAudio;

using Color = UnityEngine.Color;

public class AttackRansomUserInteractionState : AttackBaseUserInteractionState 
{
	/// <summary>
	/// Built in SetUp for the attacker (attackAction.Actor) or the defender
	/// (attackAction.TargetPlayer); every tap reads and edits it.
	/// </summary>
	protected MilitaryRansomAction activeAction;
	/// <summary>
	/// Only lord cards contained in this force can be ransomed.
	/// </summary>
	protected IMilitaryForce militaryForce;

	/// <summary>
	/// Pool of pair colors: a lord borrows the first entry, its property removes it with Pop(0),
	/// and undoing a pair puts that property's color back.
	/// </summary>
	private List<Color> ransomColors;

	/// <summary>
	/// Home fief anchor of each ransomed lord, in RansomedLords order; these cards cannot be
	/// offered as ransom properties.
	/// </summary>
	private List<ICard> lordFiefs;
	/// <summary>
	/// Ghost cards shown in the center area, one per ransomed property and in the same order.
	/// </summary>
	private List<ICard> lordSpoils;

	protected bool isAttackerRansom;
	/// <summary>
	/// True from tapping a lord until a property is paired with it; a second lord cannot be picked
	/// meanwhile.
	/// </summary>
	protected bool isLordPicked;

	public AttackRansomUserInteractionState(UserInteractionBehaviour context): base(context)
	{
		
	}

	public override string TutorialText
	{
		get 
		{ 
            return "Unfortunately, the cards are not always in your favor. If you are the defender in an [990000][i]Attacker Wins[/i][-] battle or the attacker in a [990000][i]Defender Wins[/i][-] battle, all Lords you fielded in battle are considered either killed or captured. If you take no action, they will all be killed and sent to your discard pile. However, you have the option of [990000][i]Ransoming[/i][-] each [990000][i]Lord[/i][-], returning him to his [990000][i]Fief[/i][-], by forfeiting one of your properties (including [990000][i]Castles[/i][-] and [990000][i]Palaces[/i][-]). Any properties forfeited this way will be given directly to the opponent.\n\n" 

            + "If you do not wish to [990000][i]Ransom[/i][-], press the \"[990000][b]Confirm[/b][-]\" button to continue.\n\n"

            + "When you tap on a property or a [990000][i]Lord[/i][-] involved in the battle, a blue marker will be placed on top of that card. In order to complete the [990000][i]Ransoming[/i][-] process, the same number of blue markers must be present on [990000][i]Lord[/i][-] cards as on property cards. When you are satisfied with your selections, press the \"[990000][b]Confirm[/b][-]\" button to [990000][i]Ransom[/i][-] the chosen [990000][i]Lords[/i][-] with the chosen properties."; 
		}
	}

	public override void SetUp()
	{
		lordFiefs = new List<ICard>();
		lordSpoils = new List<ICard>();
		ransomColors = new List<Color> (OrtusColors.RansomColors);
		
		// Only the attacker-ransom turn state selects the attacker; any other state treats the
		// defender as the ransoming side.
		if (Context.Match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackerRansom) 
		{
			activeAction = new MilitaryRansomAction (Context.Match, attackAction.Actor, attackAction);
			militaryForce = attackAction.AttackForce;
			isAttackerRansom = true;
		} 
		else 
		{
			activeAction = new MilitaryRansomAction (Context.Match, attackAction.TargetPlayer, attackAction);
			militaryForce = attackAction.DefenseForce;
			isAttackerRansom = false;
		}

		UpdateButtons ();
	}

	public override void TearDown()
	{
        // Ghost cards are removed first so none stay on the table after the state ends.
        RemoveAllTempSpoils();
		ClearStateLabelText();
		HideIndicators();
		HideAllButtons();
	}

	private void HideIndicators()
	{
		// Indicators are hidden only in timed games where DamageAssignment reports the damage as
		// predetermined; otherwise they are left as they are.
		if (MatchControllerBehavior.Instance.IsGameTimed ()) 
		{
			DamageAssignment assignment = new DamageAssignment (activeAction.Actor, attackAction, isAttackerRansom);

			if (assignment.IsDamagePredetermined()) 
			{
				HideRansomIndicatorsWithAction(activeAction);
			}
		}
	}

	protected virtual void UpdateButtons() 
	{
		bool isConfirmEnabled = false;

		// Confirm needs at least one lord as well as balance, so an empty ransom cannot be
		// confirmed and is declined through the cancel button.
		if (activeAction.IsBalanced () && activeAction.RansomedLords.Count > 0) 
		{
			isConfirmEnabled = true;
		}

		// With no lords chosen the cancel button reads Decline, because tapping it then commits
		// the empty action (see DidTapCancelButton).
		string cancelText = "Decline";

		if (activeAction.RansomedLords.Count > 0) 
		{
			cancelText = "Cancel";
		}

		ShowConfirmAndCancelButtons (isConfirmEnabled, true, "Confirm", cancelText);

		// Both sides get the same label; only isLordPicked changes the text.
		if (isAttackerRansom) 
		{
			SetStateLabelText (isLordPicked ? "Ransom a Property" : "Select Lord to Save", InGameFlourishState.Attack);
		} 
		else 
		{
			SetStateLabelText (isLordPicked ? "Ransom a Property" : "Select Lord to Save", InGameFlourishState.Attack);
		}
	}

    public override void DidTapCardBehavior (ICardBehavior cardBehavior)
    {
        if (cardBehavior.CardModel != null)
        {
            ICard card = cardBehavior.CardModel;
            
            if (militaryForce.ContainsCard(card) && card.Type.IsLordCardType()) 
            {
                // Tapping a lord that CanUnransomLord accepts undoes its whole pair before any new
                // ransom is tried.
                if (activeAction.CanUnransomLord (card)) 
                {
                    RemoveRansomedSet (card, null);
                } 
                else if (!isLordPicked && activeAction.CanRansomLord (card))
                {
                    // When freed colors have run out, one is taken from OrtusColors by lord count:
                    // with five lords already ransomed and four colors, index 5 % 4 = 1.
                    if (ransomColors.Count == 0)
                    {
                        int colorIndex = activeAction.RansomedLords.Count % OrtusColors.RansomColors.Length;
                        ransomColors.Add(OrtusColors.RansomColors[colorIndex]);
                    }

                    // The lord reads the color without removing it, so its property, which pops
                    // the same entry, gets the same color.
                    Color color = ransomColors[0];
                    // The lord's home fief is the anchor of the IFief wrapped by the origin
                    // recorded for this card in the force.
                    ICard sourceFief = (militaryForce.CardOriginPairs.FirstOrDefault(x => x.Card.Equals(card)).Origin.WrappedLocation as IFief).Anchor;

                    // A lord is not ransomed if its own fief's anchor has already been given up as
                    // a ransom property.
                    if (!activeAction.RansomedProperties.Contains(sourceFief))
                    {
                        activeAction.AddRansomedLord(card);
                        cardBehavior.ShowRansomIndicator(RansomBorderType.Border, color);

                        isLordPicked = true;
                        lordFiefs.Add(sourceFief);
                        // The home fief gets a NullBorder marker in the pair color so the player
                        // sees which fief the lord returns to.
                        UpdateRansomSelection(sourceFief, RansomBorderType.NullBorder, color);
                    }
                }
            } 
            else if (card.Type.IsPropertyType() || card.Type.IsFiefAnchorCardType())
            {
                // A ransomed lord's own fief anchor is ignored as a property tap, so it can
                // neither be offered nor undone from here.
                if (!lordFiefs.Contains(card))
                {

                    if (activeAction.CanUnransomProperty(card))
                    {
                        RemoveRansomedSet (null, card);
                    }
                    else if (activeAction.CanRansomProperty(card) && isLordPicked)
                    {
                        Color ransomColor = ransomColors.Pop(0);

                        activeAction.AddRansomedProperty(card);
                        cardBehavior.ShowRansomIndicator(RansomBorderType.Null, ransomColor);

                        isLordPicked = false;

                        // The ghost card goes to the center area next to the lord from GetLast on
                        // RansomedLords.
                        AnimateTempSpoilsAddition(card, activeAction.RansomedLords.GetLast(), ransomColor);
                    }
                }
            }

            // Every tap refreshes the buttons and label, even one that changed nothing.
            UpdateButtons ();
        }
        else{
            LogHelper.LogError("Cannot perform action with cardBehavior: " + cardBehavior);
        }
	}

	/// <summary>
	/// Exactly one of lord and property is expected to be non-null; the missing partner, fief and
	/// ghost card are found by the shared index.
	/// </summary>
	private void RemoveRansomedSet(ICard lord, ICard property) 
	{
        ICard fief = null;
        ICard spoil = null;

		if (lord == null) 
		{
			// Find index of property
			int propertyIndex = activeAction.RansomedProperties.IndexOf (property);

			// Set the lord, fief, and spoil
			lord = activeAction.RansomedLords [propertyIndex];
			// A property always has a lord at the same index, since properties are only added
			// after a lord.
			fief = lordFiefs [propertyIndex];
			spoil = lordSpoils [propertyIndex];
		} 
		else if (property == null)
		{
			// Find index of lord
			int lordIndex = activeAction.RansomedLords.IndexOf (lord);

			// Set the lord, fief, and spoil
			if (!isLordPicked || lordIndex < activeAction.RansomedProperties.Count) 
			{
				property = activeAction.RansomedProperties [lordIndex];
				spoil = lordSpoils [lordIndex];
			}
            
			fief = lordFiefs [lordIndex];
		}

		// Unransom the lord and spoil
		activeAction.RemoveRansomedLord (lord);
		UpdateRansomSelection (lord, RansomBorderType.None);

		lordFiefs.Remove (fief);
		UpdateRansomSelection (fief, RansomBorderType.None);

        if (property != null)
        {
			// The freed color is read back from the property's indicator and returned to the pool
			// for the next pair.
			ransomColors.Add((ModelBehaviorMapper.Instance.GetBehaviorForModel (property) as CardBehavior).GetRansomIndicatorColor ());

			activeAction.RemoveRansomedProperty (property);
            UpdateRansomSelection(property, RansomBorderType.None);

			lordSpoils.Remove(spoil);

			AnimateTempSpoilsRemoval(spoil);
        }
		else 
		{
			// Only a pending lord without a property was removed, so no lord is waiting any more.
			isLordPicked = false;
		}
	}

    /// <summary>
    /// None hides the marker; any other border type shows it in the given color.
    /// </summary>
    private void UpdateRansomSelection(ICard card, RansomBorderType type, Color color = default(Color))
    {
        if (type == RansomBorderType.None)
        {
			(ModelBehaviorMapper.Instance.GetBehaviorForModel (card) as CardBehavior).HideRansomIndicator ();
        }
		else 
		{
			(ModelBehaviorMapper.Instance.GetBehaviorForModel (card) as CardBehavior).ShowRansomIndicator (type, color);
		}
    }

	#region User Action Events

	public override void DidTapConfirmButton()
	{
		// Checked again here because this handler can be reached without the button's enabled
		// state being consulted.
		if (activeAction.IsBalanced()) 
		{
			HideIndicators ();
			CommitAction(activeAction);
		}
	}

	public override void DidTapCancelButton()
	{
		// With a lord pending, Cancel undoes only the lord from GetLast and keeps completed pairs.
		if (isLordPicked) 
		{
			ICard lord = activeAction.RansomedLords.GetLast ();
			RemoveRansomedSet (lord, null);
		}
		else if (activeAction.RansomedLords.Count > 0) 
		{
			// Index 0 is removed on each pass because each removal shrinks the list; with three
			// lords, index 0 is removed three times.
			for (int i=0, len=activeAction.RansomedLords.Count; i<len; i++) 
			{
				ICard lord = activeAction.RansomedLords [0];
				RemoveRansomedSet (lord, null);
			}
		} 
		else 
		{
			// With nothing chosen, Cancel acts as Decline and commits the action with no ransomed
			// lords.
			CommitAction(activeAction);
		}

		UpdateButtons ();
	}
	#endregion

	#region Temp Spoils Animations

	/// <summary>
	/// The ghost card is a new Card of the same type and deck as the property; it is stored in
	/// lordSpoils at the same index as the property, not the property itself.
	/// </summary>
	private void AnimateTempSpoilsAddition(ICard spoil, ICard lord, Color ransomColor)
	{
		// Fake spoil
		ICard ghostCard = new Card(spoil.Type, spoil.Deck);
		lordSpoils.Add(ghostCard);

		CardBehavior center = GameBehavior.Instance.AddCardBehaviorForCard(ghostCard) as CardBehavior;
		CardBehavior lordFief = ModelBehaviorMapper.Instance.GetBehaviorForModel(spoil) as CardBehavior;

		// The ghost starts on top of the property, one draw order above it, at 0.6 opacity and
		// bordered in the pair color.
		center.transform.position = lordFief.transform.position;
		center.transform.rotation = lordFief.transform.rotation;
		center.SetDrawOrder(lordFief.GetDrawOrder() + 1);

		center.ShowRansomIndicator(RansomBorderType.Border, ransomColor);
		center.SetOpacity(0.6f);
		center.SetMaterial(CardMaterialType.None);

		List<AnimationAction> actions = new List<AnimationAction>();
		AttackCenterAreaBehavior centerCardBehavior = GameBehavior.Instance.CenterCardAreaBehavior as AttackCenterAreaBehavior;

		// Both actions start at 0 with a length of 1: one moves the ghost into the center area
		// with its lord, the other plays the card sound.
		actions.Add(new AnimationAction(0, 1f, delegate (float duration) {
			centerCardBehavior.AddTemporarySpoil(ghostCard, lord, duration);
		}));

		actions.Add(new AnimationAction(0, 1f, delegate (float duration) {
			MasterAudio.PlaySound3DAtVector3("cardWoosh", Vector3.zero, 1f, null, 0f, null);
		}));

		// Add actions
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0.5f, actions.ToArray());

	}

	private void AnimateTempSpoilsRemoval(ICard spoil)
	{
		// Remove from spoils center area
		AttackCenterAreaBehavior centerCardBehavior = GameBehavior.Instance.CenterCardAreaBehavior as AttackCenterAreaBehavior;
		// Removal from the center area is immediate (0 seconds), while the card itself fades over
		// a quarter second.
		centerCardBehavior.RemoveCard(spoil, 0f);

		// Fade out and remove ransom indicatorrr
		CardBehavior center = ModelBehaviorMapper.Instance.GetBehaviorForModel(spoil) as CardBehavior;
		center.FadeOut(0.25f);
		center.HideRansomIndicator();
	}

	private void RemoveAllTempSpoils()
	{
		// lordSpoils is not cleared here, so this is meant for the end of the state.
		foreach (ICard spoil in lordSpoils)
		{
			AnimateTempSpoilsRemoval(spoil);
		}
	}
	#endregion  
}
