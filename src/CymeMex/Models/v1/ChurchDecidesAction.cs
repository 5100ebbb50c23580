/*
 * Models the church player's ruling on a pending battle. The action builds a fresh outcome card of
 * one of three battle types, and performing it places that card in the match's center.
 * PossibleActions offers one candidate per outcome through the static CanPerformAction, which
 * checks only that the turn is waiting for the church and that the actor is the active player. The
 * action can be built from arguments, copied into another match, or restored from an archive;
 * after DecodeWithArchive, LinkWithMatch must run to swap the decoded references for the match's
 * own objects.
 */
using System;
using System.Collections.Generic;
using SafeLinq = CymeMex.Utilities.Shared.SafeLinq;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class ChurchDecidesAction : OrtusAction, ISubAction
    {
        
        // *********************
        // SERIALIZED/ENCODED 
        // *********************
        public IParentAction ParentAction { get; set; }
        public ICard BattleOutcomeCard { get; set; }
        
        // ********************
        // CONSTRUCTORS
        // ********************
        public ChurchDecidesAction(IMatch match, IPlayer actor, IAttackAction parentAction, CardType battleOutcome) : base(match, actor, ActionType.AttackChurchDecides)
        {
            ParentAction = parentAction;
            // Only BattleNormal, BattleAttackWins and BattleDefenderWins pass. Any other card type
            // throws before a card is created, so BattleOutcomeCard only ever holds one of these
            // three types.
            if (battleOutcome != CardType.BattleNormal && battleOutcome != CardType.BattleAttackWins && battleOutcome != CardType.BattleDefenderWins)
            {
                throw new ArgumentException("Invalid battle outcome: " + battleOutcome);
            }
            // The outcome card is created new here rather than taken from a hand or deck.
            BattleOutcomeCard = new Card(battleOutcome);
        }
        
        
        public ChurchDecidesAction(IMatch match, ChurchDecidesAction other) : base(match, other)
        {
            // The parent is looked up by GUID among the current turn's actions of the target
            // match. It resolves only while that parent is still in the current turn; otherwise
            // FirstOrDefault leaves it null.
            ParentAction = (IParentAction) SafeLinq.FirstOrDefault(match.CurrentTurn().Actions, x => x.GUID.Equals(other.ParentAction.GUID));
            // A new card with the same GUID and type is created against the target match's shared
            // battle deck, instead of reusing the other match's card object.
            BattleOutcomeCard = new Card(other.BattleOutcomeCard.GUID, other.BattleOutcomeCard.Type, match.SharedBattleDeck);
        }

        public ChurchDecidesAction(ModelArchive archive) : base(archive) { }
        
        
        // ********************
        // ENCODING/LINKING
        // ********************
        public override void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("o", BattleOutcomeCard);
            archive.EncodeEncodableModelForKey("a", ParentAction);
        }


        public override void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            BattleOutcomeCard = (ICard) archive.DecodeEncodableModelForKey("o");
            ParentAction = (IParentAction) archive.DecodeEncodableModelForKey("a");
        }

        public override void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            // After decoding, these fields hold objects built from the archive; the linker maps
            // each one to the matching action and card already in the match.
            ParentAction = (IParentAction) linker.FindAction(ParentAction);
            BattleOutcomeCard = linker.FindCard(BattleOutcomeCard);
        }

        // ********************
        // ACTION METHODS
        // ********************
        public override bool CanPerformAction()
        {
            // Forwards to the static rules. ParentAction is cast to IAttackAction, which the
            // static method receives but does not read.
            return CanPerformAction(Match, Actor, (IAttackAction) ParentAction, BattleOutcomeCard.Type);
        }

        public override void PerformAction()
        {
            Match.AddCenterCard(BattleOutcomeCard);
        }

        // ********************
        // STATIC HELPER METHODS
        // ********************
        public static bool CanPerformAction(IMatch match, IPlayer actor, IAttackAction parentAction, CardType battleOutcome)
        {
            //always check top level precondition first: is it the church's turn?
            if (match.CurrentTurn().CurrentTurnState != TurnState.BattleWaitingForChurchDecides) return false;
            // Neither parentAction nor battleOutcome is consulted, so for a given match state
            // PossibleActions yields either all three outcomes or none.
            if (!match.CurrentTurn().ActivePlayer.Equals(actor)) return false;
            
            return true;
        }

        public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, IAttackAction parentAction)
        {
            List<IOrtusAction> possibleActions = new List<IOrtusAction>();
            List<CardType>      possibleOutcomes = new List<CardType>() {
                CardType.BattleNormal,
                CardType.BattleAttackWins,
                CardType.BattleDefenderWins};
            foreach (CardType possibleOutcome in possibleOutcomes)
            {
                if (CanPerformAction(match, actor, parentAction, possibleOutcome))
                {
                    possibleActions.Add(new ChurchDecidesAction(match, actor, parentAction, possibleOutcome));
                }
            }
            return possibleActions;
        }
        
    }
}
