/*
 * Tests the game's local database through DatabaseManagerBehavior.Instance: saving, listing,
 * loading and deleting offline matches, upgrades from the version-1 schema, message new-flags, the
 * direct message cull and the options reset. DatabaseTestBase points GAME_DATA_DIR at a new
 * temporary folder and resets the EngineLoop in its constructor; Dispose undoes both and deletes
 * the folder. Since xUnit builds one instance per test, each test starts on its own empty file.
 * Saves and delayed deletes finish over engine frames, so tests poll with EngineLoop.RunUntil. The
 * shared collection keeps these process-wide settings from being changed by two tests at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using UnityEngine;
using Xunit;
using Random = System.Random;

namespace Game.Tests
{
	/// <summary>
	/// Each test starts on a fresh data folder, so DatabaseManagerBehavior.Instance opens a new
	/// database file, as on a first start.
	/// </summary>
	[Collection("Engine")]
	public abstract class DatabaseTestBase : IDisposable
	{
		protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-db-tests-" + Guid.NewGuid().ToString("N"));

		protected DatabaseTestBase()
		{
			// Set in the constructor, before the test body first reads Database.
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			EngineLoop.Reset();
		}

		protected static DatabaseManagerBehavior Database
		{
			get { return DatabaseManagerBehavior.Instance; }
		}

		protected static int StoredVersion()
		{
			// Single throws unless DBMetadata holds exactly one row, so every version check also
			// checks that there is one metadata row.
			return Database.Query<VersionUpgradeManager.DBMetadata>("SELECT * FROM DBMetadata").Single().version;
		}

		protected static User LogIn(string username)
		{
			var user = new User { Username = username, ServiceIdentifier = Guid.NewGuid().ToString() };
			// The returned user lets the message tests address messages to and from the logged-in
			// player.
			CymeMexSettings.Instance.LogIn("token", user);
			return user;
		}

		/// <summary>
		/// An offline match as the offline lobby makes it (the host and a computer player), started
		/// and played a few steps.
		/// </summary>
		protected static AuthoritativeMatch OfflineMatchInProgress(Random random)
		{
			var authMatch = new AuthoritativeMatch();
			// InitializeOfflineMatch adds the host entry, and one High computer seat follows. The
			// Pub scene is set so the load test can check that it is kept.
			authMatch.InitializeOfflineMatch();
			authMatch.AddCPUPlayerMatchEntry(AIDifficultyMode.High);
			authMatch.SceneName = MatchSceneName.Pub;
			authMatch.Start();
			MatchPlayer.StartGame(authMatch.Match);
			for (int i = 0; i < 5; i++) {
				MatchPlayer.Step(authMatch.Match, random);
			}
			return authMatch;
		}

		/// <summary>
		/// Saves as the match controllers do and runs frames until the worker threads are done.
		/// </summary>
		protected static void Save(AuthoritativeMatch authMatch)
		{
			Database.UpdateDBWithAuthoritativeMatch(authMatch);
			// RunUntil must report success within its 5000 limit, and both the general and the
			// save IO flags must be clear. The one-millisecond sleep gives the worker threads time
			// between polls.
			Assert.True(EngineLoop.RunUntil(() => {
				if (!Database.WaitingOnDatabaseIO() && !Database.WaitingOnDatabaseSaveIO()) {
					return true;
				}
				Thread.Sleep(1);
				return false;
			}, 5000));
		}

		public void Dispose()
		{
			// The loop is reset first, then the variable is cleared and the folder is deleted with
			// all its contents.
			EngineLoop.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
			if (Directory.Exists(dataDir)) {
				Directory.Delete(dataDir, true);
			}
		}
	}

	public class SavedMatchTests : DatabaseTestBase
	{
		private static string Entries(AuthoritativeMatch authMatch)
		{
			// Identity, name, colour, AI type, difficulty and deck size of each entry in list
			// order, so a load must restore the entries in the same order.
			return string.Join(" | ", authMatch.PlayerMatchEntries.Select(e => e.User.ServiceIdentifier + " " + e.User.Username + " " + e.PlayerColor + " " + e.PlayerAIType + " " + e.AIDifficulty + " " + e.Deck.Cards.Count));
		}

		[Fact]
		public void OfflineMatchesAreSavedListedNewestFirstLoadedAndDeleted()
		{
			var random = new Random();
			Database.UpdateDatabaseIfNecessary();
			var older = OfflineMatchInProgress(random);
			var newer = OfflineMatchInProgress(random);
			// Saved one after the other, older first, so the list below checks newest-first
			// ordering.
			Save(older);
			Save(newer);

			Assert.Equal(new[] { newer.ServiceIdentifier, older.ServiceIdentifier }, Database.GetSortedMatchesCache().Select(m => m.ServiceIdentifier));

			// Loading by PSK rebuilds the whole AuthoritativeMatch: board state, entries, host,
			// status, scene and the local-only flag.
			var loaded = Database.GetAuthMatchFromDBMatchWithPSK(older.ServiceIdentifier);
			Assert.Equal(ArchiveTests.Fingerprint(older.Match), ArchiveTests.Fingerprint(loaded.Match));
			Assert.Equal(Entries(older), Entries(loaded));
			Assert.Equal(older.HostMatchEntry.User.ServiceIdentifier, loaded.HostMatchEntry.User.ServiceIdentifier);
			Assert.Equal(MatchStatus.InProgress, loaded.MatchStatus);
			Assert.Equal(MatchSceneName.Pub, loaded.SceneName);
			Assert.True(loaded.IsMatchOnlyLocal);

			Database.DelayedDeleteSavedAuthMatch(older);
			// The delete is delayed, so frames run, at most 10, until the row is gone; the resume
			// list then drops it as well.
			Assert.True(EngineLoop.RunUntil(() => !Database.MatchExistsWithPSK(older.ServiceIdentifier), 10));
			Assert.Equal(new[] { newer.ServiceIdentifier }, Database.GetSortedMatchesCache().Select(m => m.ServiceIdentifier));
		}

		[Fact]
		public void AMatchDeletedWhileItsSaveIsStillQueuedStaysDeleted()
		{
			Database.UpdateDatabaseIfNecessary();
			var authMatch = OfflineMatchInProgress(new Random());

			Database.UpdateDBWithAuthoritativeMatch(authMatch);
			// The delete is queued straight after the save, before the save's worker has finished.
			// Once IO is idle and ten more frames have run, the match must still be absent.
			Database.DelayedDeleteSavedAuthMatch(authMatch);
			Assert.True(EngineLoop.RunUntil(() => {
				Thread.Sleep(1);
				return !Database.WaitingOnDatabaseIO() && !Database.WaitingOnDatabaseSaveIO();
			}, 5000));
			EngineLoop.RunFrames(10);

			Assert.False(Database.MatchExistsWithPSK(authMatch.ServiceIdentifier));
		}

		[Fact]
		public void SavingAMatchAgainUpdatesItsRows()
		{
			var random = new Random();
			Database.UpdateDatabaseIfNecessary();
			var authMatch = OfflineMatchInProgress(random);
			Save(authMatch);
			MatchPlayer.Step(authMatch.Match, random);
			authMatch.MatchStatus = MatchStatus.Complete;
			Save(authMatch);

			// The second save updates the same match rather than adding one: one match row, and
			// two player rows and two user rows for the host and the computer seat.
			Assert.Single(Database.AllDBMatches());
			Assert.Equal(2, Database.matchPlayerManager.GetAll().Count);
			Assert.Equal(2, Database.userManager.GetAll().Count);
			Assert.Equal(ArchiveTests.Fingerprint(authMatch.Match), ArchiveTests.Fingerprint(Database.GetAuthMatchFromDBMatchWithPSK(authMatch.ServiceIdentifier).Match));
			// a finished match is no longer offered to resume
			Assert.Empty(Database.GetSortedMatchesCache());
		}
	}

	public class DatabaseUpgradeTests : DatabaseTestBase
	{
		[Fact]
		public void FirstOpenCreatesTheDatabaseAtTheLatestVersion()
		{
			Database.UpdateDatabaseIfNecessary();
			Database.ResetDatabaseIfOutOfDate();

			Assert.Equal(DatabaseManagerBehavior.LatestDatabaseVersion, StoredVersion());
			var tables = Database.Query<VersionUpgradeManager.Table>("SELECT name FROM sqlite_master WHERE type = 'table'").Select(t => t.name);
			// An ordinal sort keeps the comparison independent of culture and of the order in
			// which sqlite_master returns rows.
			Assert.Equal(new[] { "DBMatch", "DBMatchMessage", "DBMatchPlayer", "DBMessage", "DBMetadata", "DBUser" }, tables.OrderBy(t => t, StringComparer.Ordinal));

			// the next start finds it up to date
			Database.UpdateDatabaseIfNecessary();
			// Together with the assertion above, this passes only while LatestDatabaseVersion is
			// 7, so a new schema version means updating the literal 7 across these tests.
			Assert.Equal(7, StoredVersion());
		}

		/// <summary>
		/// A new file holds the version-1 tables until the upgrade runs: the layout the game shipped.
		/// </summary>
		private static void InsertVersion1Rows()
		{
			var created = new DateTime(2016, 3, 1, 12, 0, 0);
			// Rows go straight into the version-1 tables before any upgrade. The user u1, the
			// player p1 and the match m1 refer to one another by these keys, which the tests below
			// look up.
			Database.Execute("INSERT INTO DBUser (psk, created, username) VALUES (?, ?, ?)", "u1", created, "Ann");
			Database.Execute("INSERT INTO DBMatchPlayer (psk, created, playeraitype, playercolor, userpsk, displayname, matchpsk) VALUES (?, ?, ?, ?, ?, ?, ?)",
				"p1", created, AIType.NotAI, PlayerColor.Green, "u1", "Ann", "m1");
			Database.Execute("INSERT INTO DBMatch (psk, created, ruleversion, numberplayers, matchstatus, creatoruserpsk, matchplayer1psk, ismatchonlylocal) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
				"m1", created, 1, 2, MatchStatus.InProgress, "u1", "p1", true);
		}

		[Fact]
		public void AVersion1DatabaseUpgradesKeepingItsRows()
		{
			InsertVersion1Rows();

			Database.UpdateDatabaseIfNecessary();

			Assert.Equal(7, StoredVersion());
			Assert.Equal("Ann", Database.userManager.GetBySurrogateKey("u1").username);
			var player = Database.matchPlayerManager.GetBySurrogateKey("p1");
			// Columns added by later versions come back as defaults on the old rows: 0 for the
			// player's difficulty, null deck data, and 0 for the match scene.
			Assert.Equal(new object[] { "u1", "m1", (int)PlayerColor.Green, 0, null }, new object[] { player.userpsk, player.matchpsk, player.playercolor, player.playeraidifficulty, player.deckdata });
			var match = Database.DBMatchWithPsk("m1");
			Assert.Equal(new object[] { 1, "p1", (int)MatchStatus.InProgress, 0 }, new object[] { match.ruleversion, match.matchplayer1psk, match.matchstatus, match.scenename });
		}

		[Fact]
		public void StartUpClearsADatabaseHoldingMatchesOfAnOlderVersion()
		{
			InsertVersion1Rows();

			Database.UpdateDatabaseIfNecessary();
			// The upgraded match row still carries rule version 1, and the reset then empties
			// matches, players and users while the schema stays at version 7.
			Database.ResetDatabaseIfOutOfDate();

			Assert.Empty(Database.AllDBMatches());
			Assert.Empty(Database.matchPlayerManager.GetAll());
			Assert.Empty(Database.userManager.GetAll());
			Assert.Equal(7, StoredVersion());
		}
	}

	public class MessageFlagTests : DatabaseTestBase
	{
		private static MatchMessage Message(string matchId, User from)
		{
			return new MatchMessage { ServiceIdentifier = Guid.NewGuid().ToString(), MatchServiceIdentifier = matchId, FromUserServiceIdentifier = from.ServiceIdentifier, Created = DateTime.UtcNow, Message = "hello" };
		}

		[Fact]
		public void LobbyAndMatchMessagesAreNewUntilSeen()
		{
			Database.UpdateDatabaseIfNecessary();
			LogIn("ann");
			var bob = new User { Username = "bob", ServiceIdentifier = Guid.NewGuid().ToString() };
			var lobbyMessage = Message("lobby match", bob);
			var matchMessage = Message("match in progress", bob);

			// A message counts as new until SaveMatchMessageIfNew stores it; storing one message
			// leaves a different message, here for another match, still new.
			Assert.True(Database.IsMatchMessageNew(lobbyMessage));
			Database.SaveMatchMessageIfNew(lobbyMessage);
			Assert.False(Database.IsMatchMessageNew(lobbyMessage));
			Assert.True(Database.IsMatchMessageNew(matchMessage));

			Database.SaveMatchMessageIfNew(matchMessage);
			// A later message for the same match is new again, even though that match already has
			// a stored message.
			var nextMessage = Message("match in progress", bob);
			Assert.True(Database.IsMatchMessageNew(nextMessage));
			Database.SaveMatchMessageIfNew(nextMessage);
			Assert.False(Database.IsMatchMessageNew(nextMessage));
			Assert.False(Database.IsMatchMessageNew(lobbyMessage));
		}

		[Fact]
		public void TheDirectMessageCullDeletesOnlyMessagesOlderThanTheNewestHundred()
		{
			Database.UpdateDatabaseIfNecessary();
			var ann = LogIn("ann");
			var bob = new User { Username = "bob", ServiceIdentifier = Guid.NewGuid().ToString() };
			var cat = new User { Username = "cat", ServiceIdentifier = Guid.NewGuid().ToString() };
			var start = new DateTime(2016, 5, 1, 9, 0, 0, DateTimeKind.Utc);
			var messages = new List<DirectMessage>();
			// 130 messages alternate between the logged-in user and the second user, created 10 to
			// 139 seconds after start. The third user's five are created 0 to 4 seconds after
			// start, so they are older than all of those.
			for (int i = 0; i < 130; i++) {
				var fromAnn = i % 2 == 0;
				messages.Add(new DirectMessage { ServiceIdentifier = "bob" + i, Created = start.AddSeconds(10 + i), Message = "m" + i,
					FromUserServiceIdentifier = fromAnn ? ann.ServiceIdentifier : bob.ServiceIdentifier, ToUserServiceIdentifier = fromAnn ? bob.ServiceIdentifier : ann.ServiceIdentifier });
			}
			for (int i = 0; i < 5; i++) {
				messages.Add(new DirectMessage { ServiceIdentifier = "cat" + i, Created = start.AddSeconds(i), Message = "c" + i,
					FromUserServiceIdentifier = cat.ServiceIdentifier, ToUserServiceIdentifier = ann.ServiceIdentifier });
			}
			Database.SaveDirectMessages(messages);

			Database.CullDirectMessagesForUser(ann);

			// The first conversation keeps ids 30 to 129, its newest 100 in creation order, and
			// loses ids 0 to 29. The third user's five older messages all stay, so the hundred is
			// counted per conversation.
			Assert.Equal(Enumerable.Range(30, 100).Select(i => "bob" + i), Database.GetDirectMessagesBetweenUsers(ann, bob).Select(m => m.ServiceIdentifier));
			Assert.Equal(5, Database.GetDirectMessagesBetweenUsers(ann, cat).Count);
		}
	}

	public class DatabaseResetTests : DatabaseTestBase
	{
		[Fact]
		public void OptionsResetEmptiesSavedGamesUsersAndMessages()
		{
			Database.UpdateDatabaseIfNecessary();
			var ann = LogIn("ann");
			// A saved match, a direct message and a match message give the reset something to
			// clear in each store.
			var authMatch = OfflineMatchInProgress(new Random());
			Save(authMatch);
			Assert.Single(Database.GetSortedMatchesCache());
			var bob = new User { Username = "bob", ServiceIdentifier = Guid.NewGuid().ToString() };
			Database.SaveDirectMessage(new DirectMessage { ServiceIdentifier = "d1", Created = DateTime.UtcNow, Message = "hi", FromUserServiceIdentifier = bob.ServiceIdentifier, ToUserServiceIdentifier = ann.ServiceIdentifier });
			var matchMessage = new MatchMessage { ServiceIdentifier = "mm1", MatchServiceIdentifier = authMatch.ServiceIdentifier, FromUserServiceIdentifier = bob.ServiceIdentifier, Created = DateTime.UtcNow };
			Database.SaveMatchMessageIfNew(matchMessage);

			Database.TryResetDatabase();

			Assert.Empty(Database.GetSortedMatchesCache());
			Assert.Empty(Database.AllDBMatches());
			Assert.Empty(Database.matchPlayerManager.GetAll());
			Assert.Empty(Database.userManager.GetAll());
			Assert.Empty(Database.GetDirectMessagesBetweenUsers(ann, bob));
			// After the reset the match message counts as new again, since its stored copy is
			// gone.
			Assert.True(Database.IsMatchMessageNew(matchMessage));
			// the tables and the schema version stay
			Assert.Equal(7, StoredVersion());
		}
	}
}
