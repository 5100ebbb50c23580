/*
 * A tutorial battle draw that takes a card of a fixed type out of the shared battle deck instead
 * of a random one, sets it as the attack's battle card and adds it to the center cards.
 */
using System;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class TutorialDrawBattleCardAction : DrawBattleCardAction
    {
        private CardType cardTypeToDraw;

        public TutorialDrawBattleCardAction(IMatch match, IPlayer actor, IAttackAction parentAction, CardType drawnCardType)
            : base(match, actor, parentAction)
        {
            this.cardTypeToDraw = drawnCardType;
        }

        public TutorialDrawBattleCardAction(ModelArchive archive)
            : base(archive)
        {
        }

        public override void PerformAction()
        {
            try
            {
                // Any failure, including a shared deck that is not a BattleDeck, is rethrown
                // wrapped, with the original kept as the inner exception.
                DrawnCard = ((Match.SharedBattleDeck as BattleDeck).RemoveCardOfType(cardTypeToDraw));
            }
            catch (Exception e)
            {
                throw new Exception("Tutorial Exception",e);
            }
            AttackAction.BattleCard = DrawnCard;
            Match.AddCenterCard(DrawnCard);
        }

        public override bool CanPerformAction()
        {
            // Also requires the preset type to be a battle card type.
            return base.CanPerformAction() && cardTypeToDraw.IsBattleCardType();
        }
    }
}
