/*
 * Tutorial Viking card draw that appends preset cards to cardsToDraw instead of random draws,
 * hands the whole list to the Vikings and marks their army cards as drawn.
 */
namespace CymeMex.Models.v1 {
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class TutorialVikingDrawCardsAction : VikingDrawCardsAction {
        private List<ICard> riggedCardsToDraw;

        public TutorialVikingDrawCardsAction(   IMatch match, 
                                                List<ICard> riggedCardsToDraw)
            : base(match) {
                
            this.riggedCardsToDraw = riggedCardsToDraw;
        }

        public TutorialVikingDrawCardsAction(ModelArchive archive)
                : base(archive) {
                
        }


        public override void PerformAction() {
            // The count set by the base constructor is not used, so the length of the preset list
            // decides how many cards are drawn.
            foreach(ICard card in riggedCardsToDraw)
            {
                cardsToDraw.Add(card);
            }

            Match.Vikings.AddArmyCards(cardsToDraw);
            Match.Vikings.HaveDrawnArmyCards = true;
        }

        public override bool CanPerformAction () {
            return base.CanPerformAction() && riggedCardsToDraw != null;
        }
    }
}
