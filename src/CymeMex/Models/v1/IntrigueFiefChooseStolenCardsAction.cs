/*
 * When an intrigue politics action targets a fief, the target player uses this to choose which of
 * that fief's property cards go to the acting player. The victim toggles cards in and out of
 * stolenCards through AddOrRemoveStolenCard, with AllowsSelectionOfCard deciding what may be
 * added. CanPerformAction then requires exactly the right number of distinct cards that are still
 * on the fief. Performing moves each chosen card off the fief into the center cards and into the
 * parent's spoils.
 */
using CymeMex.Utilities.Shared;
using System;
using System.Collections.Generic;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class IntrigueFiefChooseStolenCardsAction : OrtusAction, ISubAction
    {
        public IParentAction ParentAction { get; set; }
        /// <summary>
        /// The player who gains the cards: the politics action's actor, not this action's actor.
        /// </summary>
        public IPlayer recipientPlayer;
        public List<ICard> stolenCards;
        public IFief targetFief;

        /// <summary>
        /// The base actor is the politics action's target player, so the player losing the cards
        /// makes the choice.
        /// </summary>
        public IntrigueFiefChooseStolenCardsAction(IMatch match, IPoliticsAction politicsAction)
            : base(match, politicsAction.TargetPlayer, ActionType.PoliticsSelectSpoils)
        {
            recipientPlayer = politicsAction.Actor;
            stolenCards = new List<ICard>();
            // Throws when the politics target is not a fief, so this action never exists for other
            // kinds of target.
            if (!(politicsAction.PoliticsTarget is IFief))
                throw new Exception("politics target not compatible");
            targetFief = (IFief)politicsAction.PoliticsTarget;
            ParentAction = politicsAction;
        }

        public IntrigueFiefChooseStolenCardsAction(IMatch match, IntrigueFiefChooseStolenCardsAction other)
            : base(match, other)
        {
            ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
            // The recipient and fief are derived again from the parent in the new match instead of
            // being copied from other.
            recipientPlayer = (ParentAction).Actor;
            targetFief = (IFief)((IPoliticsAction)ParentAction).PoliticsTarget;
            stolenCards = new List<ICard>();

            foreach (var otherCard in other.stolenCards)
            {
                // Each chosen card is mapped by GUID to the matching property on the new match's
                // fief.
                stolenCards.Add(targetFief.Properties.FirstOrDefault(x => x.GUID.Equals(otherCard.GUID)));
            }
        }

        public IntrigueFiefChooseStolenCardsAction(ModelArchive archive) : base(archive)
        {
        }

        override public void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeListForKey("c", stolenCards);
            archive.EncodeEncodableModelForKey("a", ParentAction);
            archive.EncodeEncodableModelForKey("p", recipientPlayer);
            archive.EncodeEncodableModelForKey("f", targetFief);
        }

        override public void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            stolenCards = archive.DecodeListForKey<ICard>("c");
            ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
            recipientPlayer = (IPlayer)archive.DecodeEncodableModelForKey("p");
            targetFief = (IFief)archive.DecodeEncodableModelForKey("f");
        }

        override public void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            ParentAction = (IParentAction)linker.FindAction(ParentAction);
            recipientPlayer = linker.FindPlayer(recipientPlayer);
            targetFief = linker.FindFief(targetFief);
        }

        public Boolean AllowsSelectionOfCard(ICard c)
        {
            var parentAction = (IPoliticsAction)ParentAction;
            // Only a parent of type IntrigueFief allows any selection.
            if (parentAction.Type != ActionType.IntrigueFief)
                return false;
            var targetFief = (IFief)parentAction.PoliticsTarget;
            if (!targetFief.Properties.Contains(c))
                return false;
            // This refuses only new additions at the limit. With PlaceableLimit 2 and two cards
            // already chosen, a third card is refused, but a chosen card is still allowed so it
            // can be toggled back off.
            if (!stolenCards.Contains(c) && stolenCards.Count == parentAction.PlaceableLimit)
                return false;
            return true;
        }

        public void AddOrRemoveStolenCard(ICard card)
        {
            // The toggle checks nothing itself; AllowsSelectionOfCard is what keeps additions
            // within the fief and the limit.
            if (stolenCards.Contains(card))
                stolenCards.Remove(card);
            else
                stolenCards.Add(card);
        }

        override public Boolean CanPerformAction()
        {
            return CanPerformAction(Match, Actor, recipientPlayer, stolenCards, (IPoliticsAction)ParentAction);
        }

        override public void PerformAction()
        {
            // Every chosen card takes the same three steps in order: it leaves the fief, joins the
            // center cards, then is added to the parent's spoils.
            foreach (var card in stolenCards)
            {
                targetFief.RemoveProperty(card);
                Match.AddCenterCard(card);
                ((IPoliticsAction)ParentAction).AddSpoils(card);
            }
        }

        static public Boolean CanPerformAction(IMatch match, IPlayer owner, IPlayer recipientPlayer, List<ICard> stolenCards, IPoliticsAction politicsAction)
        {
            // The chooser and the recipient must be different players.
            if (owner.Equals(recipientPlayer))
                return false;
            // This checks for the concrete IntrigueAction class.
            if (!(politicsAction is IntrigueAction))
                return false;
            if (!(politicsAction.PoliticsTarget is IFief))
                return false;

            // make sure they aren't trying to steal the same card multiple times
            var distinctChosenCards = new HashSet<ICard>(stolenCards);
            // A HashSet built from the list is smaller than the list exactly when some card was
            // chosen more than once.
            if (distinctChosenCards.Count != stolenCards.Count)
                return false;

            // make sure the cards they are trying to steal actually still exist on the target fief and that there are the appropriate amount of cards to steal
            foreach (var card in distinctChosenCards)
            {
                var targetFief = (IFief)politicsAction.PoliticsTarget;
                if (!targetFief.Properties.Contains(card))
                    return false;
            }
            IFief f = (IFief)politicsAction.PoliticsTarget;
            // The count is the lesser of the limit and the fief's properties. With a limit of 2, a
            // fief of 5 needs exactly 2 cards, a fief of 1 needs exactly 1, and a fief with none
            // accepts only an empty list.
            if (f.Properties.Count > politicsAction.PlaceableLimit)
            {
                if (stolenCards.Count != politicsAction.PlaceableLimit)
                    return false;
            }
            else
            {
                if (stolenCards.Count != f.Properties.Count)
                    return false;
            }
            

            return true;
        }
    }
}
