/*
 * Ranks a joust hand from its first three cards and keeps as kickers the cards beyond the third,
 * plus any top card left out of the match. Champions count as both princes and vassals. Rank and
 * kickers are recomputed whenever a card is added. Hands compare by rank, then by champion and
 * prince kickers, then by vassal kickers, and WinnerOfHands keeps every hand tied for best.
 * Archived hands store rank and kickers directly and need LinkWithMatch to swap in the match's
 * cards.
 */
using System.Collections.Generic;
using System;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable()]
	public class JoustPokerHand : IMatchLinkable, IModelArchivable
	{
		public List<ICard> cardList;
		public HandRank rank;
		/// <summary>
		/// Rebuilt by each CalculateRank call; an archive-built hand has it null until decoding.
		/// </summary>
		List<ICard> kickers;
		
		/// <summary>
		/// Keeps the caller's list instead of copying it, so AddCard also grows that list. Fewer
		/// than three cards throws.
		/// </summary>
		public JoustPokerHand (List<ICard> cards)
		{
			cardList = cards;
			rank = CalculateRank ();
		}
		
		public JoustPokerHand (ModelArchive archive)
		{
		}
		
		#region implemented abstract members of SerializableModel
		
		public void EncodeWithArchive (ModelArchive archive)
		{
			archive.EncodeStringForKey ("r", rank.ToString ());
			archive.EncodeListForKey ("k", kickers);
			archive.EncodeListForKey ("c", cardList);
		}
		
		public void DecodeWithArchive (ModelArchive archive)
		{
			// The rank is stored by name, so Enum.Parse throws if that name is no longer a
			// HandRank member.
			rank = (HandRank)Enum.Parse (typeof(HandRank), archive.DecodeStringForKey ("r"));
			kickers = archive.DecodeListForKey <ICard> ("k");
			cardList = archive.DecodeListForKey <ICard> ("c");
		}
		
		public virtual void LinkWithMatch (MatchLinker linker) {
			for (int i = 0; i < kickers.Count; i++) {
				kickers[i] = linker.FindCard (kickers[i]);
			}
			
			for (int i = 0; i < cardList.Count; i++) {
				cardList[i] = linker.FindCard (cardList[i]);
			}
		}
		
		#endregion
		
		public void AddCard (ICard card)
		{
			cardList.Add (card);
			rank = CalculateRank ();
		}
		
		/// <summary>
		/// Ranks compare by HandRank's underlying values, so the enum's declaration order decides
		/// which rank wins. Kickers count only when ranks are equal.
		/// </summary>
		public HandCompare Compare (JoustPokerHand other)
		{	
			if (rank < other.rank)
			{
				return HandCompare.Loses;
			}
			if (rank > other.rank)
			{
				return HandCompare.Beats;
			}
			
			int numMyChampionKickers = ModelUtils.FilteredCards (kickers,
			                                                     x => (x.Type == CardType.Champion)).Count;
			int numMyPrinceKickers = ModelUtils.FilteredCards (kickers,
			                                                   x => ((x.Type == CardType.JoustPrince) ||
			                                                   (x.Type == CardType.Prince))).Count;
			int numTheirChampionKickers = ModelUtils.FilteredCards (other.kickers,
			                                                        x => (x.Type == CardType.Champion)).Count;
			int numTheirPrinceKickers = ModelUtils.FilteredCards (other.kickers,
			                                                      x => ((x.Type == CardType.JoustPrince) ||
			                                                      (x.Type == CardType.Prince))).Count;
			
			// worry about kickers
			if ((numMyChampionKickers + numMyPrinceKickers) >
			    (numTheirChampionKickers + numTheirPrinceKickers))
			{
				return HandCompare.Beats;
			}
			if ((numMyChampionKickers + numMyPrinceKickers) <
			    (numTheirChampionKickers + numTheirPrinceKickers))
			{
				return HandCompare.Loses;
			}
			
			// worry about vassal kickers
			int numMyVassalKickers = ModelUtils.FilteredCards (kickers,
			                                                   x => ((x.Type == CardType.JoustVassal) ||
			                                                   (x.Type == CardType.Vassal))).Count;
			int numTheirVassalKickers = ModelUtils.FilteredCards (other.kickers,
			                                                      x => ((x.Type == CardType.JoustVassal) ||
			                                                      (x.Type == CardType.Vassal))).Count;
			if (numMyVassalKickers > numTheirVassalKickers)
			{
				return HandCompare.Beats;
			}
			if (numMyVassalKickers < numTheirVassalKickers)
			{
				return HandCompare.Loses;
			}
			
			return HandCompare.Ties;
		}
		
		/// <summary>
		/// Each hand is compared with the current best: a hand that beats it resets the list, and a
		/// tie joins it. With fewer than two hands, the same list object is returned.
		/// </summary>
		public static List<JoustPokerHand> WinnerOfHands (List<JoustPokerHand> hands)
		{
			if (hands.Count < 2)
			{
				return hands;
			}
			
			List<JoustPokerHand> winningHands = new List<JoustPokerHand> ();
			winningHands.Add (hands [0]);
			
			for (int i = 1; i < hands.Count; ++i)
			{
				HandCompare compare = hands [i].Compare (winningHands [0]);
				if (compare == HandCompare.Beats)
				{
					winningHands.Clear ();
					winningHands.Add (hands [i]);
				}
				else if (compare == HandCompare.Ties)
				{
					winningHands.Add (hands [i]);
				}
			}
			
			return winningHands;
		}
		
		/// <summary>
		/// Checks run from strongest to weakest and the first match wins, which matters because
		/// champions fit both sets. Champion, Champion, Vassal is not three princes but is
		/// ThreeVassals. With only a pair, the odd top card joins the kickers, so Champion, Prince,
		/// Vassal ranks TwoPrinces with the vassal as a kicker.
		/// </summary>
		private HandRank CalculateRank ()
		{
			kickers = new List<ICard> ();
			
			if (cardList.Count < 3)
			{
				throw new Exception ("shouldn't try to calculate rank of hand with less than 3 cards");
			}
			
			List<ICard> topCards = cardList.GetRange (0, 3);
			
			if (cardList.Count > 3)
			{
				kickers.AddRange (cardList.GetRange (3, cardList.Count - 3));
			}
			
			IList<ICard> champions = ModelUtils.FilteredCards (topCards, 
			                                                  x => (x.Type == CardType.Champion));
			IList<ICard> princes = ModelUtils.FilteredCards (topCards,
			                                                 x => ((x.Type == CardType.JoustPrince) || 
			                                                 (x.Type == CardType.Prince)));			
			if ((champions.Count + princes.Count) == 3)
			{
				return HandRank.ThreePrinces;
			}
			
			IList<ICard> vassals = ModelUtils.FilteredCards (topCards,
			                                                 x => ((x.Type == CardType.JoustVassal) ||
			                                                 (x.Type == CardType.Vassal)));
			
			if ((champions.Count + vassals.Count) == 3)
			{
				return HandRank.ThreeVassals;
			}
			
			if ((champions.Count + princes.Count) == 2)
			{
				kickers.AddRange (topCards.Except (champions).Except (princes));
				return HandRank.TwoPrinces;
			}
			if ((champions.Count + vassals.Count) == 2)
			{
				kickers.AddRange (topCards.Except (champions).Except (vassals));
				return HandRank.TwoVassals;
			}
			
			// With no pair, all three top cards join the kickers, after any cards beyond the
			// third.
			kickers.AddRange (topCards);
			return HandRank.NoPair;
		}
	}
}
