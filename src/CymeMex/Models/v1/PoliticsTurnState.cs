/*
 * Runs a politics contest, and the spoils from an intrigue on a fief, within a turn. The target
 * answers first, then a counter and vassal plays bounce the active player between actor and
 * target. A resignation ends the contest. If an intrigue on a fief was won by the actor, the
 * target chooses which properties are stolen and the actor's side then places them. CommitAction
 * records each sub-action on PoliticsAction and moves State on. NextAction supplies the automatic
 * steps and EnforcedAction supplies the forced ones.
 */
namespace CymeMex.Models.v1
{
    using System;
    using CymeMex.Utilities.Shared;
    [Serializable]
    public class PoliticsTurnState : ITurnState, IModelArchivable
    {
        private IPlayer activePlayer;
        /// <summary>
        /// The contest being resolved; it receives every committed sub-action and supplies the
        /// target, winner and spoils.
        /// </summary>
        public IPoliticsAction PoliticsAction;

        public PoliticsTurnState(IMatch match, IMutableTurn turn, IPoliticsAction politicsAction)
        {
            this.Match = match;
            this.Turn = turn;
            this.PoliticsAction = politicsAction;
            this.State = TurnState.PoliticsWaitingForCounter;
            // The target of the politics action responds first.
            this.activePlayer = politicsAction.TargetPlayer;
        }

        public PoliticsTurnState(ModelArchive archive)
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

        public IOrtusAction NextAction()
        {
            if (this.State == TurnState.PoliticsWaitingForSpoilsSelection)
            {
                IFief fief = (IFief)this.PoliticsAction.PoliticsTarget;
                // When the fief has no more properties than may be taken, no choice remains and
                // all of them are selected. For example, with a limit of 2 and 2 properties, both
                // are selected.
                if (fief.Properties.Count <= this.PoliticsAction.PlaceableLimit)
                {
                    IntrigueFiefChooseStolenCardsAction stealAction = new IntrigueFiefChooseStolenCardsAction(this.Match, this.PoliticsAction);
                    // Adds each of the fief's properties to the action in turn.
                    foreach (ICard stolenCard in fief.Properties)
                    {
                        stealAction.AddOrRemoveStolenCard(stolenCard);
                    }
                    return stealAction;
                }
            }
            else if (this.State == TurnState.PoliticsWaitingForSpoilsPlacement)
            {
                if (SpoilsAddFiefAction.IsActionAutomatic(this.PoliticsAction))
                {
                    SpoilsAddFiefAction action = SpoilsAddFiefAction.AutomaticAction(this.activePlayer, this.PoliticsAction);
                    return action;
                }

                if (SpoilsAddPropertyAction.IsActionAutomatic(this.activePlayer, this.PoliticsAction))
                {
                    SpoilsAddPropertyAction propAction = SpoilsAddPropertyAction.AutomaticAction(this.activePlayer, this.PoliticsAction);
                    return propAction;
                }
            }

            return null;
        }

        public IOrtusAction EnforcedAction()
        {
            IOrtusAction enforcedAction = null;
            switch (this.State)
            {
                case TurnState.PoliticsWaitingForCounter:
                case TurnState.PoliticsWaitingForVassal:
                    // While a counter or vassal is awaited, the forced move is to resign the
                    // contest.
                    enforcedAction = new ResignPoliticsBattleAction(this.Match, this.activePlayer, this.PoliticsAction);
                    break;
                case TurnState.PoliticsWaitingForSpoilsSelection:
                    enforcedAction = new IntrigueFiefChooseStolenCardsAction(this.Match, this.PoliticsAction);
                    IFief fief = (IFief)this.PoliticsAction.PoliticsTarget;
                    ((IntrigueFiefChooseStolenCardsAction)enforcedAction).stolenCards = fief.Properties.Take(2).ToList();
                    break;
                case TurnState.PoliticsWaitingForSpoilsPlacement:
                    // Takes the first unplaced spoil. A fief anchor becomes a new fief; any other
                    // card goes into the active player's first fief.
                    ICard notPlacedSpoil = this.PoliticsAction.Spoils.Where(x => !this.PoliticsAction.PlacedSpoils.Contains(x)).FirstOrDefault();
                    if (notPlacedSpoil.Type.IsFiefAnchorCardType())
                    {
                        enforcedAction = new SpoilsAddFiefAction(this.Match, this.activePlayer, notPlacedSpoil, this.PoliticsAction);
                    }
                    else
                    {
                        enforcedAction = new SpoilsAddPropertyAction(this.Match, this.activePlayer, notPlacedSpoil, this.activePlayer.Fiefs[0], this.PoliticsAction);
                    }
                    break;
                default:
                    // Throws for every state not listed above, including Idle.
                    throw new Exception("unhandled switch case in PoliticsTurnState");
            }

            return enforcedAction;
        }

