/*
 * Attack-phase interaction states derive from this base. The constructor reads the current turn's
 * main action as an attack and highlights its actor and target player on the center braid. The two
 * ransom helpers walk a ransom action's lords by index. For each lord they handle three cards: the
 * lord, the property at the same index, and the anchor card of the fief the lord came from. The
 * show helper gives all three the same color, and the hide helper clears the same three.
 */
using System;
using UnityEngine;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public abstract class AttackBaseUserInteractionState : BaseUserInteractionState
{
	/// <summary>
	/// Set once in the constructor and never null afterwards, since a null action throws before
	/// assignment.
	/// </summary>
	protected IAttackAction attackAction;

	public AttackBaseUserInteractionState (UserInteractionBehaviour context) : base(context)
	{
		Context = context;
		
		// This is a direct cast, so the null check below only catches a missing main action; a
		// main action of another kind fails here at the cast.
		IAttackAction action = (IAttackAction)Context.Match.CurrentTurn().MainAction;
		if(action == null) {
			throw new Exception("Unable to create an Attack User Interaction State without an attack main action");
		}
		
		attackAction = action;

		// The braid highlight starts as soon as any attack state is built, before a subclass
		// constructor body runs.
		GameBehavior.Instance.CenterBraidBehavior.ShowHighlight(attackAction.Actor, attackAction.TargetPlayer);
	}
	
	public void ShowRansomIndicatorsWithAction(IMilitaryRansomAction ransomAction) {
		for (int i=0; i<ransomAction.RansomedLords.Count; i++) {
			ICard lord = ransomAction.RansomedLords[i];
			CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(lord);
			// HACK: when a lord dies and the attack fails this shows a bunch of ransom highlights, so make sure we aren't setting a lord with a ransom highlight already.
			if (cardBehavior.HasRansomIndicator()) continue;
			
			// Colors cycle by lord index. With three colors, for example, lords 0 to 4 get colors
			// 0, 1, 2, 0, 1, so each lord and its property and town share one color.
			Color ransomColor = OrtusColors.RansomColors[i % OrtusColors.RansomColors.Length];
			cardBehavior.ShowRansomIndicator(RansomBorderType.Border, ransomColor);
			
			// RansomedProperties is read in step with RansomedLords, so it must hold at least as
			// many entries.
			ICard ransomedCard = ransomAction.RansomedProperties[i];
			cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ransomedCard);
			cardBehavior.ShowRansomIndicator(RansomBorderType.Null, ransomColor);
			
			// A lord not found in the attacking force is taken to be in the defending force.
			IMilitaryForce forceContainer = attackAction.AttackForce.ContainsCard(lord) ? attackAction.AttackForce : attackAction.DefenseForce;
			// The lord's origin location is read as a fief, and that fief's anchor card is the
			// town that gets the third indicator.
			ICard lordTown = ((forceContainer.CardOriginPairs.FirstOrDefault(x => x.Card.Equals(lord))).Origin.WrappedLocation as IFief).Anchor;
			cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(lordTown);
			cardBehavior.ShowRansomIndicator(RansomBorderType.NullBorder, ransomColor);
		}
	}
	
	public void HideRansomIndicatorsWithAction(IMilitaryRansomAction ransomAction) {
		for (int i=0; i<ransomAction.RansomedLords.Count; i++) {
			ICard lord = ransomAction.RansomedLords[i];
			CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(lord);
			// Unlike the show path, this has no already-marked check: every lord, property and
			// town is cleared in each pass.
			cardBehavior.HideRansomIndicator();
			
			ICard ransomedCard = ransomAction.RansomedProperties[i];
			cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(ransomedCard);
			cardBehavior.HideRansomIndicator();
			
			IMilitaryForce forceContainer = attackAction.AttackForce.ContainsCard(lord) ? attackAction.AttackForce : attackAction.DefenseForce;
			ICard lordTown = ((forceContainer.CardOriginPairs.FirstOrDefault(x => x.Card.Equals(lord))).Origin.WrappedLocation as IFief).Anchor;
			cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(lordTown);
			cardBehavior.HideRansomIndicator();
		}
	}
}
