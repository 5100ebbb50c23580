/*
 * Turns a castle or palace card taken as spoils into a new fief for the actor. The fief is built
 * lazily from the card, with a GUID derived from the action's own, either when ResultingFief is
 * first read or in PerformAction. It is serialized, so a decoded action reuses it. PerformAction
 * adds the fief to the actor and removes the card from the center cards. The static helpers decide
 * legality, whether placement can go ahead without a player choice, and which card is placed in
 * that case.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class SpoilsAddFiefAction : OrtusAction, ISimpleCardAction, ISpoilsPlacementSubAction
    {
        /// <summary>
        /// Holds the built fief and stays null until ConstructFief runs or a decoded fief is linked
        /// in.
        /// </summary>
        IFief resultingFief;

        /// <summary>
        /// The constructor does not validate anything. Type and placement checks live in
        /// CanPerformAction.
        /// </summary>
        public SpoilsAddFiefAction(IMatch match, IPlayer actor, ICard card, ISpoilsPlacementParentAction parentAction) 
            : base(match, actor, ActionType.SpoilsAddFief)
        {
            TriggerCard = card;
            ParentAction = parentAction;
        }

        public SpoilsAddFiefAction(IMatch match, SpoilsAddFiefAction other)
            : base(match, other)
        {
            ParentAction = match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID)) as IParentAction;
            // The card is resolved by GUID among the target match's center cards, and becomes null
            // if it has left the center. The fief is not copied, but rebuilding it gives the same
            // derived GUID.
            TriggerCard = match.CenterCards.FirstOrDefault(x => x.GUID.Equals(other.TriggerCard.GUID));
        }

        public SpoilsAddFiefAction(ModelArchive archive)
            : base(archive)
        { }

        #region Public Properties
        public ICard TriggerCard { get; set; }
        public IParentAction ParentAction { get; set; }
        /// <summary>
        /// Reading the property builds the fief if needed, so it can be inspected before
        /// PerformAction adds it to anyone.
        /// </summary>
        public IFief ResultingFief
        {
            get
            {
                if (resultingFief == null)
                {
                    ConstructFief();
                }

                return resultingFief;
            }
        }
        public ICard PlacedSpoil { get { return TriggerCard; } }
        #endregion

        public override void EncodeWithArchive (ModelArchive archive)
        {
            base.EncodeWithArchive(archive);

            archive.EncodeEncodableModelForKey("c", TriggerCard);
            archive.EncodeEncodableModelForKey("a", ParentAction);
            // This is null when the fief was never built before encoding, and PerformAction then
            // builds it.
            archive.EncodeEncodableModelForKey("f", resultingFief);
        }

        public override void DecodeWithArchive (ModelArchive archive)
        {
            base.DecodeWithArchive(archive);

            TriggerCard = archive.DecodeEncodableModelForKey("c") as ICard;
            ParentAction = archive.DecodeEncodableModelForKey("a") as IParentAction;
            resultingFief = archive.DecodeEncodableModelForKey("f") as IFief;
        }

        public override void LinkWithMatch (MatchLinker linker)
        {
            base.LinkWithMatch(linker);

            ParentAction = linker.FindAction(ParentAction) as IParentAction;
            TriggerCard = linker.FindCard(TriggerCard);
            // Resolves the decoded fief to the match's own instance.
            resultingFief = linker.FindFief(resultingFief);
        }

        public override bool CanPerformAction ()
        {
            // The cast throws if ParentAction is not an ISpoilsPlacementParentAction.
            return CanPerformAction(Match, Actor, TriggerCard, (ISpoilsPlacementParentAction)ParentAction);
        }

        /// <summary>
        /// Adds the fief built from the card to the actor and removes the card from the center cards
        /// </summary>
        public override void PerformAction()
        {
            if (resultingFief == null)
            {
                ConstructFief();
            }

            Actor.AddFief(resultingFief);

            Match.RemoveCenterCard(TriggerCard);
        }

        void ConstructFief ()
        {
            // The "_f" suffix on the action GUID gives the fief a stable identity across copies
            // and replays.
            resultingFief = new Fief(this.GUID + "_f", TriggerCard);
        }

        public static List<CardType> PossibleTriggerCardTypes ()
        {
            List<CardType> result = new List<CardType>();
            result.Add(CardType.Castle);
            result.Add(CardType.Palace);
            return result;
        }

        /// <summary>
        /// Requires the actor to be the current player, the card to be a Castle or Palace, and the
        /// parent to accept the card through CanPlaceSpoil. A null card throws when its Type is
        /// read.
        /// </summary>
        public static bool CanPerformAction (IMatch match, IPlayer actor, ICard card, ISpoilsPlacementParentAction parentAction)
        {
            if (!match.CurrentPlayer().Equals(actor))
            {
                return false;
            }

            if (!PossibleTriggerCardTypes().Contains(card.Type))
            {
                return false;
            }

            if (!parentAction.CanPlaceSpoil(card))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a list with zero or one action.
        /// </summary>
        public static List<IOrtusAction> PossibleActions (IMatch match, IPlayer actor, ICard triggerCard, ISpoilsPlacementParentAction parentAction)
        {
            List<IOrtusAction> result = new List<IOrtusAction>();

            if (CanPerformAction(match, actor, triggerCard, parentAction))
            {
                result.Add(new SpoilsAddFiefAction(match, actor, triggerCard, parentAction));
            }

            return result;
        }

        /// <summary>
        /// Counts the spoils not yet placed, plus, for an AttackAction, the ransom spoils not yet
        /// placed. The result is true only when at least one remains, all of them are fief-anchor
        /// types, and one more condition holds: a ransom spoil remains, or the unplaced spoils fit
        /// in the capacity left, or they all share one type. For example, with PlaceableLimit 2,
        /// nothing placed and castle, castle, palace unplaced, three cards exceed two slots and the
        /// types differ, so the player must choose.
        /// </summary>
        public static bool IsActionAutomatic (ISpoilsPlacementParentAction parentAction)
        {
            bool isAutomatic = false;

            List<ICard> spoils = parentAction.Spoils.Where(x => !parentAction.PlacedSpoils.Contains(x)).ToList();
            List<ICard> ransomedSpoils = new List<ICard>();

            if (parentAction is AttackAction)
            {
                AttackAction action = (AttackAction)parentAction;
                ransomedSpoils = action.RansomSpoils.Where(x => !action.PlacedRansomSpoils.Contains(x)).ToList();
            }

            List<ICard> remainingSpoils = new List<ICard>();
            remainingSpoils.AddRange(spoils);
            remainingSpoils.AddRange(ransomedSpoils);

            if (remainingSpoils.Count > 0)
            {
                if (!remainingSpoils.Any(x => !x.Type.IsFiefAnchorCardType()))
                {
                    if (ransomedSpoils.Count > 0)
                    {
                        isAutomatic = true;
                    } 
                    else if (spoils.Count <= parentAction.PlaceableLimit - parentAction.PlacedSpoils.Count)
                    {
                        isAutomatic = true;
                    }
                    else
                    {
                        // spoils cannot be empty here: remainingSpoils is non-empty and
                        // ransomedSpoils is empty, so spoils[0] exists.
                        CardType firstType = spoils[0].Type;
                        if (!spoils.Any(x => !x.Type.Equals(firstType)))
                        {
                            isAutomatic = true;
                        }
                    }
                } 
            }

            return isAutomatic;
        }

        /// <summary>
        /// Picks the first unplaced ransom spoil, or else the first unplaced ordinary spoil, and
        /// returns null when neither exists. It checks neither card type nor legality;
        /// IsActionAutomatic is where those conditions are tested.
        /// </summary>
        public static SpoilsAddFiefAction AutomaticAction (IPlayer actor, ISpoilsPlacementParentAction parentAction)
        {
            ICard triggerCard = null;

            List<ICard> spoils = parentAction.Spoils.Where(x => !parentAction.PlacedSpoils.Contains(x)).ToList();
            List<ICard> ransomedSpoils = new List<ICard>();

            if (parentAction is AttackAction)
            {
                AttackAction action = (AttackAction)parentAction;
                ransomedSpoils = action.RansomSpoils.Where(x => !action.PlacedRansomSpoils.Contains(x)).ToList();
            }

            if (ransomedSpoils.Count > 0)
            {
                triggerCard = ransomedSpoils[0];
            } 
                else
                {
                if (spoils.Count > 0)
                {
                    triggerCard = spoils[0];
                } 
            }

            if (triggerCard != null)
            {
                // The match comes from the parent action, since none is passed in.
                return new SpoilsAddFiefAction(parentAction.Match, actor, triggerCard, parentAction);
            }

            return null;
        }
    }
}
