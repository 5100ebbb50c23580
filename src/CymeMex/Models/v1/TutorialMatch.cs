using System;
using System.Collections.Generic;
using UnityEngine;

namespace CymeMex.Models.v1
{
	public class TutorialMatch : Match
	{
		public TutorialMatch (List<IPlayer> players) : base(players, false)
		{
		}

		public TutorialMatch (ModelArchive archive) : base(archive)
		{
		}

		public int TutorialLevel { get; set; }

		public IPlayer StartingPlayer { get; set; }

		public List<Func<IMatch, IOrtusAction>> RealTimeActions { get; set; }

		public override void Setup ()
		{
			foreach(var player in Players)
			{
				player.Deck.DeckColor = player.DeckColor;
			}

			// Without an explicit StartingPlayer the turn order falls back to NextPlayer.
			if(StartingPlayer == null)
			{
				_currentTurn = new Turn(this, NextPlayer());
			}
			else
			{
				_currentTurn = new Turn(this, StartingPlayer);
			}

			hasStarted = true;
		}

		public override void CommitAction(IOrtusAction action)
		{
			//only assign action dates which are auto generated locally
			//dates created remotely do not need to be reassigned
			if(action.CommitDate == DateTime.MinValue)
			{
				action.CommitDate = DateTime.UtcNow;
			}

			action.PerformAction();

			//add action to history so we can reconstruct the match later
			CurrentTurn().CommitAction(action);
			action.HasPerformedAction = true;

			//if the turn timed out we can finish here
			if(_currentTurn.CurrentTurnState == TurnState.Finished)
			{
				FinishTurn();
				return;
			}
		}
	}
}
