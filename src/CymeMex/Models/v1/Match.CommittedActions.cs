using System.Collections.Generic;

namespace CymeMex.Models.v1
{
	public partial class Match
	{
		/// <summary>
		/// Every committed action in commit order: each turn's actions, each followed by its
		/// sub-actions and then its chain of side effects.
		/// </summary>
		public List<IOrtusAction> GetAllCommittedActions()
		{
			List<IOrtusAction> all = new List<IOrtusAction>();
			foreach (ITurn turn in this.PreviousTurns)
			{
				AddCommittedActions(turn.Actions, all);
			}
			AddCommittedActions(this.CurrentTurn().Actions, all);
			return all;
		}

		private static void AddCommittedActions(IEnumerable<IOrtusAction> actions, List<IOrtusAction> all)
		{
			foreach (IOrtusAction action in actions)
			{
				all.Add(action);
				if (action is IParentAction)
				{
					AddCommittedActions(((IParentAction)action).SubActions, all);
				}
				for (IOrtusAction sideEffect = action.SideEffectAction; sideEffect != null; sideEffect = sideEffect.SideEffectAction)
				{
					all.Add(sideEffect);
				}
			}
		}

		/// <summary>
		/// The most recently committed action that is not a side effect, or null before the first.
		/// </summary>
		public IOrtusAction LastAction()
		{
			List<IOrtusAction> all = GetAllCommittedActions();
			for (int i = all.Count - 1; i >= 0; i--)
			{
				if (!all[i].IsSideEffectAction())
				{
					return all[i];
				}
			}
			return null;
		}
	}
}
