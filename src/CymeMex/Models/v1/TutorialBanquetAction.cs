/*
 * A tutorial banquet that draws a fixed list of cards from the actor's deck instead of random
 * draws. It discards the banquet card first and kills the player from old age if the deck runs out
 * part-way.
 */
using System;
using System.Collections.Generic;

namespace CymeMex.Models.v1
{
    [MainAction]
    [Serializable]
    public class TutorialBanquetAction : BanquetAction
    {
        public TutorialBanquetAction(IMatch match, IPlayer actor, ICard triggerCard, List<ICard> drawnCards)
            : base(match, actor, triggerCard)
        {
            DrawnCards = drawnCards;
            if(triggerCard.Type != CardType.Banquet)
            {
                throw new Exception("Tutorial Exception: RiggedBanquetAction constructed but passed a " + triggerCard.Type + " instead.");
            }
        }

        public TutorialBanquetAction(ModelArchive archive)
            : base(archive)
        {

        }

        public override void PerformAction()
        {
            bool hadToDieFromOldAge = false;
            // The deck is read before the trigger card is moved and kept as SourceDeck. The draws
            // below use this captured deck.
            IFiniteDeck previousSourceDeck = Actor.Deck;
            Actor.AddDiscardedCard(TriggerCard);
            Actor.RemoveCard(TriggerCard);
            SourceDeck = previousSourceDeck;
            // Each fixed card is removed from the deck and given to the actor. If the deck is
            // empty before a draw, the loop stops and the player dies from old age. Example: three
            // fixed cards with two left in the deck move two cards and then trigger the death.
            foreach (ICard drawnCard in DrawnCards)
            {
                if (previousSourceDeck.NumberOfCardsRemaining() > 0)
                {
                    previousSourceDeck.RemoveCard(drawnCard);
                    Actor.AddCard(drawnCard);
                }
                else
                {
                    hadToDieFromOldAge = true;
                    break;
                }
            }
            if (hadToDieFromOldAge)
            {
                KillPlayerFromOldAge();
            }
        }
    }
}
