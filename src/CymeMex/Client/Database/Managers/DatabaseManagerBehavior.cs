/*
 * Acts as a Unity singleton that owns the SimpleSQL database and fronts the data managers for
 * users, matches, match players, version upgrades, direct messages and match messages. Saving a
 * match is a two-stage pipeline driven by Update: a queued job turns an AuthoritativeMatch into a
 * DBMatch, then a second job writes it, one save at a time. Reads go through the match manager and
 * are turned back into AuthoritativeMatch objects; uncompleted offline matches are cached, and
 * match writes and deletes mark that cache stale. Match and deck payloads become UTF-8 JSON bytes
 * through one shared converter, and message methods pass user identifiers on to the message
 * managers.
 */
using LitJson;
using CymeMex.Client.Database.Managers;
using CymeMex.Client.Database.Models;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using SimpleSQL;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using System.Collections;

namespace CymeMex.Client.Database.Managers
{
	/// <summary>
	/// Each data manager gets this component as its SQLDelegate, and Execute here runs against the
	/// same SimpleSQLManager.
	/// </summary>
	public class DatabaseManagerBehavior : SimpleSQLManager
	{
		/// <summary>
		/// Set only by Spawn, so it stays null until Instance is first read.
		/// </summary>
		private static DatabaseManagerBehavior instance;
		
		/// <summary>
		/// GetIsDatabaseOutOfDate compares every stored DBMatch.ruleversion to this; one mismatch
		/// triggers a full reset.
		/// </summary>
		public static int LatestDatabaseVersion = 7;

		/// <summary>
		/// Holds only uncompleted offline matches; filled by ReloadCachedAuthoritativeMatches.
		/// </summary>
		private List<AuthoritativeMatch> cachedAuthoritativeMatches;
		
		/// <summary>
		/// Conversion jobs; Update works only on the head, and only while no save job is pending.
		/// </summary>
		private List<ThreadedDatabaseOperation> serializingJobList;
		/// <summary>
		/// Save jobs; Update adds one only when this list is empty, so it holds at most one from
		/// that path.
		/// </summary>
		private List<ThreadedDatabaseOperation> savingJobList;
		/// <summary>
		/// Shared by all four serialize and deserialize methods.
		/// </summary>
		private static CymeMex.Models.v1.ArchivableSerializationConverter Converter = new CymeMex.Models.v1.ArchivableSerializationConverter();
		
		public MatchPlayerDataManager matchPlayerManager;
		public MatchDataManager matchManager;
		public UserDataManager userManager;
		public VersionUpgradeManager versionUpgradeManager;

		private MessageDataManager messageDataManager;
		private MatchMessageDataManager matchMessageDataManager;

		public static DatabaseManagerBehavior Instance
		{
			get
			{
				if (instance == null)
				{
					DatabaseManagerBehavior.Spawn ();
				}
				return instance;
			}
		}

		static private void Spawn()
		{
			var behaviorGO = (GameObject)GameObject.Instantiate (Resources.Load ("Prefabs/DatabaseManagerBehavior"), Vector3.zero, Quaternion.identity);
			// Keeps the object, with its job queues and cache, alive across scene loads.
			DontDestroyOnLoad (behaviorGO);
			instance = behaviorGO.GetComponent<DatabaseManagerBehavior> ();
		}

		public bool CacheIsOutOfDate { get; internal set;}
		public ReadOnlyCollection<AuthoritativeMatch> CachedAuthoritativeMatches
		{
			get
			{
				// A reload assigns a new list, so read-only wrappers handed out earlier keep
				// viewing the old contents.
				if (cachedAuthoritativeMatches == null || this.CacheIsOutOfDate == true)
				{
					this.ReloadCachedAuthoritativeMatches ();
				}
				return this.cachedAuthoritativeMatches.AsReadOnly ();
			}
		}

