/*
 * Picks which of the acting player's lords and properties an AI ransoms after an attack, pairing
 * them one for one, and rolls whether a lower-difficulty AI skips a harsh action. Lords come from
 * the actor's force that came from fiefs, ordered prince, vassal, then champion. When the current
 * player is the defender, a predicted damage assignment decides which lords are dropped and which
 * properties are ransomed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CymeMex.Models.v1;

public abstract partial class IntentFactory
{
	protected virtual void AddRansomToAction(MilitaryRansomAction action, IMatch match)
	{
		AttackAction parentAction = (AttackAction)action.ParentAction;
		// At most two lord-property pairs are ransomed, even when more are eligible.
		int maxRansomCount = 2;
		List<CardOriginPair> forcePairs = parentAction.MilitaryForceForPlayer(action.Actor).CardOriginPairs.ToList();
		List<ICard> ransomableLords = forcePairs.Where((CardOriginPair pair) => pair.Origin.WrappedLocation is IFief && pair.Card.Type.IsLordCardType()).Where((CardOriginPair pair) => action.CanRansomLord(pair.Card)).Select((CardOriginPair pair) => pair.Card).ToList();
		List<ICard> lordsToRansom = new List<ICard>();
		lordsToRansom.AddRange(ransomableLords.Where((ICard card) => card.Type.Equals(CardType.Prince)));
		lordsToRansom.AddRange(ransomableLords.Where((ICard card) => card.Type.Equals(CardType.Vassal)));
		lordsToRansom.AddRange(ransomableLords.Where((ICard card) => card.Type.Equals(CardType.Champion)));
		List<ICard> propertiesToRansom = new List<ICard>();
		// The damage assignment is built for the current player, and only the defender path below
		// reads it.
		bool isAttacker = match.CurrentPlayer().Equals(parentAction.Actor);
		AIMilitaryDamageAssignmentAction damageAssignmentAction = new AIMilitaryDamageAssignmentAction(match, match.CurrentPlayer(), parentAction, isAttacker);
		IDamageAssignment damageAssignment = damageAssignmentAction.DamageAssignment;
		if (!isAttacker)
		{
			// A fief anchor is doomed when its assigned damage reaches its hit points.
			ICard doomedAnchor = damageAssignment.AssignmentPairs.Select((KeyValuePair<ICard, int> pair) => pair.Key).FirstOrDefault((ICard card) => CardTypeExtensions.IsFiefAnchorCardType(card.Type) && damageAssignment.DamageForCard(card) >= card.Type.TypeHitPoints());
			if (doomedAnchor != null)
			{
				foreach (CardOriginPair item in forcePairs)
				{
					// Lords whose origin fief is the doomed one are dropped from the ransom list.
					if (item.Origin.WrappedLocation is IFief && ((IFief)item.Origin.WrappedLocation).Anchor.Equals(doomedAnchor) && lordsToRansom.Contains(item.Card))
					{
						lordsToRansom.Remove(item.Card);
					}
				}
			}
			List<ICard> damagedProperties = new List<ICard>();
			damagedProperties.AddRange(damageAssignment.AssignmentPairs.Select((KeyValuePair<ICard, int> item) => item.Key).Where((ICard item) => item.Type.IsPropertyType()));
			// The current player's own towers are never offered as ransom properties.
			damagedProperties.RemoveAll((ICard card) => match.CurrentPlayer().Towers.Contains(card));
			propertiesToRansom.AddRange(damagedProperties.Where((ICard property) => action.CanRansomProperty(property)));
			if (doomedAnchor != null)
			{
				if (action.CanRansomProperty(doomedAnchor))
				{
					propertiesToRansom.Add(doomedAnchor);
				}
				IFief doomedFief = action.Actor.Fiefs.FirstOrDefault((IFief x) => x.Anchor.Equals(doomedAnchor));
				if (doomedFief == null)
				{
					// A doomed anchor must belong to one of the actor's fiefs, or this method
					// throws.
					throw new Exception("fief from which you are trying to ransom properties is already destroyed");
				}
				foreach (ICard doomedFiefProperty in doomedFief.Properties)
				{
					if (action.CanRansomProperty(doomedFiefProperty))
					{
						propertiesToRansom.Add(doomedFiefProperty);
					}
				}
			}
		}
		List<ICard> otherCandidates = new List<ICard>();
		foreach (IFief fief in action.Actor.Fiefs)
		{
			foreach (ICard fiefProperty in fief.Properties)
			{
				if (!propertiesToRansom.Contains(fiefProperty) && action.CanRansomProperty(fiefProperty))
				{
					otherCandidates.Add(fiefProperty);
				}
			}
		}
		foreach (IFief fief in action.Actor.Fiefs)
		{
			// A bare anchor qualifies only when its fief has no properties, no lord, and no force
			// drawn from it.
			if (fief.Properties.Count == 0 && fief.Lord == null && !forcePairs.Any((CardOriginPair pair) => pair.Origin.WrappedLocation is IFief && pair.Origin.WrappedLocation.Equals(fief)) && action.CanRansomProperty(fief.Anchor))
			{
				otherCandidates.Add(fief.Anchor);
			}
		}
		// Candidates whose type matches a card in the current player's hand go first, then
		// churches, then the rest.
		foreach (ICard candidate in otherCandidates)
		{
			if (match.CurrentPlayer().Hand.Any((ICard x) => x.Type.Equals(candidate.Type)))
			{
				propertiesToRansom.Add(candidate);
			}
		}
		foreach (ICard candidate in otherCandidates.Where((ICard x) => x.Type == CardType.Church && !propertiesToRansom.Contains(x)))
		{
			propertiesToRansom.Add(candidate);
		}
		foreach (ICard candidate in otherCandidates.Where((ICard x) => x.Type != CardType.Church && !propertiesToRansom.Contains(x)))
		{
			propertiesToRansom.Add(candidate);
		}
		foreach (ICard candidate in otherCandidates.Where((ICard x) => x.Type == CardType.Church && !propertiesToRansom.Contains(x)))
		{
			propertiesToRansom.Add(candidate);
		}
		List<int> ransomLimits = new List<int>();
		ransomLimits.Add(lordsToRansom.Count);
		ransomLimits.Add(propertiesToRansom.Count);
		ransomLimits.Add(maxRansomCount);
		// After sorting, index 0 holds the smallest limit. With 3 lords, 1 property and the cap of
		// 2, one pair is ransomed.
		ransomLimits.Sort();
		int ransomCount = ransomLimits[0];
		lordsToRansom = lordsToRansom.Take(ransomCount).ToList();
		propertiesToRansom = propertiesToRansom.Take(ransomCount).ToList();
		// Both lists hold at least ransomCount items, so each lord is paired with the property at
		// the same index.
		for (int i = 0; i < ransomCount; i++)
		{
			action.AddRansomedLord(lordsToRansom[i]);
			action.AddRansomedProperty(propertiesToRansom[i]);
		}
	}
	/// <summary>
	/// Returns true when the AI should pass on a harsh action. High difficulty never skips it.
	/// </summary>
	protected bool ShouldSkipOverMeanAction()
	{
		if (AIDifficulty == AIDifficultyMode.High)
		{
			return false;
		}
		float roll = OrtusRandom.Value;
		// Medium skips when the roll is below 0.25 and Low when it is below 0.4. Any other mode
		// never skips.
		if ((AIDifficulty == AIDifficultyMode.Medium && roll < 0.25f) || (AIDifficulty == AIDifficultyMode.Low && roll < 0.4f))
		{
			return true;
		}
		return false;
	}
}
