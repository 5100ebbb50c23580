/*
 * Waits between the main player's moves and routes each committed action to the next turn state.
 * CommitAction records the action on Turn and installs whatever NextStateWithAction picks by
 * action type. NextAction and EnforcedAction both end the current player's turn, using a no-draw
 * end when that player has forfeited or, for NextAction, is no longer alive.
 */
using System;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class IdleTurnState : ITurnState, IModelArchivable
    {

        public IdleTurnState(IMatch match, IMutableTurn turn)
        {
            Match = match;
            Turn = turn;
            State = TurnState.Idle;
        }
        
        public IdleTurnState(ModelArchive archive)
        {
        }

        public IMatch Match{get;set;}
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
            State = (TurnState)Enum.Parse(typeof(TurnState), archive.DecodeStringForKey("s"));
            Match = (IMatch)archive.DecodeEncodableModelForKey("m");
            Turn = (IMutableTurn)archive.DecodeEncodableModelForKey("t");
        }

        public IPlayer ActivePlayer
        {
            get { return Turn.MainPlayer; }
        }

        public bool EnforcesActivePlayer
        {
            get { return true; }
        }

        public IOrtusAction NextAction()
        {
            // An ending move is produced without a choice only if the current player forfeited or
            // is not among the living; otherwise null waits for input.
            if (Match.CurrentPlayer().HasForfeitedThisTurn || !Match.LivingPlayers.Contains(Match.CurrentPlayer()))
                return new EndTurnNoDrawAction(Match, Match.CurrentPlayer());
            return null;
        }
        public IOrtusAction EnforcedAction()
        {
            if (Match.CurrentPlayer().HasForfeitedThisTurn)
                return new EndTurnNoDrawAction(Match, Match.CurrentPlayer());
            // The normal end turn passes the current player's deck, unlike the no-draw end used
            // after a forfeit.
            return new EndTurnAction(Match, Match.CurrentPlayer(), Match.CurrentPlayer().Deck);
        }

        public ITurnState NextStateWithAction(IOrtusAction action)
        {
            // Checks run in order: finishing actions first, then politics, jousting and attack
            // actions, each opening its phase state. A finishing action wins even if it also
            // matches a later type.
            if (action.IsFinishingAction())
                return new FinishedTurnState(Match, Turn);

            if (action is IPoliticsAction)
                return new PoliticsTurnState(Match, Turn, (IPoliticsAction)action);

            if (action is JoustParentAction)
                return new JoustingTurnState(Match, Turn, (IJoustParentAction)action);

            if (action is IAttackAction)
                return new AttackTurnState(Match, Turn, (IAttackAction)action);

            if (Match.LivingPlayers.Contains(Turn.MainPlayer))
            {
                return new IdleTurnState(Match, Turn);
            }

            // It's possible that an action results in the main player's death
            // ie. the viking player makes an Alcuin Invades attack
            return new FinishedTurnState(Match, Turn);
        }

        public void CommitAction(IOrtusAction action)
        {
            Turn.AddAction(action);
            Turn.CurrentStateObject = NextStateWithAction(action);
        }
    }
}
