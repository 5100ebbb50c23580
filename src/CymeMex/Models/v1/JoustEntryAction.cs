/*
 * Enters the turn's active player into a joust during tilter selection, either with a tilter card
 * or with none. The card is taken from the hand or from a fief's lord slot and added to the
 * player's joust cards. The card and its origin are saved in the joust model, so cleanup can later
 * discard the card or restore it as lord. TilterOriginForCard finds a card's origin for
 * PossibleActions, and CanPerformAction checks that the card is still at that origin.
 */
using CymeMex.Utilities.Shared;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class JoustEntryAction : OrtusAction, ISubAction
    {
        /// <summary>
        /// The card may be null, meaning entry without a tilter; the origin tells where a card came
        /// from.
        /// </summary>
        public CardOriginPair joustEntryOriginPair;

        public IParentAction ParentAction { get; set; }

        public JoustEntryAction(IMatch match, IPlayer actor, ICard jousterCard, OrtusLocation origin, IParentAction parentAction)
            : base(match, actor, ActionType.JoustEnterJoust)
        {
            joustEntryOriginPair = new CardOriginPair(jousterCard, origin);
            ParentAction = parentAction;
        }

        public JoustEntryAction(IMatch match, JoustEntryAction other)
            : base(match, other)
        {
            ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
            // The pair is rebuilt against the new match rather than shared with other.
            joustEntryOriginPair = new CardOriginPair(match, other.joustEntryOriginPair);
        }

        public JoustEntryAction(ModelArchive archive) : base(archive)
        {
        }

        override public void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("a", ParentAction);
            archive.EncodeEncodableModelForKey("p", joustEntryOriginPair);
        }

        override public void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
            joustEntryOriginPair = (CardOriginPair)archive.DecodeEncodableModelForKey("p");
        }

        override public void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            ParentAction = (IParentAction)linker.FindAction(ParentAction);
            // The decoded pair must also be linked, or its card and fief would be detached copies.
            joustEntryOriginPair.LinkWithMatch(linker);
        }

        override public Boolean CanPerformAction()
        {
            return CanPerformAction(Match, Actor, joustEntryOriginPair.Card, joustEntryOriginPair.Origin, ParentAction);
        }

        override public void PerformAction()
        {
            ICard tilterCard = joustEntryOriginPair.Card;
            OrtusLocation origin = joustEntryOriginPair.Origin;
            if (tilterCard != null)
            {
                // clean up 
                if (origin.Matches(GameLocation.Hand))
                    Actor.RemoveCard(tilterCard);
                else if (origin.WrappedLocation is IFief)
                {
                    var f = (IFief)origin.WrappedLocation;
                    f.SetLord(null);
                }
                // set up the state so we can resolve the tilt
                ((IJoustParentAction)ParentAction).JoustModel.SetTilterOriginPairForPlayer(Actor, joustEntryOriginPair);
                Actor.AddJoustCard(tilterCard);
            }
            else
            {
                //do nothing since the player entered the joust without anything
            }

        }

        static public List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard jousterCard, IParentAction parentAction)
        {
            var retval = new List<IOrtusAction>();
            var tilterOrigin = TilterOriginForCard(actor, jousterCard);
            if (CanPerformAction(match, actor, jousterCard, tilterOrigin, parentAction))
                retval.Add(new JoustEntryAction(match, actor, jousterCard, tilterOrigin, parentAction));
            return retval;

        }

        static public Boolean CanPerformAction(IMatch match, IPlayer actor, ICard jousterCard, OrtusLocation origin, IParentAction parentAction)
        {
            // A card with no origin is one TilterOriginForCard could not find in the actor's fiefs
            // or hand.
            if (jousterCard != null && origin == null)
                return false;

            if (match.CurrentTurn().CurrentTurnState != TurnState.JoustSelectTilter)
                return false;
            if (!match.CurrentTurn().ActivePlayer.Equals(actor))
                return false;
            if (jousterCard != null)
            {
                if (origin.Matches(GameLocation.Hand))
                {
                    if (!actor.Hand.Contains(jousterCard))
                        return false;
                    // A prince from the hand is refused while the actor already has a prince in
                    // play.
                    if (actor.HasPrinceInPlay() && jousterCard.Type == CardType.Prince)
                        return false;
                }
                else if (origin.WrappedLocation is IFief)
                {
                    IFief f = (IFief)origin.WrappedLocation;
                    // A fief-origin card must still be that fief's lord and must be of a jouster
                    // type; an origin that is neither hand nor fief is rejected.
                    if (f.Lord == null || !f.Lord.Equals(jousterCard))
                        return false;
                    if (!jousterCard.Type.IsJousterCardType())
                        return false;
                }
                else
                    return false;
            }
            return true;
        }

        static public OrtusLocation TilterOriginForCard(IPlayer actor, ICard tilterCard)
        {
            // Fief lords are searched before the hand, so the first fief whose lord equals the
            // card gives the origin.
            foreach (IFief f in actor.Fiefs)
            {
                if (f.Lord != null && f.Lord.Equals(tilterCard))
                    return new OrtusLocation(f);
            }
            if (actor.Hand.Contains(tilterCard))
                return new OrtusLocation(GameLocation.Hand);
            // No match gives null, which CanPerformAction rejects whenever a card was supplied.
            return null;
        }
    }
}
