/*
 * A tutorial action that only carries a card to point at. It can always be performed and changes
 * nothing in the match.
 */
namespace CymeMex.Models.v1
{
    public class TutorialInformationalAction : OrtusAction
    {
        /// <summary>
        /// Stored as given. The action's own methods never read it.
        /// </summary>
        public ICard targetCard;

        public TutorialInformationalAction(IMatch match, IPlayer actor, ICard targetCard)
            : base(match, actor, ActionType.TutorialInformational)
        {
            this.targetCard = targetCard;
        }

        public override bool CanPerformAction()
        {
            return true;
        }

        public override void PerformAction()
        {
            //Intentionally left blank.
        }
    }
}