		public void Awake()
		{
			userManager = new UserDataManager ();
			userManager.SQLDelegate = this;

			matchManager = new MatchDataManager ();
			matchManager.SQLDelegate = this;

			matchPlayerManager = new MatchPlayerDataManager ();
			matchPlayerManager.SQLDelegate = this;

			versionUpgradeManager = new VersionUpgradeManager ();
			versionUpgradeManager.SQLDelegate = this;

			messageDataManager = new MessageDataManager ();
			messageDataManager.SQLDelegate = this;

			matchMessageDataManager = new MatchMessageDataManager ();
			matchMessageDataManager.SQLDelegate = this;

			// Update reads both counts without a null check, so the lists must exist before the
			// first frame; Unity runs Awake first.
			this.serializingJobList = new List<ThreadedDatabaseOperation>();
			this.savingJobList = new List<ThreadedDatabaseOperation>();

			// The shipped database asset held the version-1 tables; a new database file gets them
			// here, and UpdateDatabaseIfNecessary upgrades it from there.
			foreach (var createTable in DBBaseTables.Version1)
			{
				Execute (createTable);
			}
		}

		/// <summary>
		/// Counts only conversion jobs; pending saves are reported by WaitingOnDatabaseSaveIO.
		/// </summary>
		public bool WaitingOnDatabaseIO()
		{
			return (this.serializingJobList.Count > 0);
		}

		public bool WaitingOnDatabaseSaveIO()
		{
			return (this.savingJobList.Count > 0);
		}

		/// <summary>
		/// Yields one frame at a time until the save list empties; queued conversion jobs are not
		/// waited on.
		/// </summary>
		public IEnumerator WaitOnDatabaseSaveIO()
		{
			while (this.WaitingOnDatabaseSaveIO ())
			{
				yield return null;
			}
		}
		
		public void Update()
		{

			// Blocking conversion while a save is pending keeps saves strictly one after another,
			// in queue order.
			if(this.serializingJobList.Count > 0 && this.savingJobList.Count == 0)
			{
				var job = this.serializingJobList[0];
				if(job.HasStarted == false)
				{
					// Started on the first frame the job is at the head; later frames poll IsDone.
					job.Start ();
				}
				else if(job.IsDone == true)
				{
					// Removed before the exception check, so a failed job does not block the
					// queue; its error is rethrown wrapped.
					this.serializingJobList.Remove (job);

					if(job.thrownException != null)
					{
						throw new System.Exception("Threaded Serialize Exception", job.thrownException);
					}

					// Pairs the converted DBMatch with the original AuthoritativeMatch held in
					// job.obj so the save can use both.
					var matchPair = new KeyValuePair<DBMatch, AuthoritativeMatch>(job.serializedMatch, (AuthoritativeMatch)job.obj);
					Action<KeyValuePair<DBMatch, AuthoritativeMatch>> sqlAction = (kvp) => 
					{
						this.matchManager.SaveDBMatchWithAuthMatchKVP(kvp);
					};
					var saveJob = new ThreadedDatabaseOperation(sqlAction, matchPair);
					this.savingJobList.Add (saveJob);
						// Started at once rather than on the next frame.
						saveJob.Start ();
				}
			}
			else if(this.savingJobList.Count > 0)
			{
				var job = this.savingJobList[0];
				if(job.IsDone == true)
				{
					this.savingJobList.Remove (job);
					// Set before the exception check, so the cache is marked stale even when the
					// save threw.
					this.CacheIsOutOfDate = true;

					if(job.thrownException != null)
					{
						throw new System.Exception("Threaded Save Exception", job.thrownException);
					}
				}
			}
		}
		
		/// <summary>
		/// Decodes the bytes as UTF-8 JSON and reads them back through the converter; inverse of
		/// SerializeMatch, as DeserializeDeck is of SerializeDeck.
		/// </summary>
		public Match DeserializeMatch(byte[] match)
		{
			var reader = new JsonReader (Encoding.UTF8.GetString(match));
			return Converter.ConvertFromJsonToObject<Match> (reader);
		}
		
		public byte[] SerializeMatch(Match match)
		{
			var writer = new JsonWriter ();
			Converter.WriteFromObjectToJson (match, writer);
			return Encoding.UTF8.GetBytes (writer.ToString ());
		}
		
