/*
 * Lets the Vikings draw army cards on their own turn. The count is fixed at construction: one card
 * once the Vikings have already drawn, otherwise one per player plus one. PerformAction draws that
 * many random cards, gives them to the Vikings and sets HaveDrawnArmyCards, which shrinks later
 * draws to one card. The count and the drawn list are archived, so a decoded action keeps the
 * exact cards it drew. PossibleActions offers a single instance when the static CanPerformAction
 * holds.
 */
namespace CymeMex.Models.v1 {
    using System;
    using System.Collections.Generic;
    
    [Serializable]
    public class VikingDrawCardsAction : OrtusAction {

        private int numberOfCardsToDraw;
        public List<ICard> cardsToDraw;
        
        public VikingDrawCardsAction(IMatch match) 
            : base(match, match.Vikings.VikingPlayer, ActionType.VikingDrawCards) {
                
            cardsToDraw = new List<ICard>();
            if (match.Vikings.HaveDrawnArmyCards) { 
                numberOfCardsToDraw = 1;
            } else {
                // Example: with three players the first draw takes 4 cards, and every later draw
                // takes 1.
                numberOfCardsToDraw = match.Players.Count +1;
            }
        }
        
        public VikingDrawCardsAction(IMatch match, VikingDrawCardsAction other) 
            : base(match, other) {
                
            // The copy constructor does not copy other's count or cards; it recomputes the count
            // from the given match's current state and starts with an empty list.
            cardsToDraw = new List<ICard>();
            if (match.Vikings.HaveDrawnArmyCards) { 
                numberOfCardsToDraw = 1;
            } else {
                numberOfCardsToDraw = match.Players.Count +1;
            }
        }

        public VikingDrawCardsAction(ModelArchive archive)
            : base(archive) {
            
        }
        
        public override void EncodeWithArchive(ModelArchive archive) {
            base.EncodeWithArchive(archive);
            archive.EncodeIntForKey("n", numberOfCardsToDraw);
            archive.EncodeListForKey<ICard>("c", cardsToDraw);
        }
        
        public override void DecodeWithArchive(ModelArchive archive) {
            base.DecodeWithArchive(archive);
            numberOfCardsToDraw = archive.DecodeIntForKey("n");
            cardsToDraw = archive.DecodeListForKey<ICard>("c");
        }
        
        public override void LinkWithMatch(MatchLinker linker) {
            base.LinkWithMatch(linker);
            cardsToDraw = linker.FindCards(cardsToDraw);
        }
        
        public override bool CanPerformAction() {
            return CanPerformAction(Match);
        }
        
        /// <summary>
        /// The checks run in order and each returns false on failure: it must be the Vikings' turn,
        /// no beads may remain, and the turn must be waiting for the card draw.
        /// </summary>
        public static bool CanPerformAction(IMatch match) {
            // is it the vikings turn?
            if (!match.CurrentPlayer().Equals(match.VikingsPlayer)) {
                return false;
            }
            
            // have the remaining beads been removed?
            if (match.Vikings.RemainingBeads() > 0) {
                return false;
            }
            
            // is the current turn in the correct state?
            if (match.CurrentTurn().CurrentTurnState != TurnState.VikingsWaitingForCardDraw) {
                return false;
            }
            
            return true;
        }
        
        public override void PerformAction() {
            for (int i = 0; i < numberOfCardsToDraw; i++) {
                ICard card = Match.Vikings.RandomArmyCard();
                cardsToDraw.Add(card);
            }
            
            Match.Vikings.AddArmyCards(cardsToDraw);
            Match.Vikings.HaveDrawnArmyCards = true;
        }
        
        public static List<IOrtusAction> PossibleActions(IMatch match) {
            List<IOrtusAction> possibleActions = new List<IOrtusAction>();
            if (VikingDrawCardsAction.CanPerformAction(match)) {
                possibleActions.Add(new VikingDrawCardsAction(match));
            }
            return possibleActions;
        }
    }
}
