using System;
using System.Collections.Generic;
using System.Linq;
using CymeMex.Models.v1;

public abstract partial class IntentFactory
{
	protected virtual void AddRansomToAction(MilitaryRansomAction action, IMatch match)
	{
		AttackAction parentAction = (AttackAction)action.ParentAction;
		int num = 2;
		List<CardOriginPair> list = parentAction.MilitaryForceForPlayer(action.Actor).CardOriginPairs.ToList();
		List<ICard> list2 = list.Where((CardOriginPair pair) => pair.Origin.WrappedLocation is IFief && pair.Card.Type.IsLordCardType()).Where((CardOriginPair pair) => action.CanRansomLord(pair.Card)).Select((CardOriginPair pair) => pair.Card).ToList();
		List<ICard> list3 = new List<ICard>();
		list3.AddRange(list2.Where((ICard card) => card.Type.Equals(CardType.Prince)));
		list3.AddRange(list2.Where((ICard card) => card.Type.Equals(CardType.Vassal)));
		list3.AddRange(list2.Where((ICard card) => card.Type.Equals(CardType.Champion)));
		List<ICard> list4 = new List<ICard>();
		bool flag = match.CurrentPlayer().Equals(parentAction.Actor);
		AIMilitaryDamageAssignmentAction aIMilitaryDamageAssignmentAction = new AIMilitaryDamageAssignmentAction(match, match.CurrentPlayer(), parentAction, flag);
		IDamageAssignment damageAssignment = aIMilitaryDamageAssignmentAction.DamageAssignment;
		if (!flag)
		{
			ICard iCard = damageAssignment.AssignmentPairs.Select((KeyValuePair<ICard, int> pair) => pair.Key).FirstOrDefault((ICard card) => CardTypeExtensions.IsFiefAnchorCardType(card.Type) && damageAssignment.DamageForCard(card) >= card.Type.TypeHitPoints());
			if (iCard != null)
			{
				foreach (CardOriginPair item in list)
				{
					if (item.Origin.WrappedLocation is IFief && ((IFief)item.Origin.WrappedLocation).Anchor.Equals(iCard) && list3.Contains(item.Card))
					{
						list3.Remove(item.Card);
					}
				}
			}
			List<ICard> list5 = new List<ICard>();
			list5.AddRange(damageAssignment.AssignmentPairs.Select((KeyValuePair<ICard, int> item) => item.Key).Where((ICard item) => item.Type.IsPropertyType()));
			list5.RemoveAll((ICard card) => match.CurrentPlayer().Towers.Contains(card));
			list4.AddRange(list5.Where((ICard property) => action.CanRansomProperty(property)));
			if (iCard != null)
			{
				if (action.CanRansomProperty(iCard))
				{
					list4.Add(iCard);
				}
				IFief iFief = action.Actor.Fiefs.FirstOrDefault((IFief x) => x.Anchor.Equals(iCard));
				if (iFief == null)
				{
					throw new Exception("fief from which you are trying to ransom properties is already destroyed");
				}
				foreach (ICard property2 in iFief.Properties)
				{
					if (action.CanRansomProperty(property2))
					{
						list4.Add(property2);
					}
				}
			}
		}
		List<ICard> list6 = new List<ICard>();
		foreach (IFief fief in action.Actor.Fiefs)
		{
			foreach (ICard property3 in fief.Properties)
			{
				if (!list4.Contains(property3) && action.CanRansomProperty(property3))
				{
					list6.Add(property3);
				}
			}
		}
		foreach (IFief fief2 in action.Actor.Fiefs)
		{
			if (fief2.Properties.Count == 0 && fief2.Lord == null && !list.Any((CardOriginPair pair) => pair.Origin.WrappedLocation is IFief && ((IFief)pair.Origin.WrappedLocation).Equals(fief2)) && action.CanRansomProperty(fief2.Anchor))
			{
				list6.Add(fief2.Anchor);
			}
		}
		foreach (ICard card2 in list6)
		{
			if (match.CurrentPlayer().Hand.Any((ICard x) => x.Type.Equals(card2.Type)))
			{
				list4.Add(card2);
			}
		}
		foreach (ICard item2 in list6.Where((ICard x) => x.Type == CardType.Church && !list4.Contains(x)))
		{
			list4.Add(item2);
		}
		foreach (ICard item3 in list6.Where((ICard x) => x.Type != CardType.Church && !list4.Contains(x)))
		{
			list4.Add(item3);
		}
		foreach (ICard item4 in list6.Where((ICard x) => x.Type == CardType.Church && !list4.Contains(x)))
		{
			list4.Add(item4);
		}
		List<int> list7 = new List<int>();
		list7.Add(list3.Count);
		list7.Add(list4.Count);
		list7.Add(num);
		List<int> list8 = list7;
		list8.Sort();
		int num2 = list8[0];
		list3 = list3.Take(num2).ToList();
		list4 = list4.Take(num2).ToList();
		for (int i = 0; i < num2; i++)
		{
			action.AddRansomedLord(list3[i]);
			action.AddRansomedProperty(list4[i]);
		}
	}
	protected bool ShouldSkipOverMeanAction()
	{
		if (AIDifficulty == AIDifficultyMode.High)
		{
			return false;
		}
		float num = OrtusRandom.Value;
		if ((AIDifficulty == AIDifficultyMode.Medium && num < 0.25f) || (AIDifficulty == AIDifficultyMode.Low && num < 0.4f))
		{
			return true;
		}
		return false;
	}
}
