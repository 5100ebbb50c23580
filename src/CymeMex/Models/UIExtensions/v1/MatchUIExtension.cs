/*
 * Extension methods on IMatch that return the current turn's main action of a given kind, but only
 * while that action is still active, and null otherwise.
 */
using CymeMex.Models.v1;
using CymeMex.Models.DTO.v1;

namespace CymeMex.Models.UIExtensions.v1 {
	public static class MatchUIExtension {
		public static IPoliticsAction CurrentPoliticsAction(this IMatch match) {
			IOrtusAction currentMainAction = match.CurrentTurn().MainAction;
			if (currentMainAction != null && currentMainAction is IPoliticsAction) {
				IPoliticsAction currentPoliticsAction = (IPoliticsAction)currentMainAction;
				// A politics action counts as current only until it has a resign action.
				if (currentPoliticsAction.ResignAction == null) {
					return currentPoliticsAction;
				}
			}
			
			return null;
		}
		
		public static IJoustParentAction CurrentJoustAction(this IMatch match) {
			IOrtusAction currentMainAction = match.CurrentTurn().MainAction;
			if (currentMainAction != null && currentMainAction is IJoustParentAction) {
				IJoustParentAction currentJoustAction = (IJoustParentAction)currentMainAction;
				if (!currentJoustAction.IsJoustOver) {
					return currentJoustAction;
				}
			}
			
			return null;
		}
		
		public static IAttackAction CurrentAttackAction(this IMatch match) {
			IOrtusAction currentMainAction = match.CurrentTurn().MainAction;
			TurnState currentState = match.CurrentTurn().CurrentTurnState;
			// An attack action is reported only while the turn is mid-battle, not idle, finished
			// or waiting for spoils placement.
			if (currentMainAction != null && currentMainAction is IAttackAction &&
			    currentState != TurnState.Idle && currentState != TurnState.Finished &&
			    currentState != TurnState.BattleWaitingForSpoilsPlacement) {
				return (IAttackAction)currentMainAction;
			}
			
			return null;
		}
		
		/// <summary>
		/// Precedence is joust, then politics, then attack; the order only matters for an action
		/// that implements more than one of these interfaces.
		/// </summary>
		public static IOrtusAction ActionForHighlighting(this IMatch match) {
			IJoustParentAction joustAction = CurrentJoustAction(match);
			if (joustAction != null) {
				return joustAction;
			}
			
			IPoliticsAction politicsAction = CurrentPoliticsAction(match);
			if (politicsAction != null) {
				return politicsAction;
			}
			
			IAttackAction attackAction = CurrentAttackAction(match);
			if (attackAction != null) {
				return attackAction;
			}
			return null;
		}
	}
}
