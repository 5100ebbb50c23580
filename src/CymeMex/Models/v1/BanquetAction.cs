/*
 * Performs the banquet main action: the player spends a Banquet card from the hand and draws up to
 * two cards from their own deck. If the deck runs out during the draw, the player dies of old age
 * through a side-effect action that runs at once. The action records which cards were drawn and
 * from which deck, so they can be encoded, decoded and then linked back to the match's live
 * objects. The static methods check whether the banquet is allowed this turn and list it as a
 * possible action.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [Serializable]
    [MainAction]
    public class BanquetAction : OrtusAction, ISimpleCardAction
    {
        /// <summary>
        /// Only a Banquet card is accepted. Any other card type throws.
        /// </summary>
        public BanquetAction(IMatch match, IPlayer actor, ICard triggerCard) : base(match, actor, ActionType.Banquet)
        {
            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type))
            {
                throw new InvalidCardUsedForActionException("Unable to create BanquetAction with non-castle card");
            }
            TriggerCard = triggerCard;
            DrawnCards = new List<ICard>();
        }

        // Copy Constructor
        public BanquetAction(IMatch match, BanquetAction other) : base(match, other)
        {
            // Finds the trigger card in the copy's own actor's hand by GUID and starts with an
            // empty drawn list. SourceDeck is left unset until PerformAction.
            TriggerCard = Actor.Hand.FirstOrDefault(x => x.GUID.Equals(other.TriggerCard.GUID));
            DrawnCards = new List<ICard>();
        }

        // Encodable Constructor
        public BanquetAction(ModelArchive archive) : base(archive)
        {

        }

        // Linkable Properties and Methods
        public ICard TriggerCard { get; set; }

        /// <summary>
        /// Set to the actor's deck when the action is performed.
        /// </summary>
        public IFiniteDeck SourceDeck { get; set; }

        public List<ICard> DrawnCards { get; set; }

        /// <summary>
        /// The keys here must match those read in DecodeWithArchive.
        /// </summary>
        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);

            archive.EncodeListForKey("dc", DrawnCards);
            archive.EncodeEncodableModelForKey("c", TriggerCard);
            archive.EncodeEncodableModelForKey("d", SourceDeck);
        }

        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);

            DrawnCards = archive.DecodeListForKey<ICard>("dc");
            TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
            SourceDeck = (IFiniteDeck)archive.DecodeEncodableModelForKey("d");
        }

        /// <summary>
        /// Swaps the decoded card and deck objects for the match's live ones. This must follow
        /// decoding.
        /// </summary>
        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);

            TriggerCard = linker.FindCard(TriggerCard);
            SourceDeck = linker.FindPlayerDeck(SourceDeck);
            DrawnCards = linker.FindCards(DrawnCards);
        }
        //---------------------------------------------------
        // Do-er Methods
        //---------------------------------------------------

        public override bool CanPerformAction()
        {
            return CanPerformAction(Match, Actor, TriggerCard);
        }

        /// <summary>
        /// Moves the trigger card to the discard pile and then draws two cards.
        /// </summary>
        public override void PerformAction()
        {
            bool sideEffect = false;
            Actor.AddDiscardedCard(TriggerCard);
            Actor.RemoveCard(TriggerCard);
            SourceDeck = Actor.Deck;
            // Each draw checks the deck first. An empty deck sets the flag instead of drawing.
            // Example: with one card left, the first pass draws it and the second sets the flag.
            for (int i = 0; i < 2; i++)
            {
                if (Actor.Deck.NumberOfCardsRemaining() > 0)
                {
                    ICard drawnCard = Actor.Deck.PopCard();
                    this.DrawnCards.Add(drawnCard);
                    Actor.AddCard(drawnCard);
                }
                else
                {
                    sideEffect = true;
                }
            }
            // The player is killed only once, however many draws failed.
            if (sideEffect)
            {
                this.KillPlayerFromOldAge();
            }
        }

        /// <summary>
        /// Creates the KillPlayersAction, gives it a GUID built from this action's GUID, performs
        /// it right away and marks it performed, so the death is recorded on this action.
        /// </summary>
        protected void KillPlayerFromOldAge()
        {
            SideEffectAction = new KillPlayersAction(Match, Actor, DeathType.OutOfCards);
            this.SideEffectAction.GUID = this.GUID + "_SideEffectAction";
            this.SideEffectAction.PerformAction();
            this.SideEffectAction.HasPerformedAction = true;
        }

        /// <summary>
        /// Banquet is the only card type that can start this action.
        /// </summary>
        public static List<CardType> PossibleTriggerCardTypes()
        {
            List<CardType> keys = new List<CardType>();
            keys.Add(CardType.Banquet);
            return keys;
        }

        /// <summary>
        /// Tests in order: the actor is the current player, the turn is idle, no main action has
        /// been taken this turn, and the card is present, is of type Banquet and is in the actor's
        /// hand.
        /// </summary>
        public static bool CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard)
        {
            // Cannot use banquet out of turn
            if (!match.CurrentPlayer().Equals(actor))
            {
                return false;
            }
            // Banquet Only happens in PlayerSetup From The Rules
            if (match.CurrentTurn().CurrentTurnState != TurnState.Idle)
            {
                return false;
            }
            // A player can only do one main action per turn, whether it's building a 
            // castle or a banquet.
            if (match.CurrentTurn().HasHadMainAction())
            {
                return false;
            }
            // If they don't have that card in their court, What the hell are they doing?
            if (triggerCard == null)
            {
                return false;
            }
            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type))
            {
                return false;
            }
            if (!actor.Hand.Contains(triggerCard))
            {
                return false;
            }
            return true;
        }

        public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
        {
            List<IOrtusAction> possibilities = new List<IOrtusAction>();
            if (CanPerformAction(match, actor, triggerCard))
            {
                possibilities.Add(new BanquetAction(match, actor, triggerCard));
            }
            return possibilities;
        }
    }
}
