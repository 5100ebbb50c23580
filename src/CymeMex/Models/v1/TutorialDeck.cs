/*
 * A Deck built from a caller-supplied card list, given a fresh GUID, a new random generator and a
 * name, with every card pointing back to it.
 */
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    public class TutorialDeck : Deck
    {
        public TutorialDeck(ModelArchive archive) : base(archive)
        {
        }

        public TutorialDeck(string name, List<ICard> cards)
        {
            GUID = GUIDGenerator.NewGuid();
            RandomGenerator = new OrtusRandom();
            Name = name;

            foreach (var card in cards)
            {
                // The back-reference is set before AddCards, so each card already names this deck
                // when it is added.
                card.Deck = this;
            }

            AddCards(cards);
        }
    }
}