        public void CommitAction(IOrtusAction action)
        {
            if (this.PoliticsAction == null)
            {
                throw new Exception("cannot commit action without a politics action");
            }
            // Forfeits and turn endings go onto the turn's action list and leave the contest state
            // unchanged.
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
            // Recorded before dispatch, so an unrecognised sub-action stays on PoliticsAction even
            // though it only logs an error below.
            this.PoliticsAction.AddSubAction((ISubAction)action);
            if (action is ResignPoliticsBattleAction)
            {
                this.CommitResignAction((ResignPoliticsBattleAction)action);
            }
            else if (action is CounterAction)
            {
                this.CommitCounterAction((CounterAction)action);
            }
            else if (action is PlayVassalAsPoliticsAction)
            {
                this.CommitVassalAction((PlayVassalAsPoliticsAction)action);
            }
            else if (action is IntrigueFiefChooseStolenCardsAction)
            {
                this.CommitSpoilsSelectionAction((IntrigueFiefChooseStolenCardsAction)action);
            }
            else if (action is ISpoilsPlacementSubAction)
            {
                this.CommitSpoilsPlacementAction((ISpoilsPlacementSubAction)action);
            }
            else
            {
                LogHelper.LogError("got unhandled turn state in politics");
            }
            // Unlike the joust, this does not check whether the main player is still alive.
            if (this.State == TurnState.Idle)
            {
                this.Turn.CurrentStateObject = new IdleTurnState(this.Match, this.Turn);
            }
        }

        private void CommitResignAction(ResignPoliticsBattleAction action)
        {
            // Spoils follow only for an intrigue on a fief won by the actor. The target chooses
            // the stolen cards first; every other outcome ends the contest.
            if (this.PoliticsAction.Type == ActionType.IntrigueFief && 
                    this.PoliticsAction.WinningPlayer.Equals(this.PoliticsAction.Actor))
            {
                this.State = TurnState.PoliticsWaitingForSpoilsSelection;
                this.activePlayer = this.PoliticsAction.TargetPlayer;
            }
            else
            {
                this.State = TurnState.Idle;
                this.activePlayer = this.PoliticsAction.Actor;
            }
        }
 
        private void CommitCounterAction(CounterAction action)
        {
            if (this.State != TurnState.PoliticsWaitingForCounter)
            {
                throw new Exception("Expected waiting for counter state but got: " + this.State);
            }

            this.activePlayer = this.PoliticsAction.Actor;
            this.State = TurnState.PoliticsWaitingForVassal;
        }

        private void CommitVassalAction(PlayVassalAsPoliticsAction action)
        {
            if (this.State != TurnState.PoliticsWaitingForVassal)
            {
                throw new Exception("Expected waiting for vassal state but got: " + this.State);
            }
            // Each vassal play hands the turn to the other side and keeps waiting for the next
            // vassal, so the exchange ends only by resignation.
            if (this.activePlayer.Equals(this.PoliticsAction.TargetPlayer))
            {
                this.activePlayer = this.PoliticsAction.Actor;
            }
            else
            {
                this.activePlayer = this.PoliticsAction.TargetPlayer;
            }
            this.State = TurnState.PoliticsWaitingForVassal;
        }

        private void CommitSpoilsSelectionAction(IntrigueFiefChooseStolenCardsAction action)
        {
            // The player sets spoils to be placed elsewhere
            this.activePlayer = this.PoliticsAction.Actor;
            this.State = TurnState.PoliticsWaitingForSpoilsPlacement;
        }

        private void CommitSpoilsPlacementAction(ISpoilsPlacementSubAction action)
        {
            // Ends once the placed count reaches the number of spoils. Until then the winning
            // player keeps placing.
            if (this.PoliticsAction.PlacedSpoils.Count >= this.PoliticsAction.Spoils.Count)
            {
                this.State = TurnState.Idle;
            }
            else
            {
                this.activePlayer = this.PoliticsAction.WinningPlayer;
                this.State = TurnState.PoliticsWaitingForSpoilsPlacement;
            }
        }

        public void EncodeWithArchive(ModelArchive archive)
        {
            // The keys must match those in DecodeWithArchive; State travels as its enum name.
            archive.EncodeStringForKey("s", this.State.ToString());
            archive.EncodeEncodableModelForKey("m", this.Match);
            archive.EncodeEncodableModelForKey("t", this.Turn);
            archive.EncodeEncodableModelForKey("p", this.activePlayer);
            archive.EncodeEncodableModelForKey("a", this.PoliticsAction);
        }

        public void DecodeWithArchive(ModelArchive archive)
        {
            this.State = (TurnState)Enum.Parse(typeof(TurnState), archive.DecodeStringForKey("s"));
            this.Match = (IMatch)archive.DecodeEncodableModelForKey("m");
            this.Turn = (IMutableTurn)archive.DecodeEncodableModelForKey("t");
            this.activePlayer = (IPlayer)archive.DecodeEncodableModelForKey("p");
            this.PoliticsAction = (IPoliticsAction)archive.DecodeEncodableModelForKey("a");
        }
    }
}
