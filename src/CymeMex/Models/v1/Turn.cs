/*
 * Holds one player's turn: its ordered action log and the state object that handles actions. The
 * constructor picks the starting state object: Vikings for the Vikings player, Idle once the match
 * has started or for tutorials, otherwise pre-game set-up. CommitAction checks an action, then
 * hands it to CurrentStateObject. The state object decides whether to log it through AddAction and
 * may swap CurrentStateObject for a new one.
 */
namespace CymeMex.Models.v1
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    [Serializable]
    public class Turn : IMutableTurn, ITurn, IModelArchivable
    {
        private List<IOrtusAction> actions;

        /// <summary>
        /// Requires a non-null main player; the match must be non-null too, because VikingsPlayer
        /// is read from it.
        /// </summary>
        public Turn(IMatch match, IPlayer mainPlayer)
        {
            if (mainPlayer == null)
            {
                throw new ArgumentNullException("Unable to create a turn without a main player");
            }

            this.Match = match;
            this.MainPlayer = mainPlayer;
            this.actions = new List<IOrtusAction>();
            if (mainPlayer.Equals(this.Match.VikingsPlayer))
            {
                this.CurrentStateObject = new VikingsTurnState(this.Match, this);
            }
            else if (match.HasStarted || match is TutorialMatch)
            {
                this.CurrentStateObject = new IdleTurnState(this.Match, this);
            }
            else
            {
                this.CurrentStateObject = new SetUpGameTurnState(this.Match, this);
            }
        }

        /// <summary>
        /// Fields stay unset until DecodeWithArchive runs.
        /// </summary>
        public Turn(ModelArchive archive)
        {
        }

        #region Interface Members

        public IMatch Match { get; set; }

        public IPlayer MainPlayer { get; set; }

        public ITurnState CurrentStateObject { get; set; }

        #endregion

        public TurnState CurrentTurnState
        {
            get
            {
                return this.CurrentStateObject.State;
            }
        }

        /// <summary>
        /// A read-only view over the list, so callers must use AddAction to change it.
        /// </summary>
        public ReadOnlyCollection<IOrtusAction> Actions
        {
            get
            {
                return this.actions.AsReadOnly();
            }
        }

        public IPlayer ActivePlayer
        {
            get
            {
                return this.CurrentStateObject.ActivePlayer;
            }
        }

        /// <summary>
        /// The first action in the log that counts as a main action, or null if there is none.
        /// </summary>
        public IOrtusAction MainAction
        {
            get
            {
                foreach (IOrtusAction action in this.actions)
                {
                    if (action.IsMainAction())
                    {
                        return action;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Rejects null actions and actions without an actor. Unless the action is a forfeit, it
        /// also rejects any actor other than ActivePlayer when the state object enforces the active
        /// player. A forfeit may come from any player at any time.
        /// </summary>
        public void CommitAction(IOrtusAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("Unable to add a null action");
            }

            if (action.Actor == null)
            {
                throw new ArgumentException("Unable to add an action without an actor");
            }

            if (!(action is ForfeitDeclarationAction))
            {
                if (this.CurrentStateObject.EnforcesActivePlayer && !action.Actor.Equals(this.ActivePlayer))
                {
                    throw new ArgumentException("Unable to add an action with an actor that is not the ActivePlayer");
                }
            }
            this.CurrentStateObject.CommitAction(action);
        }

        public void AddAction(IOrtusAction action)
        {
            this.actions.Add(action);
        }

        /// <summary>
        /// Uses the same test as MainAction but returns only whether one exists.
        /// </summary>
        public bool HasHadMainAction()
        {
            foreach (IOrtusAction action in actions)
            {
                if (action.IsMainAction())
                {
                    return true;
                }
            }
            return false;
        }

        public void EncodeWithArchive(ModelArchive archive)
        {
            // The keys must match those in DecodeWithArchive.
            archive.EncodeListForKey("a", this.actions);
            archive.EncodeEncodableModelForKey("m", this.Match); 
            archive.EncodeEncodableModelForKey("p", this.MainPlayer);
            archive.EncodeEncodableModelForKey("s", this.CurrentStateObject);
        }

        public void DecodeWithArchive(ModelArchive archive)
        {
            this.actions = archive.DecodeListForKey<IOrtusAction>("a");
            this.Match = (IMatch)archive.DecodeEncodableModelForKey("m");
            this.MainPlayer = (IPlayer)archive.DecodeEncodableModelForKey("p");
            this.CurrentStateObject = (ITurnState)archive.DecodeEncodableModelForKey("s");
        }
    }
}