		public IFiniteDeck DeserializeDeck(byte[] deck)
		{
			var reader = new JsonReader (Encoding.UTF8.GetString(deck));
			return Converter.ConvertFromJsonToObject<IFiniteDeck> (reader);
		}
		
		public byte[] SerializeDeck(IFiniteDeck deck)
		{
			var writer = new JsonWriter ();
			Converter.WriteFromObjectToJson (deck, writer);
			return Encoding.UTF8.GetBytes (writer.ToString ());
		}
		
		/// <summary>
		/// Clears the tables of five managers but not the version upgrade manager; if one delete
		/// throws, the later ones are skipped and TryResetDatabase reruns the whole sequence.
		/// </summary>
		private void ResetDatabase()
		{
			matchManager.DeleteAll();
			userManager.DeleteAll();
			matchPlayerManager.DeleteAll();
			messageDataManager.DeleteAll();
			matchMessageDataManager.DeleteAll ();
			this.CacheIsOutOfDate = true;
		}

		public void ResetDatabaseIfOutOfDate()
		{
			if(GetIsDatabaseOutOfDate())
			{
				TryResetDatabase();
				this.CacheIsOutOfDate = true;
			}
		}

		public void UpdateDatabaseIfNecessary()
		{
			versionUpgradeManager.UpdateDatabase ();
		}
		
		/// <summary>
		/// Up to three attempts 100 ms apart; after three failures the last exception is rethrown,
		/// having slept 200 ms in total. Thread.Sleep blocks the calling thread.
		/// </summary>
		public void TryResetDatabase()
		{
			var numberAttempts = 3;
			var tryCount = 0;
			const int MILLISECONDS_TO_WAIT = 100;
			while(true)
			{
				try
				{
					ResetDatabase();
					break;
				}
				catch(Exception e)
				{
					tryCount++;
					LogHelper.Log("Problem resetting DB: " + e + ". Try " + tryCount);
					if(tryCount >= numberAttempts)
					{
						LogHelper.Log("Giving up...");
						throw;
					}
					Thread.Sleep(MILLISECONDS_TO_WAIT);
				}
			}
		}
		/// <summary>
		/// An empty table returns false. A single match with ruleversion 6 against version 7 is
		/// enough to return true.
		/// </summary>
		private bool GetIsDatabaseOutOfDate()
		{
			bool outOfDate = false;
			
			var fromDb = AllDBMatches();
			
			foreach(var dbMatch in fromDb)
			{
				if(dbMatch.ruleversion != LatestDatabaseVersion)
				{
					outOfDate = true;
					break;
				}
			}
			
			return outOfDate;
		}
		
		public DBMatch DBMatchWithPsk(string psk)
		{
			return matchManager.GetBySurrogateKey (psk);
		}
		
		public List<DBMatch> AllDBMatches()
		{
			return matchManager.GetAll ();
		}

		/// <summary>
		/// Same filter as GetAllUncompletedOfflineAuthMatches, but it counts without converting any
		/// match.
		/// </summary>
		public int GetNumUncompletedOfflineMatches()
		{
			return SafeLinq.Count (AllDBMatches (), new Func<DBMatch, bool>(x => x.ismatchonlylocal == true && x.matchstatus != (short)MatchStatus.Complete && x.matchstatus != (short)MatchStatus.Cancelled));
		}

		public List<AuthoritativeMatch> GetAllUncompletedOfflineAuthMatches()
		{
			var authMatches = new List<AuthoritativeMatch> ();
			var allMatches = AllDBMatches () ;
			foreach(var match in allMatches)
			{
				if(match.matchstatus != (short)MatchStatus.Complete && match.matchstatus != (short)MatchStatus.Cancelled && match.ismatchonlylocal == true)
				{
					var authMatch = AuthoritativeMatchFromDBMatch (match);
					authMatches.Add (authMatch);
				}
			}
			return authMatches;
		}

