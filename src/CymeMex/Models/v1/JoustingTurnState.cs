/*
 * Drives a joust, one step at a time, inside a turn. Starting with the player after the initiator
 * and ending with the initiator, each living player in seat order picks an ante and then enters or
 * opts out. After that the joust goes to a poker draw or straight to clean-up, and then to spoils
 * placement when the winner has taken antes from others. Turn.CommitAction passes each action to
 * CommitAction, which records it on the joust action and moves State and the active player on.
 * NextAction and EnforcedAction offer the automatic or forced move for the current State. Once
 * State reaches Idle, the turn gets a new state object.
 */
namespace CymeMex.Models.v1
{
    using System;
    using System.Collections.Generic;
    using CymeMex.Utilities.Shared;
    [Serializable]
    public class JoustingTurnState : ITurnState, IModelArchivable
    {
        /// <summary>
        /// Only this player may act, because EnforcesActivePlayer is true; every Commit handler
        /// below resets it.
        /// </summary>
        private IPlayer activePlayer;
        /// <summary>
        /// The parent joust action. Each committed sub-action is added to it, and it holds the
        /// joust model, spoils and placement counts read throughout.
        /// </summary>
        private IJoustParentAction joustAction;
        /// <summary>
        /// Players whose entry action carried a card; opt-outs and card-less entries are not added.
        /// Its count chooses between the poker phase and clean-up.
        /// </summary>
        private List<IPlayer> competingPlayers;

        public JoustingTurnState(IMatch match, IMutableTurn turn, IJoustParentAction joustAction)
        {
            this.Turn = turn;
            this.Match = match;
            this.State = TurnState.JoustSelectAnte;
            this.joustAction = joustAction;
            // The initiator is skipped here so that it comes last in the ante cycle.
            this.SetActivePlayerToNextPlayerAfterPlayer(joustAction.Actor);
            this.competingPlayers = new List<IPlayer>();
        }

        /// <summary>
        /// Leaves every field unset; DecodeWithArchive fills them.
        /// </summary>
        public JoustingTurnState(ModelArchive archive)
        {
        }

        //INTERFACES

        public IMatch Match { get; set; }

        public IMutableTurn Turn { get; set; }

        public TurnState State { get; set; }

        // RETRIEVING PROPERTIES

        public IPlayer ActivePlayer
        {
            get { return this.activePlayer; }
        }

        public bool EnforcesActivePlayer
        {
            get { return true; }
        }

        /// <summary>
        /// Returns an action the game can take with no choice from the player, or null when the
        /// active player must decide.
        /// </summary>
        public IOrtusAction NextAction()
        {
            if (this.State == TurnState.JoustSelectAnte)
            {
                // If every other living player has opted out, the initiator is opted out
                // automatically; for example, with 4 living players and 3 opt-out cards.
                if (this.activePlayer.Equals(this.joustAction.Actor))
                {
                    IJoustObject model = this.joustAction.JoustModel;
                    if (model.OptOutCards.Count == this.Match.LivingPlayers.Count - 1)
                    {
                        JoustOptOutAction optOutAction = new JoustOptOutAction(this.Match, this.activePlayer, null, this.joustAction);
                        return optOutAction;
                    }
                }
            }
            else
            {
                // These spoils checks run in every state other than JoustSelectAnte, before the
                // clean-up and poker steps.
                if (SpoilsAddFiefAction.IsActionAutomatic(this.joustAction))
                {
                    SpoilsAddFiefAction action = SpoilsAddFiefAction.AutomaticAction(this.activePlayer, this.joustAction);
                    return action;
                }
                if (SpoilsAddPropertyAction.IsActionAutomatic(this.activePlayer, this.joustAction))
                {
                    SpoilsAddPropertyAction propAction = SpoilsAddPropertyAction.AutomaticAction(this.activePlayer, this.joustAction);
                    return propAction;
                }

                if (this.State == TurnState.JoustCleanUp)
                {
                    JoustCleanUpAction cleanUpAction = new JoustCleanUpAction(this.Match, this.activePlayer, this.joustAction);
                    return cleanUpAction;
                }
                if (this.State == TurnState.JoustPokerPhase)
                {
                    JoustDrawPokerCardsAction pokerDrawAction = new JoustDrawPokerCardsAction(this.Match, this.activePlayer, this.joustAction);
                    return pokerDrawAction;
                }
            }

            // A forfeited player cannot choose, so the forced action stands in for them; it is
            // null in states EnforcedAction does not handle.
            if (this.activePlayer.HasForfeitedThisTurn)
            {
                return this.EnforcedAction();
            }

            return null;
        }

