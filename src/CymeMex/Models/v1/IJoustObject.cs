/*
 * Holds one joust's state within a match. Each player's ante, tilter with its origin, and opt-out
 * card are read and written through per-player getter and setter pairs. It also lists the jousting
 * players and the winner. Poker hands per player are either generated or supplied together with a
 * chosen winning player through SetPokerHands.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace CymeMex.Models.v1
{
	public interface IJoustObject : IMatchLinkable, IModelArchivable
	{
		IMatch Match { get; }
		
		ReadOnlyCollection<ICard> PlayerAntes { get; }

		ReadOnlyCollection<ICard> PlayerTilters { get; }

		ReadOnlyCollection<ICard> OptOutCards { get; }

		ICard AnteForPlayer(IPlayer player);

		void SetAnteForPlayer(IPlayer player, ICard anteCard);

		CardOriginPair TilterOriginPairForPlayer(IPlayer player);

		void SetTilterOriginPairForPlayer(IPlayer player, CardOriginPair pair);

		ICard OptOutCardForPlayer(IPlayer player);

		void SetOptOutCardForPlayer(IPlayer player, ICard bannerCardOrNull);
		
		ReadOnlyCollection<IPlayer> JoustingPlayers { get; }
		
		IPlayer WinningPlayer { get; }

		Dictionary<IPlayer, ReadOnlyCollection<ICard>> PlayerPokerCardDictionary { get; }

		void GeneratePokerHands();
	
		void SetPokerHands(Dictionary<IPlayer, List<ICard>> joustHands, IPlayer playerToWin);
	}
}
