using System.Collections.Generic;
using System;

namespace CymeMex.Models.v1 {
	[System.Serializable]
	public class VikingsTurnState : ITurnState, IModelArchivable {
		
		public VikingsTurnState(IMatch match, IMutableTurn turn) {
			Match = match;
			Turn = turn;
			
			activePlayer = match.VikingsPlayer;
			State = TurnState.VikingsWaitingForBeadRemoval;

			//If vikings have drawn army cards, skip the bead removal step
			if(Match.Vikings.HaveDrawnArmyCards) {
				State = TurnState.VikingsWaitingForCardDraw;
			}
		}
		
		public VikingsTurnState(ModelArchive archive) {

		}
		
		#region ITurnState Implementation

		public IMatch Match { get; set; }
		public IMutableTurn Turn { get; set; }
		public TurnState State { get; set; }

		#endregion
		
		#region IModelArchivable Implementation

		public void EncodeWithArchive(ModelArchive archive) {
			archive.EncodeStringForKey("s", State.ToString());

			archive.EncodeEncodableModelForKey("m", Match);
			archive.EncodeEncodableModelForKey("t", Turn);
			archive.EncodeEncodableModelForKey("a", activePlayer);
		}
		
		public void DecodeWithArchive(ModelArchive archive) {
			State = (TurnState) Enum.Parse(typeof(TurnState), archive.DecodeStringForKey("s"));

			Match = (IMatch) archive.DecodeEncodableModelForKey("m");
			Turn = (IMutableTurn) archive.DecodeEncodableModelForKey("t");
			activePlayer = (IPlayer) archive.DecodeEncodableModelForKey("a");
		}

		#endregion
		
		#region ITurnState Implementation for Instance Members

		private IPlayer activePlayer;

		public IPlayer ActivePlayer {
			get {
				return activePlayer;
			}
		}
		
		public bool EnforcesActivePlayer {
			get {
                return true;
			}
		}

		/**
		 * Returns the action to run, or null
		 */
		public IOrtusAction NextAction() {
			List<IOrtusAction> possible = null;
			if(State == TurnState.VikingsWaitingForBeadRemoval) {
				possible = VikingRemoveBeadAction.PossibleActions(Match);

				
			} else if(State == TurnState.VikingsWaitingForCardDraw) {
				possible = VikingDrawCardsAction.PossibleActions(Match);
			
			} else if(State == TurnState.VikingsWaitingForTokenDraw) {
				possible = VikingDrawPlayerTokenAction.PossibleActions(Match);
			
			} else if(State == TurnState.VikingEndOfTurn) {
				possible = new List<IOrtusAction>();
				possible.Add(new EndVikingTurnAction(Match, activePlayer));
			}
			
			if(possible != null && possible.Count == 1) {
				return possible[0];
			}
			
			return null;
		}
		
		public IOrtusAction EnforcedAction() {
			EndVikingTurnAction endVikingsTurnAction = new EndVikingTurnAction(Match, activePlayer);
			return endVikingsTurnAction;
		}
		
		private IPlayer NextActivePlayerForAction(IOrtusAction action) {
			//If the action was to draw combat draw cards, control passes to the player that won the token
			if(action is VikingDrawPlayerTokenAction) {
				VikingDrawPlayerTokenAction vikingDrawToken = (VikingDrawPlayerTokenAction) action;
				return vikingDrawToken.vikingsController;
			}
			
			return Match.VikingsPlayer;
		}
		
		public TurnState NextTurnStateForAction(IOrtusAction action) {
			//After removing a bead the next state depends on how many beads remain
			if(State == TurnState.VikingsWaitingForBeadRemoval) {
				//if there are no beads remaining, draw army cards
				if(Match.Vikings.RemainingBeads() == 0) {
					return TurnState.VikingsWaitingForCardDraw;
				} else {
					return TurnState.VikingEndOfTurn;
				}
			
			//After drawing army cards, either draw a combat draw card or proceed to next vikings turn
			} else if(State == TurnState.VikingsWaitingForCardDraw && action is VikingDrawCardsAction) {
				if(Match.VikingsPlayer.ArmyHand.Count > Match.Players.Count) {
					return TurnState.VikingsWaitingForTokenDraw;
				} else {
					return TurnState.VikingEndOfTurn;
				}
				
			//After drawing a combat draw card, give control to the player controlling it
			} else if(State == TurnState.VikingsWaitingForTokenDraw) {
				return TurnState.VikingPlayerControl;
				
			//During vikings player control of the turn, the player can either end their turn or initiate an attack
			} else if(State == TurnState.VikingPlayerControl) {
				if(action is IAttackAction) {
					return TurnState.BattleWaitingForAttackForceSelection;
				} else if(action is EndVikingTurnAction) {
					return TurnState.Finished;
				}
			} else if(State == TurnState.VikingEndOfTurn) {
				return TurnState.Finished;
			}
			
			throw new Exception("encountered unhandled state");
		}
		
		public void CommitAction(IOrtusAction action) {
			Turn.AddAction(action);

			//Forfeits and early battle handling do not move the turn forward, but just add their changes to the chained actions
			if(action is ForfeitDeclarationAction || action is EndTurnNoDrawAction) {
				return;
			}
		
			activePlayer = NextActivePlayerForAction(action);
			State = NextTurnStateForAction(action);
			
			if(State == TurnState.Finished) {
				Turn.CurrentStateObject = new FinishedTurnState(Match, Turn);
			} else if(State == TurnState.BattleWaitingForAttackForceSelection) {
				Turn.CurrentStateObject = new AttackTurnState(Match, Turn, (IAttackAction) action);
			}
		}

		#endregion
	}
}
