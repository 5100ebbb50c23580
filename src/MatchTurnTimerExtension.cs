/*
 * Decides how the turn timer reacts after an action is applied to a match. The result is a
 * TurnTimer made of a timer mode, an animation buffer and a new turn time. A chain of type checks
 * picks the values for each action kind, and the first matching branch wins, so reordering the
 * checks changes the result for any action that satisfies more than one of them. Some branches
 * scale the buffer from the action's own data or from match state. Once a branch has been chosen,
 * an automatic action is forced to keep the running timer.
 */
using System;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public static class MatchTurnTimerExtension 
{
	public static TurnTimer TurnTimerAfterAction(this Match match, IOrtusAction action, IPlayer playerWithPerspective)
	{
		// A null action or a finished match stops the timer and skips all the type checks.
		if(action == null)
			return new TurnTimer(TimerAction.NoTimer, 0, 0);
		
		if(match.IsGameOver())
			return new TurnTimer(TimerAction.NoTimer, 0, 0);

		// Only the MilitaryDamageAssignmentAction branch reads this flag; a null current player
		// makes it false.
		bool currentPlayerIsPlayerWithPerspective = (match.CurrentPlayer() != null && match.CurrentPlayer().Equals(playerWithPerspective));
		// These are the defaults every branch inherits unless it overrides them: start a fresh
		// timer, with no buffer and a new time of 0. Branches that switch to ContinueTiming leave
		// newTime at 0.
		TimerAction timerAction = TimerAction.StartNewTimer;

		double animationBuffer = 0;
		//the following are actions that are executed by the current player
		double newTime = 0;
		
		if(action is AbbotRevealAction)
		{
			animationBuffer = 10;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is AddPropertyAction)
		{
			// Training armies along with the property raises the buffer from 1 to 6.
			if(((AddPropertyAction)action).TrainedArmies.Count == 0)
				animationBuffer = 1;
			else
				animationBuffer = 6;
			
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is AttackAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is BanquetAction)
		{
			if(((BanquetAction)action).DrawnCards.Count > 0)
				animationBuffer = 4.5;
			else
				animationBuffer = 2.5;
			
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is BecomeKingAction)
		{
			animationBuffer = 2;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is BuildFiefAction)
		{
        	animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is CoronatePrinceAction)
		{
			animationBuffer = 4.8f;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is CreateTowersAction)
		{
			animationBuffer = 0.5;
			timerAction = TimerAction.ContinueTiming;
		}
		else if(action is EndTurnAction)
		{
			// Without a drawn card the buffer stays at 0.
			if(((EndTurnAction)action).DrawnCard != null)
				animationBuffer = 2.5;
			
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is EndTurnNoDrawAction)
		{
			// Ending a turn without a draw, like ending a Viking turn, grants the full TURN_TIME
			// instead of MINI_TURN_TIME.
			newTime = ModelConstants.TURN_TIME;
		}
		else if(action is EndVikingTurnAction)
		{
			newTime = ModelConstants.TURN_TIME;
		}
		else if(action is ForfeitDeclarationAction)
		{
			timerAction = TimerAction.ContinueTiming;
		}
		else if(action is InstallLordAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is IntrigueAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is JoustParentAction)
		{
			animationBuffer = 1.5f;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if (action is KillPlayersAction)
		{
			animationBuffer = 1;
			timerAction = TimerAction.ContinueTiming;
		}
		else if(action is PlaceMercenaryAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is PlayBannerAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is PlayerForfeitAction)
		{
			timerAction = TimerAction.ContinueTiming;
		}
		else if(action is ReplaceLordAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is SendEmissaryAction)
		{
			animationBuffer = 4;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is SlotArmyAction)
		{
        	animationBuffer = 1;
			timerAction = TimerAction.ContinueTiming;
		}
		else if(action is TrainTroopsAction)
		{
			animationBuffer = 4;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is TreacheryAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is VikingDrawCardsAction)
		{
			// The buffer scales with the number of cards drawn: 4 cards give 0.5 * 4 = 2.
			animationBuffer = 0.5f * ((VikingDrawCardsAction)action).cardsToDraw.Count;
			timerAction = TimerAction.ContinueTiming;
		}
		else if(action is VikingDrawPlayerTokenAction)
		{
			animationBuffer = 5;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is VikingRemoveBeadAction)
		{
			// Animating the last bead raises the buffer from 1 to 2.2.
			if(((VikingRemoveBeadAction)action).ShouldAnimateLastBead)
				animationBuffer = 2.2f;
			else
				animationBuffer = 1;
			
			timerAction = TimerAction.ContinueTiming;
		} //These actions are executed by another player, currentPlayerIsPlayerWithPerspective is based off the CurrentPlayer, so is always true
		else if(action is ChurchDecidesAction)
		{
			animationBuffer = 3.5;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is CounterAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is DrawBattleCardAction)
		{
			animationBuffer = 3.5f;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is ForcedCancelAttackAction)
		{
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is IntrigueFiefChooseStolenCardsAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is ISpoilsPlacementSubAction)
		{
			ISpoilsPlacementParentAction spoilsAction = ((ISpoilsPlacementSubAction)action).ParentAction as ISpoilsPlacementParentAction;
			
			animationBuffer = 1;
			
			// The timer restarts only once every placeable spoil has been placed. With a limit of
			// 2, one placement keeps the timer running and the second starts a mini turn.
			if(spoilsAction.PlacedSpoils.Count == spoilsAction.PlaceableLimit)
				newTime = ModelConstants.MINI_TURN_TIME;
			else
				timerAction = TimerAction.ContinueTiming;
		}
		else if(action is JoustCleanUpAction)
		{
			animationBuffer = 1.66f;
			 
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is JoustDrawPokerCardsAction)
		{
			JoustDrawPokerCardsAction drawAction = (JoustDrawPokerCardsAction)action;
			IJoustParentAction parentAction = (IJoustParentAction)drawAction.ParentAction;
			IJoustObject model = parentAction.JoustModel;
			var players = model.JoustingPlayers;
			IPlayer winner = model.WinningPlayer;
			// The winner's poker card count is used for every jouster in the sort term below.
			int numPokerCards = model.PlayerPokerCardDictionary[winner].Count;

			float sortDuration = 0.3f; // Time to sort a line of cards
			float winningDuration = 2f; // Time to highlight winning hand
			float characterDuration = 1f; // Time of animation of character saying "You won"/"You lost"
			float cardFlipDuration = 1f; // Time of animation of going through the flip of the cards
			
			// With 2 jousters and 5 cards the buffer is 1*2 + 1 + 0.3*2*5 + 2*5 = 2 + 1 + 3 + 10 =
			// 16.
			animationBuffer = (float)(cardFlipDuration * 2) + characterDuration + 
				(float)(sortDuration * players.Count * numPokerCards) + 
				(float)(winningDuration * numPokerCards);
			
			timerAction = TimerAction.ContinueTiming;
		}
		else if(action is JoustEntryAction)
		{
			if(((JoustEntryAction)action).joustEntryOriginPair.Card != null)
				animationBuffer = 1;
			
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is JoustOptOutAction)
		{
			if(((JoustOptOutAction)action).TriggerCard != null)
				animationBuffer = 1;
			
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is JoustSelectAnteAction)
		{
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is MilitaryDamageAssignmentAction)
		{
			var towersDestroyed = ((MilitaryDamageAssignmentAction)action).DestroyedTowers();
			
			// The longer buffer of 3 applies only when towers fell and the viewer is the current
			// player; otherwise it is 1.
			if(towersDestroyed.Count > 0 && currentPlayerIsPlayerWithPerspective)
			{
				animationBuffer = 3;
			}
			else
			{
				animationBuffer = 1;
			}

			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is MilitaryForceSelectionAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is MilitaryRansomAction)
		{
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is PlayVassalAsPoliticsAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is ResignMilitaryBattleAction)
		{
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is ResignPoliticsBattleAction)
		{
			ResignPoliticsBattleAction politicsAction = (ResignPoliticsBattleAction)action;
			
			// A resigned Treachery battle that discards cards from hand gets a buffer of 3.5 and
			// every other resignation gets 1; both grant a mini turn.
			if(politicsAction.ParentAction.Type == ActionType.TreacheryPlayer &&
			   politicsAction.CardsToDiscardFromHand.Count > 0)
			{
				animationBuffer = 3.5;
				newTime = ModelConstants.MINI_TURN_TIME;
			}
			else
			{
				animationBuffer = 1;
				newTime = ModelConstants.MINI_TURN_TIME;
			}
		}
		else if(action is SpoilsDiscardCardsAction)
		{
			animationBuffer = 1;
			newTime = ModelConstants.MINI_TURN_TIME;
		}
		else if(action is MulliganAction)
		{
			// The buffer is 3 only if the user swapped cards. Before the match has started the
			// running timer continues; once it has started, a full TURN_TIME begins.
			animationBuffer = ((MulliganAction)action).userSwappedCards ? 3 : 0;

			if(match.HasStarted)
				newTime = ModelConstants.TURN_TIME;
			else
				timerAction = TimerAction.ContinueTiming;
		}
		else if(action is SetUpGameAction)
		{
			animationBuffer = 5;
			timerAction = TimerAction.ContinueTiming;
		}
		else
		{
			// Any action type without a branch above throws, so each new action class needs its
			// own case here.
			throw new Exception("trying to find animation duration for an unsupported action");
		}

		// Automatic actions keep the current timer running but still carry the buffer and newTime
		// computed above.
		if(action.WasAutomatic)
			timerAction = TimerAction.ContinueTiming;

		return new TurnTimer(timerAction, 
		                     animationBuffer,
		                     newTime);
	}

}
