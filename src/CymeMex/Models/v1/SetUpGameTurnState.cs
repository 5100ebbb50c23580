/*
 * Runs the pre-game turn: a set-up action first, then one mulligan from every player. CommitAction
 * records every action on the turn, then dispatches on State. PregameGameSetup moves to
 * PregameWaitingForMulligans when a SetUpGameAction arrives. Once the number of mulligans on the
 * turn equals the player count, the match is marked started and the turn is given a
 * FinishedTurnState. ActivePlayer names who should mulligan next, putting AI players before
 * humans.
 */
namespace CymeMex.Models.v1
{
    using System;
    using CymeMex.Utilities.Shared;
    [Serializable]
    public class SetUpGameTurnState : ITurnState, IModelArchivable
    {
        public SetUpGameTurnState(IMatch match, IMutableTurn turn)
        {
            this.Match = match;
            this.Turn = turn;
            this.State = TurnState.PregameGameSetup;
        }

        /// <summary>
        /// Leaves everything unset until DecodeWithArchive runs.
        /// </summary>
        public SetUpGameTurnState(ModelArchive archive)
        {
        }

        //INTERFACES

        public IMatch Match { get; set; }

        public IMutableTurn Turn { get; set; }
        
        public TurnState State { get; set; }

        public void EncodeWithArchive(ModelArchive archive)
        {
            archive.EncodeStringForKey("s", this.State.ToString());
            archive.EncodeEncodableModelForKey("m", this.Match);
            archive.EncodeEncodableModelForKey("t", this.Turn);
        }

        public void DecodeWithArchive(ModelArchive archive)
        {
            this.State = (TurnState)Enum.Parse(typeof(TurnState), archive.DecodeStringForKey("s"));
            this.Match = (IMatch)archive.DecodeEncodableModelForKey("m");
            this.Turn = (IMutableTurn)archive.DecodeEncodableModelForKey("t");
        }

        // RETRIEVING PROPERTIES

        public IOrtusAction NextAction()
        {
            // No pre-game step is automatic.
            return null;
        }

        public IOrtusAction EnforcedAction()
        {
            if (this.State == TurnState.PregameWaitingForMulligans)
            {
                // Builds a mulligan with a null actor and false.
                return new MulliganAction(this.Match, null, false);
            }
            
            return null;
        }

        public IPlayer ActivePlayer
        {
             get {
                if (this.State == TurnState.PregameWaitingForMulligans)
                {
                    // The next player to mulligan is the first AI player without a mulligan on
                    // this turn, then the first such human player. It is null once all have done
                    // so or outside the mulligan state.
                    var aiPlayers = this.Match.Players.Where(x => x.IsAIPlayer).ToList();
                    var humanPlayers = this.Match.Players.Except(
                        aiPlayers).ToList();
                    var mulliganedPlayers = this.Turn.Actions.Where(x => x is MulliganAction).Select(
                        y => y.Actor).ToList();
                    
                    if (aiPlayers.Any(x => !mulliganedPlayers.Contains(x)))
                    {
                        return aiPlayers.Except(mulliganedPlayers).FirstOrDefault();
                    }
                    else if (humanPlayers.Any(x => !mulliganedPlayers.Contains(x)))
                    {
                        return humanPlayers.Except(mulliganedPlayers).FirstOrDefault();
                    }
                }
                 return null;
            }
        }

        public bool EnforcesActivePlayer
        {
            // False, so Turn.CommitAction accepts actions from any actor here and mulligans may
            // arrive in any order.
            get { return false; }
        }

        public void CommitAction(IOrtusAction action)
        {

            // Recorded before dispatch, so the mulligan count below already includes the action
            // being committed.
            this.Turn.AddAction(action);
            switch(this.State)
            {
                case TurnState.PregameGameSetup:
                    this.CommitActionBeforeCardsDealt(action);
                    break;
                case TurnState.PregameWaitingForMulligans:
                    this.CommitActionWaitingForMulligans(action);
                    break;
                default:
                    // Any other State throws.
                    throw new Exception("in an incorrect state for start of game");
            }

        }

        private void CommitActionBeforeCardsDealt(IOrtusAction action)
        {
            if (action is SetUpGameAction)
            {
                if (this.Match is TutorialMatch)
                {
                    throw new Exception("not currently supporting SetUpGame on tutorial matches");
                }
                else
                {
                    this.State = TurnState.PregameWaitingForMulligans;
                }
            }
        }

        private void CommitActionWaitingForMulligans(IOrtusAction action)
        {
            if (action is MulliganAction)
            {
                // For example, in a 4-player match the fourth MulliganAction starts the match and
                // finishes this turn.
                if (this.Turn.Actions.Count(x => x is MulliganAction) == this.Match.Players.Count)
                {
                    this.Match.HasStarted = true;
                    this.Turn.CurrentStateObject = new FinishedTurnState(this.Match, this.Turn);
                }
                
            }
        }

    }
}
