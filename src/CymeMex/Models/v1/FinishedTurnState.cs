/*
 * Final state of a turn, with no active player and no default move. NextAction emits a
 * PlayerForfeitAction for the first player in Match.Players who forfeited this turn, and
 * CommitAction records the action on the turn but accepts only that forfeit type, throwing on
 * anything else.
 */
using System;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class FinishedTurnState : ITurnState, IModelArchivable
    {
        public FinishedTurnState(IMatch match, IMutableTurn turn)
        {
            Match = match;
            Turn = turn;
            State = TurnState.Finished;
        }
        
        public FinishedTurnState(ModelArchive archive)
        {
        }

        public IMatch Match {get;set;}
        
        public IMutableTurn Turn {get;set;}

        public TurnState State {get;set;}

        public void EncodeWithArchive(ModelArchive archive)
        {
            archive.EncodeStringForKey("s", State.ToString());
            archive.EncodeEncodableModelForKey("m", Match);
            archive.EncodeEncodableModelForKey("t", Turn);
        }

        public void DecodeWithArchive(ModelArchive archive)
        {
            // Reads the same keys EncodeWithArchive writes, parsing State back from its enum name.
            State = (TurnState)Enum.Parse(typeof(TurnState), archive.DecodeStringForKey("s"));
            Match = (IMatch)archive.DecodeEncodableModelForKey("m");
            Turn = (IMutableTurn)archive.DecodeEncodableModelForKey("t");
        }

        public IPlayer ActivePlayer
        {
            get { return null; }
        }

        public bool EnforcesActivePlayer
        {
            get { return false; }
        }
        
        public IOrtusAction NextAction()
        {
            var forfeits = SafeLinq.ToList(SafeLinq.Where(Match.Players, x => x.HasForfeitedThisTurn));
            if (forfeits.Count > 0)
                return new PlayerForfeitAction(Match, forfeits[0]);
            return null;
        }

        public IOrtusAction EnforcedAction()
        {
            return null;
        }

        public void CommitAction(IOrtusAction action)
        {
            // The action is recorded before its type is checked, so an action that then throws is
            // still on the turn.
            Turn.AddAction(action);
            if (action is PlayerForfeitAction) ; // no-op in this case
            else
                throw new Exception("trying to commit an action other than player forfeit at the end of a turn");
        }
    }
}
