using System.Collections.Generic;

namespace CymeMex.Models.v1
{
	public static class DeckFactory
	{
        ///<summary>
        /// Factory Method for creating different kinds of decks
        /// Currently only supporting creating them in a specific order, no randomization
        ///</summary>
        /// <returns>Deck constructed into the order of DeckType</returns>
		public static Deck DeckWithType(DeckType type) {
			List<ICard> cards = new List<ICard>();
            
            switch (type) {
                case DeckType.Politics :
                    cards = PoliticsDeckCardList();
                    break;
                case DeckType.Champions : 
                    break;
                case DeckType.LandHeavy :
                    break;
                case DeckType.Jousting :
                    break;
                case DeckType.AllCastles :
                    cards = AllCastleDeckCardList();
                    break;
                case DeckType.WrappedBattleDeck :
                    cards = WrappedBattleDeckList();
                    break;
                default :
                    cards = AllCastleDeckCardList();
                    break;
            }

            return new Deck(cards);
        }
        
		private static List<ICard> PoliticsDeckCardList() {
			List<ICard> cards = new List<ICard>();
			
			// 12 treachery plus 12 counter cards give a 24-card deck.
			AddCardWithType(CardType.Treachery, cards, 12);
			AddCardWithType(CardType.Counter, cards, 12);
			
			return cards;
		}

		private static List<ICard> ChampionsDeckCardList() {
			List<ICard> cards = new List<ICard>();

			return cards;
		}
		private static List<ICard> LandHeavyDeckCardList() {
			List<ICard> cards = new List<ICard>();

			return cards;
		}
		private static List<ICard> JoustingDeckCardList() {
			List<ICard> cards = new List<ICard>();

			return cards;
		}
		
		private static List<ICard> AllCastleDeckCardList() {
			List<ICard> cards = new List<ICard>();
			
			AddCardWithType(CardType.Castle, cards, 24);
			
			return cards;
		}

        //Since We're Shuffling this we can do a quick add for Wrapped Battle Deck
        public static List<ICard> WrappedBattleDeckList()
        {
            List<ICard> cards = new List<ICard>();

            // 15 normal plus 3 of each special type come to 24 cards.
            AddCardWithType(CardType.BattleNormal, cards, 15);
            AddCardWithType(CardType.BattleAttackWins, cards, 3);
			AddCardWithType(CardType.BattleDefenderWins, cards, 3);
			AddCardWithType(CardType.BattleChurchDecides, cards, 3);
			
			return cards;
		}
		
		/// <summary>
		/// Adds the card with type cardType. This is a helper method for constructing splitdeck.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="list">List.</param>
		/// <param name="times">Times.</param>
		private static void AddCardWithType(CardType type, List<ICard> list, int times) {
			for (int i = 0; i < times; i++) {
				list.Add(new Card(type));
			}
		}
	}
}
