/*
 * Lets the current player commit a vassal card to a pending politics action, taking it either from
 * their hand or from the lord slot of one of their fiefs. PossibleActions finds where the card
 * sits through SourceOfVassal, checks it with the static CanPerformAction, and builds the action.
 * PerformAction moves the card from that source onto the match's center cards and records the
 * actor as the politics action's winning player. ResignPoliticsBattleAction.DiscardPlayedCards
 * later reads sourceLocation to return the card to its fief or discard it. The copy constructor
 * rebinds parent, location and card to another match by GUID, and the archive members restore the
 * action before LinkWithMatch resolves its references.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class PlayVassalAsPoliticsAction : OrtusAction, ISimpleCardAction, ISubAction
    {
        /// <summary>
        /// Either the hand or the fief the vassal was lord of. It is public because
        /// DiscardPlayedCards in ResignPoliticsBattleAction reads it to put a fief's lord back when
        /// the vassal's player wins.
        /// </summary>
        public OrtusLocation sourceLocation;

        /// <summary>
        /// Only the card type is validated here, and a non-Vassal card throws
        /// InvalidCardUsedForActionException. Whether the card really is at sourceLocation is left
        /// to CanPerformAction. A null triggerCard throws when its Type is read.
        /// </summary>
        public PlayVassalAsPoliticsAction (IMatch match, IPlayer actor, ICard triggerCard, IPoliticsAction parentAction, OrtusLocation sourceLocation)
            : base(match, actor, ActionType.PoliticsPlayVassal)
        {
            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type))
            {
                throw new InvalidCardUsedForActionException("Unable to create PlayVassalAsPoliticsAction with non-vassal card");
            }

            TriggerCard = triggerCard;
            ParentAction = parentAction;

            this.sourceLocation = sourceLocation;
        }

        /// <summary>
        /// Rebuilds the action inside another match. The parent is found by GUID among that match's
        /// current-turn actions, and the card is found from the copied location. A parent that is
        /// missing or not an IParentAction becomes null.
        /// </summary>
        public PlayVassalAsPoliticsAction (IMatch match, PlayVassalAsPoliticsAction other)
            : base(match, other)
        {
            ParentAction = match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID)) as IParentAction;

            sourceLocation = new OrtusLocation(match, other.sourceLocation);
            // A hand source looks the card up by GUID in the hand of Actor, as set by the base
            // constructor. The result is null if the card is not there.
            if (sourceLocation.Matches(GameLocation.Hand))
            {
                TriggerCard = Actor.Hand.FirstOrDefault(x => x.GUID.Equals(other.TriggerCard.GUID));
            }
            else if (sourceLocation.WrappedLocation is IFief)
            {
                IFief fief = (IFief)sourceLocation.WrappedLocation;
                // A fief source takes whatever card is currently that fief's lord, with no GUID
                // comparison.
                TriggerCard = fief.Lord;
            } 
                else
            {
                // Any location other than the hand or a fief cannot be rebound and aborts the
                // copy.
                throw new Exception("got unexpected source location when syncing play vassal action");
            }
            
        }

        /// <summary>
        /// The fields of this class stay unset until DecodeWithArchive and LinkWithMatch run.
        /// </summary>
        public PlayVassalAsPoliticsAction (ModelArchive archive)
            : base(archive)
        { }

        #region Public Properties
        public IParentAction ParentAction { get; set; }
        public ICard TriggerCard { get; set; }
        #endregion

        /// <summary>
        /// The keys "a", "c" and "s" must stay in step with DecodeWithArchive.
        /// </summary>
        public override void EncodeWithArchive (ModelArchive archive)
        {
            base.EncodeWithArchive(archive);

            archive.EncodeEncodableModelForKey("a", ParentAction);
            archive.EncodeEncodableModelForKey("c", TriggerCard);
            archive.EncodeEncodableModelForKey("s", sourceLocation);
        }

        public override void DecodeWithArchive (ModelArchive archive)
        {
            base.DecodeWithArchive(archive);

            // The as-casts turn a value of an unexpected type into null rather than throwing.
            ParentAction =  archive.DecodeEncodableModelForKey("a") as IParentAction;
            TriggerCard = archive.DecodeEncodableModelForKey("c") as ICard;
            sourceLocation = archive.DecodeEncodableModelForKey("s") as OrtusLocation;
        }

        /// <summary>
        /// The decoded objects are detached copies. Linking swaps the parent and card for the
        /// match's own instances and relinks the location, so it must run after decoding.
        /// </summary>
        public override void LinkWithMatch (MatchLinker linker)
        {
            base.LinkWithMatch(linker);

            ParentAction = linker.FindAction(ParentAction) as IParentAction;
            TriggerCard = linker.FindCard(TriggerCard);
            sourceLocation.LinkWithMatch(linker);
        }

        /// <summary>
        /// Re-runs the static checks with the stored source, so a vassal that has since left its
        /// hand or fief is rejected.
        /// </summary>
        public override bool CanPerformAction ()
        {
            return CanPerformAction(Match, Actor, TriggerCard, sourceLocation);
        }

        /// <summary>
        /// Takes the card out of its source before putting it in the center. A fief source only
        /// clears the lord slot, and the fief itself stays with the actor.
        /// </summary>
        public override void PerformAction ()
        {
            if (sourceLocation.WrappedLocation is IFief)
            {
                IFief fief = (IFief)sourceLocation.WrappedLocation;
                fief.SetLord(null);
            }
            else
            {
                Actor.RemoveCard(TriggerCard);
            }

            Match.AddCenterCard(TriggerCard);

            // The cast throws InvalidCastException if ParentAction is not a politics action.
            IPoliticsAction politics = (IPoliticsAction)ParentAction;
            // Playing a vassal settles the contest in the actor's favour.
            // ResignPoliticsBattleAction compares WinningPlayer with the politics actor to decide
            // whether the politics effect happens.
            politics.WinningPlayer = Actor;
        }

        /// <summary>
        /// Returns a list with zero or one action, depending on where the card sits and whether the
        /// checks pass.
        /// </summary>
        public static List<IOrtusAction> PossibleActions (IMatch match, IPlayer actor, ICard triggerCard, IPoliticsAction parentAction)
        {
            List<IOrtusAction> result = new List<IOrtusAction>();

            OrtusLocation sourceLocation = SourceOfVassal(match, actor, triggerCard);
            if (CanPerformAction(match, actor, triggerCard, sourceLocation))
            {
                result.Add(new PlayVassalAsPoliticsAction(match, actor, triggerCard, parentAction, sourceLocation));
            }

            return result;
        }

        /// <summary>
        /// The hand is searched before any fief, and fiefs are searched in the order of
        /// actor.Fiefs, with the first fief whose lord equals the card winning. The result is null
        /// when the card is in neither place, which CanPerformAction treats as a failure.
        /// </summary>
        static OrtusLocation SourceOfVassal (IMatch match, IPlayer actor, ICard triggerCard)
        {
            if (actor.Hand.Contains(triggerCard))
            {
                return new OrtusLocation(GameLocation.Hand);
            }

            foreach (IFief fief in actor.Fiefs)
            {
                if (fief.Lord != null && fief.Lord.Equals(triggerCard))
                {
                    return new OrtusLocation(fief);
                }
            }

            return null;
        }

        /// <summary>
        /// Requires all of the following: the turn is waiting for a vassal, the actor is the
        /// current player, and the card is a non-null Vassal with a non-null source. A fief source
        /// must still have this card as its lord, and a hand source must still contain it.
        /// </summary>
        public static bool CanPerformAction (IMatch match, IPlayer actor, ICard triggerCard, OrtusLocation source)
        {
            if (match.CurrentTurn().CurrentTurnState != TurnState.PoliticsWaitingForVassal)
            {
                return false;
            }

            if (!match.CurrentPlayer().Equals(actor))
            {
                return false;
            }

            if (triggerCard == null)
            {
                return false;
            }

            if (!PossibleTriggerCardTypes().Contains(triggerCard.Type))
            {
                return false;
            }

            if (source == null)
            {
                return false;
            }

            if (source.WrappedLocation is IFief)
            {
                if (((IFief)source.WrappedLocation).Lord == null || !((IFief)source.WrappedLocation).Lord.Equals(triggerCard))
                {
                    return false;
                }
            }

            if (source.Matches(GameLocation.Hand) && !actor.Hand.Contains(triggerCard))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a new list on each call, holding only CardType.Vassal.
        /// </summary>
        public static List<CardType> PossibleTriggerCardTypes ()
        {
            List<CardType> result = new List<CardType>();
            result.Add(CardType.Vassal);
            return result;
        }
    }
}
