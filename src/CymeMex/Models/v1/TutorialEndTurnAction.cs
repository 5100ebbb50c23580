/*
 * A tutorial end of turn that takes a given card from the actor's deck into hand, or kills the
 * player from old age when the deck is empty.
 */
using System;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class TutorialEndTurnAction : EndTurnAction
    {

        public TutorialEndTurnAction(IMatch match, IPlayer actor, IFiniteDeck deck, ICard drawnCard)
            : base(match, actor, deck)
        {
            DrawnCard = drawnCard;
        }

        public TutorialEndTurnAction(ModelArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// Replaces the base draw: when the deck has any card left, it gives up the preset
        /// DrawnCard.
        /// </summary>
        public override void PerformAction()
        {
            if (Actor.Deck.NumberOfCardsRemaining() > 0)
            {
                Actor.Deck.RemoveCard(DrawnCard);
                Actor.AddCard(DrawnCard);
            }
            else
            {
                KillPlayerFromOldAge();
            }
        }
    }
}