		/// <summary>
		/// Online counterpart of the offline query: same status filter, with ismatchonlylocal
		/// false.
		/// </summary>
		public List<AuthoritativeMatch> GetAllUncompletedOnlineAuthMatches()
		{
			var authMatches = new List<AuthoritativeMatch> ();
			var allMatches = AllDBMatches () ;
			foreach(var match in allMatches)
			{
				if(match.matchstatus != (short)MatchStatus.Complete && match.matchstatus != (short)MatchStatus.Cancelled && match.ismatchonlylocal == false)
				{
					var authMatch = AuthoritativeMatchFromDBMatch (match);
					authMatches.Add (authMatch);
				}
			}
			return authMatches;
		}

		/// <summary>
		/// Builds identifiers only, copying psk into ServiceIdentifier without converting the full
		/// match.
		/// </summary>
		public List<IdentifiableMatch> GetAllUncompletedOnlineIdentifiableMatches()
		{
			var nonFinishedMatches = new List< IdentifiableMatch> ();
			var allMatches = AllDBMatches () ;
			foreach(var match in allMatches)
			{
				if(match.matchstatus != (short)MatchStatus.Complete && match.matchstatus != (short)MatchStatus.Cancelled && match.ismatchonlylocal == false)
				{
					var identMatch = new IdentifiableMatch ();
					identMatch.ServiceIdentifier = match.psk;
					nonFinishedMatches.Add (identMatch);
				}
			}
			return nonFinishedMatches;
		}

