/*
 * Swaps the lord of one of the actor's fiefs for a lord-type card from the actor's hand, and
 * counts as the turn's main action. Performing it installs the new card as the fief's lord, takes
 * it out of the hand and puts the old lord in the actor's discard pile. The argument constructor
 * validates nothing; all rules live in the static CanPerformAction. PossibleActions runs that
 * check once per fief, with the fief's current lord as the card to be replaced. Instances built
 * from an archive need LinkWithMatch after decoding so the three references point at the match's
 * objects.
 */
using System;
using System.Collections.Generic;
using SafeLinq = CymeMex.Utilities.Shared.SafeLinq;

namespace CymeMex.Models.v1
{
    [Serializable, MainAction]
    public class ReplaceLordAction : OrtusAction, ISimpleCardAction
    {
        // ***************************
        // SERIALIZED/ENCODED MEMBERS
        // ***************************
        public ICard TriggerCard { get; set; }
        public ICard ReplacedLordCard { get; set; }
        public IFief TargetFief { get; set; }
        
        // ********************
        // CONSTRUCTORS
        // ********************
        public ReplaceLordAction(IMatch match, IPlayer actor, ICard card, ICard replacedCard,  IFief fief) : base(match, actor, ActionType.ReplaceLord)
        {
            TriggerCard = card;
            ReplacedLordCard = replacedCard;
            TargetFief = fief;
        }
        
        public ReplaceLordAction(IMatch match, ReplaceLordAction other) : base(match, other)
        {
            TriggerCard = SafeLinq.FirstOrDefault( Actor.Hand, x => x.GUID.Equals(other.TriggerCard.GUID));
            TargetFief = SafeLinq.FirstOrDefault(Actor.Fiefs, x => x.GUID.Equals(other.TargetFief.GUID));
            // The replaced lord is read from the fief in the target match at copy time, not copied
            // from other.ReplacedLordCard.
            ReplacedLordCard = TargetFief.Lord;
        }

        public ReplaceLordAction(ModelArchive archive) : base(archive) { }

        // ********************
        // ENCODING/LINKING
        // ********************
        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("c", TriggerCard);
            archive.EncodeEncodableModelForKey("l", ReplacedLordCard);
            archive.EncodeEncodableModelForKey("f", TargetFief);
        }


        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            TriggerCard = (ICard) archive.DecodeEncodableModelForKey("c");
            ReplacedLordCard = (ICard) archive.DecodeEncodableModelForKey("l");
            TargetFief = (IFief) archive.DecodeEncodableModelForKey("f");
        }


        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            TriggerCard = linker.FindCard(TriggerCard);
            ReplacedLordCard = linker.FindCard(ReplacedLordCard);
            // The fief goes through the linker's fief lookup, while the two cards go through its
            // card lookup.
            TargetFief = linker.FindFief(TargetFief);
        }

        // ********************
        // ACTION METHODS
        // ********************
        public override bool CanPerformAction()
        {
            return CanPerformAction(Match, Actor, TriggerCard, ReplacedLordCard, TargetFief);
        }

        public override void PerformAction()
        {
            // The previous lord reaches the discard pile only through ReplacedLordCard, so that
            // field must still name the old lord when this runs.
            TargetFief.SetLord(TriggerCard);
            Actor.RemoveCard(TriggerCard);
            Actor.AddDiscardedCard(ReplacedLordCard);
        }


        // ********************
        // STATIC HELPER METHODS
        // ********************
        
        public static List<CardType> PossibleTriggerCardTypes()
        {
            List<CardType> triggerCardTypes = new List<CardType>();
            // Prince, Vassal, Champion and Monk are the four accepted replacement cards. Prince
            // has an extra limit in CanPerformAction.
            triggerCardTypes.Add(CardType.Prince);
            triggerCardTypes.Add(CardType.Vassal);
            triggerCardTypes.Add(CardType.Champion);
            triggerCardTypes.Add(CardType.Monk);
            return triggerCardTypes;
        }     

        public static bool CanPerformAction(IMatch match, IPlayer actor, ICard card, ICard replacedCard, IFief fief)
        {
            //always check top level precondition first: is it the player's turn?
            if (!match.CurrentPlayer().Equals(actor)) return false;
            // Once any main action has happened this turn, no lord can be replaced.
            if (match.CurrentTurn().HasHadMainAction()) return false;
            if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) return false;
            if (!PossibleTriggerCardTypes().Contains( card.Type )) return false; 
            if (!actor.Hand.Contains(card)) return false; 
            if (!actor.Fiefs.Contains(fief)) return false;
            // This check must come before the Equals call below, which would otherwise dereference
            // a null lord. In PossibleActions, replacedCard is fief.Lord, so a fief with no lord
            // is rejected here.
            if (replacedCard == null) return false;
            if (!fief.Lord.Equals(replacedCard)) return false;
            // A Prince is refused while the actor already has one in play. The other three types
            // have no such limit.
            if (card.Type.Equals(CardType.Prince) && actor.HasPrinceInPlay()) return false; 
            return true;
        }       
        
        public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
        {
            List<IOrtusAction> possibleActions = new List<IOrtusAction>();
            foreach (IFief fief in actor.Fiefs)
            {
                // Each owned fief is tried as a target. For example, with three fiefs and a Vassal
                // in hand during an idle turn with no main action yet, up to three actions come
                // back, one per fief.
                if (CanPerformAction(match, actor, triggerCard, fief.Lord, fief))
                {
                    possibleActions.Add(new ReplaceLordAction(match, actor, triggerCard, fief.Lord, fief));
                }
            }
            return possibleActions;
        }
    }
}
