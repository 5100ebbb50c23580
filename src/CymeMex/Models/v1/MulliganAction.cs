/*
 * Runs the pre-match mulligan for one player, at most once per player in the current turn and only
 * before the match has started. If the player chose to swap, the whole hand is put back into their
 * deck. The deck is shuffled and exactly NUM_STARTING_CARDS cards are drawn, whatever the old hand
 * size, and the drawn cards are recorded. If the player kept their hand, performing the action
 * changes nothing, yet it still counts as that player's mulligan.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	public class MulliganAction : OrtusAction
	{
		public bool userSwappedCards;
		public List<ICard> DrawnCards { get; set; }

		public MulliganAction(IMatch match, IPlayer actor, bool userSwapped) : base(match, actor, ActionType.Mulligan) {
			userSwappedCards = userSwapped;
			DrawnCards = new List<ICard>();
		}

		/// <summary>
		/// DrawnCards starts empty rather than copied; performing the copy draws again from its own
		/// shuffled deck.
		/// </summary>
		public MulliganAction(IMatch match, MulliganAction other) : base(match, other) {
			userSwappedCards = other.userSwappedCards;
			DrawnCards = new List<ICard>();
		}

		public MulliganAction(ModelArchive archive) : base(archive) {}

		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			archive.EncodeBoolForKey("usc", userSwappedCards);
			archive.EncodeListForKey("dcs", DrawnCards);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			userSwappedCards = archive.DecodeBoolForKey("usc");
			DrawnCards = archive.DecodeListForKey<ICard>("dcs");
		}

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);

			var ls = new List<ICard>();
			foreach(var c in DrawnCards){
				ls.Add(linker.FindCard(c));
			}
			DrawnCards = ls;
		}

		public static bool CanPerformAction(IMatch match, IPlayer actor)
		{
			if (actor == null) { return false; }
			if (match.HasStarted) { return false; }
			// Any earlier MulliganAction by the same actor in the current turn's action list
			// blocks another, including one where no cards were swapped.
			if (match.CurrentTurn().Actions.Any(x=>x.Actor.Equals(actor) && x is MulliganAction)) { return false; }
			return true;
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor);
		}

		public override void PerformAction()
		{
			if (userSwappedCards) {
				// Copies the hand to a list first, because RemoveCard changes Actor.Hand while the
				// loop walks it.
				var holding = Actor.Hand.ToList();
				foreach(var card in holding) {
					Actor.RemoveCard(card);
				}

				Actor.Deck.AddCards(holding);
				Actor.Deck.ShuffleCards();

				for(var j = 0; j < ModelConstants.NUM_STARTING_CARDS; j++) {
					var card = Actor.Deck.PopCard();
					DrawnCards.Add(card);
					Actor.AddCard(card);
				}
			}
		}
	}
}
