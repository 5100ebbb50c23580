/*
 * Checks that a match survives the archive round trip, and that actions sent as JSON replay to the
 * same state on a second copy. Fingerprint flattens each player's cards by place, the turn and the
 * committed action GUIDs into one string. SaveAndLoad writes a match with
 * ArchivableSerializationConverter and reads it back. CampaignTests and DatabaseTests compare
 * matches with these same two helpers.
 */
using System;
using System.Linq;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;
using JsonReader = LitJson.JsonReader;
using JsonWriter = LitJson.JsonWriter;
using Xunit;

namespace Game.Tests
{
	public class ArchiveTests
	{
		/// <summary>
		/// The state a player sees: each player's cards by place, the turn and its state.
		/// </summary>
		public static string Fingerprint(IMatch match)
		{
			// Null entries are dropped and each card shows as GUID:Type, so two fingerprints agree
			// only when the same cards lie in the same places in the same order.
			Func<System.Collections.Generic.IEnumerable<ICard>, string> cards = list => string.Join(",", list.Where(c => c != null).Select(c => c.GUID + ":" + c.Type));
			string players = string.Join(" | ", match.Players.Select(p =>
				p.Name + " hand " + cards(p.Hand) + " army " + cards(p.ArmyHand) + " discard " + cards(p.DiscardPile) + " towers " + cards(p.Towers)
				+ " deck " + p.Deck.NumberOfCardsRemaining()
				+ " fiefs " + string.Join(";", p.Fiefs.Select(f => cards(new[] { f.Anchor, f.Lord }.Concat(f.Properties))))
				+ " leaders " + string.Join(";", p.ArmyLeaders.Select(l => cards(new[] { l.Anchor }.Concat(l.SlottedArmies))))));
			// The committed action GUIDs, in order, make the action history part of the
			// comparison, not just the board.
			return players + " turn " + match.CurrentTurn().ActivePlayer.Name + " " + match.CurrentTurn().CurrentTurnState
				+ " round " + match.CurrentRound() + " actions " + string.Join(",", match.GetAllCommittedActions().Select(a => a.GUID));
		}

		public static Match SaveAndLoad(Match match)
		{
			ArchivableSerializationConverter converter = new ArchivableSerializationConverter();
			JsonWriter writer = new JsonWriter();
			converter.WriteFromObjectToJson(match, writer);
			// The reader parses the writer's full text and yields a new Match object, not the one
			// passed in.
			return converter.ConvertFromJsonToObject<Match>(new JsonReader(writer.ToString()));
		}

		[Fact]
		public void APlayedMatchIsSavedAndLoadedToTheSameStateAndPlaysOn()
		{
			Random random = new Random();
			Match match = MatchPlayer.NewMatch(3);
			MatchPlayer.StartGame(match);
			for (int i = 0; i < 150 && !match.IsGameOver(); i++) {
				MatchPlayer.Step(match, random);
			}

			Match loaded = SaveAndLoad(match);

			Assert.Equal(Fingerprint(match), Fingerprint(loaded));
			// The loaded copy must still accept moves and reach a winner, not just look the same.
			MatchPlayer.PlayToEnd(loaded, random);
			Assert.NotNull(loaded.WinningPlayer());
		}

		[Fact]
		public void AnActionSentAsMinimizedJsonIsCommittedOnTheOtherCopyOfTheMatch()
		{
			Random random = new Random();
			Match local = MatchPlayer.NewMatch(2);
			MatchPlayer.StartGame(local);
			Match remote = SaveAndLoad(local);

			for (int i = 0; i < 120 && !local.IsGameOver(); i++) {
				IOrtusAction action = MatchPlayer.NextMove(local, random);
				local.CommitAction(action);

				string json = JsonMapper.ToJson(new MatchAction { ServiceIdentifier = "match", Action = action });
				MatchAction received = JsonMapper.ToObject<MatchAction>(json);
				received.Action.LinkWithMatch(new MatchLinker(remote));
				// Activator needs the received action's type to have a constructor taking the
				// remote match and the received action; without one it throws
				// MissingMethodException.
				remote.CommitAction((IOrtusAction)Activator.CreateInstance(received.Action.GetType(), new object[] { remote, received.Action }));

				// Compared after every single commit, so the first step where the copies diverge
				// fails the test.
				Assert.Equal(Fingerprint(local), Fingerprint(remote));
			}
		}
	}
}