        /// <summary>
        /// Builds a default move for the active player in the current State, or returns null for
        /// states with no forced move.
        /// </summary>
        public IOrtusAction EnforcedAction()
        {
            IOrtusAction enforcedAction = null;
            switch (this.State)
            {
                case TurnState.JoustSelectAnte:
                    if (JoustOptOutAction.CanPerformAction(this.Match, this.activePlayer, null, this.joustAction))
                    {
                        enforcedAction = new JoustOptOutAction(this.Match, this.activePlayer, null, this.joustAction);
                    }
                    else
                    {
                        // When opting out isn't allowed, the ante fallback order is: the first
                        // property card across the player's fiefs, then the anchor of a fief with
                        // no lord, then the anchor of the first fief.
                        ICard bestAnte = this.activePlayer.Fiefs.SelectMany(x => x.Properties).FirstOrDefault();
                        if (bestAnte == null)
                        {
                            IFief emptyFief = this.activePlayer.Fiefs.FirstOrDefault(x => x.Lord == null);
                            bestAnte = emptyFief != null ? emptyFief.Anchor : null;
                            //take the first empty fief
                        }
                        if (bestAnte == null)
                        {
                            bestAnte = this.activePlayer.Fiefs[0].Anchor;
                        }
                        enforcedAction = new JoustSelectAnteAction(this.Match, this.activePlayer, bestAnte, this.joustAction);
                    }
                    break;
                case TurnState.JoustSelectTilter:
                    // Enters with null arguments.
                    enforcedAction = new JoustEntryAction(this.Match, this.activePlayer, null, null, this.joustAction);
                    break;
                case TurnState.JoustPlaceSpoils:
                    if (this.joustAction.Spoils.Count != this.joustAction.PlacedSpoils.Count)
                    {
                        // Places the first spoil not yet placed. A fief anchor becomes a new fief;
                        // any other card goes into the player's first fief.
                        ICard notPlacedSpoil = this.joustAction.Spoils.Where(x => !this.joustAction.PlacedSpoils.Contains(x)).FirstOrDefault();
                        if (notPlacedSpoil.Type.IsFiefAnchorCardType())
                        {
                            enforcedAction = new SpoilsAddFiefAction(this.Match, this.activePlayer, notPlacedSpoil, this.joustAction);
                        }
                        else
                        {
                            enforcedAction = new SpoilsAddPropertyAction(this.Match, this.activePlayer, notPlacedSpoil, this.activePlayer.Fiefs[0], this.joustAction);
                        }
                    }
                    else
                    {
                        // Throws when every spoil has already been placed.
                        throw new Exception("shouldn't still be in JoustPlaceSpoils state");
                    }
                    break;
                default:
                    break;
            }

            return enforcedAction;
        }

        public void CommitAction(IOrtusAction action)
        {
            if (this.joustAction == null)
            {
                throw new Exception("cannot commit action without a begin joust action");
            }
            // Forfeits and turn endings go onto the turn's own action list, not the joust's, and
            // leave State unchanged.
            if (action is ForfeitDeclarationAction || action is EndTurnNoDrawAction)
            {
                this.Turn.AddAction(action);
                return;
            }
            if (!(action is ISubAction))
            {
                throw new Exception("committed turn state action " + action
                    + " should be a subaction");
            }
            // Added before dispatch, so CommitJoustCleanUpAction sees the current action in
            // SubActions.
            this.joustAction.AddSubAction((ISubAction)action);
            if (action is JoustSelectAnteAction)
            {
                this.CommitJoustSelectAnteAction(action);
            }
            else if (action is JoustEntryAction || action is JoustOptOutAction)
            {
                // An opt-out can be committed in JoustSelectAnte, because EnforcedAction may
                // produce one; in that case the JoustSelectTilter step is skipped.
                this.CommitJoustEntryOrOptOutAction(action);
            }
            else if (action is JoustDrawPokerCardsAction)
            {
                this.CommitJoustDrawPokerCardsAction(action);
            }
            else if (action is JoustCleanUpAction)
            {
                this.CommitJoustCleanUpAction(action);
            }
            else if (action is ISpoilsPlacementSubAction)
            {
                this.CommitJoustSpoilsPlacementAction(action);
            }

            // The turn returns to idle only while its main player is still among the living;
            // otherwise the turn is finished.
            if (this.State == TurnState.Idle)
            {
                if (this.Match.LivingPlayers.Contains(this.Turn.MainPlayer))
                {
                    this.Turn.CurrentStateObject = new IdleTurnState(this.Match, this.Turn);
                }
                else
                {
                    this.Turn.CurrentStateObject = new FinishedTurnState(this.Match, this.Turn);
                }
            }
        }