		/// <summary>
		/// Returns null when no row has this psk.
		/// </summary>
		public AuthoritativeMatch GetAuthMatchFromDBMatchWithPSK(string psk)
		{
			var dbMatch = DBMatchWithPsk (psk);
			if (dbMatch == null)
			{
				return null;
			}
			var authMatch = AuthoritativeMatchFromDBMatch (dbMatch);
			return authMatch;
		}
		public bool MatchExistsWithPSK (string psk)
		{
			var dbMatch = DBMatchWithPsk (psk);
			if (dbMatch == null)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		public void DeleteSavedAuthMatch(AuthoritativeMatch authMatch)
		{
			// Deletes right away, without waiting for queued saves as the delayed variant does.
			Execute ("DELETE FROM DBMatch WHERE psk = ?", new object[]{ authMatch.ServiceIdentifier });
			CacheIsOutOfDate = true;
		}

		public void DelayedDeleteSavedAuthMatch(AuthoritativeMatch authMatch)
		{
			StartCoroutine (DeleteMatchAfterDatabaseSaves (authMatch));
		}

		IEnumerator DeleteMatchAfterDatabaseSaves(AuthoritativeMatch authMatch)
		{
			// Waiting on both queues lets saves queued before the call finish first, so they
			// cannot re-insert the row after the delete.
			while(WaitingOnDatabaseIO() == true || WaitingOnDatabaseSaveIO() == true)
			{
				yield return null;
			}
			this.savingJobList.Clear ();
			Execute ("DELETE FROM DBMatch WHERE psk = ?", new object[]{ authMatch.ServiceIdentifier });
			CacheIsOutOfDate = true;
		}

		public void UpdateDBWithAuthoritativeMatch(AuthoritativeMatch authMatch)
		{
			// Only queues the conversion; it starts on a later Update. A cache read before the
			// save lands reloads from a database that lacks this change, and the flag is set again
			// when the save completes.
			var job = new ThreadedDatabaseOperation(new Func<AuthoritativeMatch, DBMatch>((match) => 
			{
				return this.matchManager.DBMatchFromAuthoritativeMatch(match);
			}), authMatch);
			this.serializingJobList.Add(job);
			CacheIsOutOfDate = true;
		}

		private AuthoritativeMatch AuthoritativeMatchFromDBMatch(DBMatch dbMatch)
		{
			return this.matchManager.AuthoritativeMatchFromDBMatch (dbMatch);
		}
		
		public void ReloadCachedAuthoritativeMatches()
		{
			this.cachedAuthoritativeMatches = this.GetAllUncompletedOfflineAuthMatches();
			CacheIsOutOfDate = false;
		}

		public List<AuthoritativeMatch> GetSortedMatchesCache()
		{
			// Sorts a copy, newest last action first: multiplying CompareTo by -1 reverses it, so
			// a match last played Tuesday comes before one from Monday.
			var matches = SafeLinq.ToList(this.CachedAuthoritativeMatches);
			matches.Sort (delegate(AuthoritativeMatch x, AuthoritativeMatch y) {
				return x.Match.LastActionDate().CompareTo(y.Match.LastActionDate())*-1;
			});
			return matches;
		}

		public string LastDirectMessageIndentifierForUser(User user)
		{
			return messageDataManager.GetLatestDirectMessageIndentifier (user.ServiceIdentifier);
		}

		public OrtusMessengerFriendInfo GetMessageInfoToUserFromUser(User toUser, User fromUser)
		{
			return messageDataManager.GetDirectMessageInfoToUserFromUser (toUser.ServiceIdentifier, fromUser.ServiceIdentifier);
		}

		public void DidReadMessagesToUserFromUser(User toUser, User fromUser)
		{
			messageDataManager.DidReadMessagesToUserFromUser (toUser.ServiceIdentifier, fromUser.ServiceIdentifier);
		}

		public void DidReadInviteMessagesToUserFromUser(User toUser, User fromUser)
		{
			messageDataManager.DidReadInviteMessagesToUserFromUser (toUser.ServiceIdentifier, fromUser.ServiceIdentifier);
		}

		public List<DirectMessage> GetDirectMessagesBetweenUsers(User toUser, User fromUser)
		{
			return messageDataManager.GetAllDirectMessagesBetweenUsers (toUser.ServiceIdentifier, fromUser.ServiceIdentifier);
		}

		/// <summary>
		/// Saves one message at a time through SaveDirectMessage.
		/// </summary>
		public void SaveDirectMessages(List<DirectMessage> messages)
		{
			for(int i = 0; i < messages.Count; i++)
			{
				SaveDirectMessage (messages [i]);
			}
		}

		public void SaveDirectMessage(DirectMessage message)
		{
			messageDataManager.SaveDirectMessage (message);
		}

		public void DeleteDirectMessagesToUserFromUser(User toUser, User fromUser)
		{
			messageDataManager.DeleteAllToUserFromUser (toUser.ServiceIdentifier, fromUser.ServiceIdentifier);
		}

		public void CullDirectMessagesForUser(User forUser)
		{
			messageDataManager.CullDirectMessagesForUser (forUser.ServiceIdentifier);
		}

		public bool IsMatchMessageNew(MatchMessage message)
		{
			// New when nothing is stored for this match and the logged-in user, or when the stored
			// psk differs from this message's identifier.
			var isNew = false;
			var currentMessage = this.GetMatchMessageByMatch (message.MatchServiceIdentifier);
			if(currentMessage == null 
			   || currentMessage.psk != message.ServiceIdentifier)
			{
				isNew = true;
			}
			return isNew;
		}

		DBMatchMessage GetMatchMessageByMatch (string matchID)
		{
			// Keyed by the logged-in user, so one must be set before match messages are checked.
			var currentUser = CymeMexSettings.Instance.LoggedInUser;
			return matchMessageDataManager.GetByUserAndMatch(currentUser.ServiceIdentifier, matchID);
		}

		public void SaveMatchMessageIfNew(MatchMessage message)
		{
			if(IsMatchMessageNew (message) == true)
			{
				this.SaveLatestMatchMessage (message);
			}
		}

		void SaveLatestMatchMessage(MatchMessage message)
		{
			var dbMessage = new DBMatchMessage ();
			dbMessage.psk = message.ServiceIdentifier;
			dbMessage.created = message.Created;
			dbMessage.matchpsk = message.MatchServiceIdentifier;
			dbMessage.frompsk = message.FromUserServiceIdentifier;
			// The recipient is always the logged-in user, matching the key GetMatchMessageByMatch
			// looks up.
			var toUser = CymeMexSettings.Instance.LoggedInUser;
			dbMessage.topsk = toUser.ServiceIdentifier;
			matchMessageDataManager.Save (dbMessage);
		}
    }
}