        private void CommitJoustSelectAnteAction(IOrtusAction action)
        {
            this.State = TurnState.JoustSelectTilter;
            // The player who anted then picks their tilter.
            this.activePlayer = action.Actor;
        }

        private void CommitJoustEntryOrOptOutAction(IOrtusAction action)
        {

            if (action is JoustEntryAction && ((JoustEntryAction)action).joustEntryOriginPair.Card != null)
            {
                this.competingPlayers.Add(action.Actor);
            }
            IPlayer initiator = this.joustAction.Actor;
            // The initiator acts last, so its entry or opt-out closes the round. More than one
            // competitor means a poker phase; otherwise the joust goes straight to clean-up.
            if (action.Actor.Equals(initiator))
            {
                if (this.competingPlayers.Count > 1)
                {
                    this.State = TurnState.JoustPokerPhase;
                }
                else
                {
                    this.State = TurnState.JoustCleanUp;
                }
                this.activePlayer = this.joustAction.Actor;
            }
            else
            {
                this.State = TurnState.JoustSelectAnte;
                this.SetActivePlayerToNextPlayerAfterPlayer(action.Actor);
            }
        }

        private void CommitJoustDrawPokerCardsAction(IOrtusAction action)
        {
            this.State = TurnState.JoustCleanUp;
            this.activePlayer = this.joustAction.Actor;
        }

        /// <summary>
        /// Collects ante sub-actions from players other than the winner; these are what the winner
        /// gets as spoils. With no winner the list stays empty and the turn goes idle. For example,
        /// if A wins and B and C both anted, the 2 antes send the joust to JoustPlaceSpoils with A
        /// active.
        /// </summary>
        private void CommitJoustCleanUpAction(IOrtusAction action)
        {
            var subActions = this.joustAction.SubActions;
            List<ISubAction> nonWinnerAntes = new List<ISubAction>();
            if (this.joustAction.JoustModel.WinningPlayer != null)
            {
                foreach (ISubAction subAction in subActions)
                {
                    if (subAction is JoustSelectAnteAction && !subAction.Actor.Equals(this.joustAction.JoustModel.WinningPlayer))
                    {
                        nonWinnerAntes.Add(subAction);
                    }
                }
            }
            if (nonWinnerAntes.Count > 0)
            {
                this.State = TurnState.JoustPlaceSpoils;
                this.activePlayer = this.joustAction.JoustModel.WinningPlayer;
            }
            else
            {
                this.State = TurnState.Idle;
                this.activePlayer = this.joustAction.Actor;
            }
        }

        public void EncodeWithArchive(ModelArchive archive)
        {
            // Stores State by its enum name, and DecodeWithArchive parses the name back. The
            // single-letter keys must match the ones used in DecodeWithArchive.
            archive.EncodeStringForKey("s", this.State.ToString());
            archive.EncodeListForKey("c", this.competingPlayers);
            archive.EncodeEncodableModelForKey("m", this.Match);
            archive.EncodeEncodableModelForKey("t", this.Turn);
            archive.EncodeEncodableModelForKey("p", this.activePlayer);
            archive.EncodeEncodableModelForKey("a", this.joustAction);
        }

        public void DecodeWithArchive(ModelArchive archive)
        {
            this.State = (TurnState)Enum.Parse(typeof(TurnState), archive.DecodeStringForKey("s"));
            this.competingPlayers = archive.DecodeListForKey<IPlayer>("c");
            this.Match = (IMatch)archive.DecodeEncodableModelForKey("m");
            this.Turn = (IMutableTurn)archive.DecodeEncodableModelForKey("t");
            this.activePlayer = (IPlayer)archive.DecodeEncodableModelForKey("p");
            this.joustAction = (IJoustParentAction)archive.DecodeEncodableModelForKey("a");
        }

        /// <summary>
        /// Wraps around the living-player list. With 3 players, the player at index 2 gives index 3
        /// % 3 = 0. A player not in the list gives IndexOf -1, so the result is the first living
        /// player.
        /// </summary>
        public void SetActivePlayerToNextPlayerAfterPlayer(IPlayer player)
        {
            var players = this.Match.LivingPlayers;
            var i = players.IndexOf(player) + 1;
            this.activePlayer = players[i % players.Count];
        }

        private void CommitJoustSpoilsPlacementAction(IOrtusAction action)
        {
            // Placement ends only when the placed count exactly equals PlaceableLimit; below that,
            // the same player places the next spoil.
            if (this.joustAction.PlacedSpoils.Count == this.joustAction.PlaceableLimit)
            {
                this.State = TurnState.Idle;
                this.activePlayer = this.joustAction.Actor;
            }
        }
    }
}
