/*
 * Persists matches as single DBMatch rows and converts between those rows and AuthoritativeMatch
 * objects. Each row has six player slots that hold DBMatchPlayer psks, plus the creator's user
 * psk, so the conversions go through MatchPlayerDataManager to find or write the player rows. Save
 * is an upsert keyed on psk. SaveDBMatchWithAuthMatchKVP writes the player rows first and the
 * match row last, so each slot it fills refers to a row that is already stored. The conversion and
 * sync methods cast SQLDelegate to DatabaseManagerBehavior, so the delegate must be that type or
 * the cast throws.
 */
using System;
using System.Collections.Generic;
using CymeMex.Client.Database.Models;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Models.DTO.v1;
using SimpleSQL;

namespace CymeMex.Client.Database.Managers
{
    public class MatchDataManager : IDataManager<DBMatch>
    {
        public MatchDataManager()
        {

        }

        /// <summary>
        /// The query methods and Save run their SQL through this; the constructor does not assign
        /// it, so it must be set before they are called.
        /// </summary>
        public SimpleSQLManager SQLDelegate { get; set; }

        public List<DBMatch> GetAll()
        {
            return SQLDelegate.Query<DBMatch>("SELECT * FROM DBMatch");
        }

        public void DeleteAll()
        {
            SQLDelegate.Execute("DELETE FROM DBMatch");
        }

        /// <summary>
        /// Returns the first row with this psk, or null when none matches; Save relies on that null
        /// to choose the insert branch.
        /// </summary>
        public DBMatch GetBySurrogateKey(string psk)
        {
            var dbMatchList = SQLDelegate.Query<DBMatch>("SELECT * FROM DBMatch WHERE psk = ?", psk);
			return SafeLinq.FirstOrDefault<DBMatch>(dbMatchList, null);
        }

        public void Save(DBMatch dbMatch)
        {
            // The flag is true when no row exists yet, so it selects the insert branch; a null psk
            // also finds nothing and lands there.
            var isInsert = (GetBySurrogateKey(dbMatch.psk) == null);
			if(isInsert)
			{
				//insert new
				if(dbMatch.psk == null)
				{
					// A generated key and a UTC creation time are set only for rows that arrive
					// without a psk; a new row that already has a psk keeps whatever created value
					// it carries.
					dbMatch.psk = GUIDGenerator.NewGuid();
					dbMatch.created = DateTime.UtcNow;
				}
				// The sixteen placeholders bind in the order of the column list, so a column added
				// here needs its value added at the same position in the argument list.
				SQLDelegate.Execute ("INSERT INTO DBMatch(\n                    psk,\n\t\t\t\t\tcreated,ruleversion,\n\t\t\t\t\tnumberplayers,creatoruserpsk,\n\t\t\t\t\tmatchdata,matchplayer1psk,\n\t\t\t\t\tmatchplayer2psk,matchplayer3psk,\n\t\t\t\t\tmatchplayer4psk,matchplayer5psk,\n\t\t\t\t\tmatchplayer6psk,ismatchonlylocal,\n\t\t\t\t\twinneruserpsk,matchstatus,scenename\n                ) VALUES(\n                    ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?\n                )",
					dbMatch.psk,
					dbMatch.created,
					dbMatch.ruleversion,
					dbMatch.numberplayers,
					dbMatch.creatoruserpsk,
					dbMatch.matchdata,
					dbMatch.matchplayer1psk,
					dbMatch.matchplayer2psk,
					dbMatch.matchplayer3psk,
					dbMatch.matchplayer4psk,
					dbMatch.matchplayer5psk,
					dbMatch.matchplayer6psk,
					dbMatch.ismatchonlylocal,
					dbMatch.winneruserpsk,
					dbMatch.matchstatus,
					dbMatch.scenename
				);
			}else{
				// Overwrites every column, created included, with the object's current values; psk
				// is bound last to fill the WHERE placeholder.
				SQLDelegate.Execute("UPDATE DBMatch SET created=?,ruleversion=?,numberplayers=?,creatoruserpsk=?,matchdata=?,matchplayer1psk=?,matchplayer2psk=?,matchplayer3psk=?,matchplayer4psk=?,matchplayer5psk=?,matchplayer6psk=?,ismatchonlylocal=?,winneruserpsk=?,matchstatus=?,scenename=? WHERE psk=?",
					dbMatch.created,
					dbMatch.ruleversion,
					dbMatch.numberplayers,
					dbMatch.creatoruserpsk,
					dbMatch.matchdata,
					dbMatch.matchplayer1psk,
					dbMatch.matchplayer2psk,
					dbMatch.matchplayer3psk,
					dbMatch.matchplayer4psk,
					dbMatch.matchplayer5psk,
					dbMatch.matchplayer6psk,
					dbMatch.ismatchonlylocal,
					dbMatch.winneruserpsk,
					dbMatch.matchstatus,
					dbMatch.scenename,
					dbMatch.psk
				   );
			}
        }

        public void Delete(DBMatch dbMatch)
        {
            SQLDelegate.Execute("DELETE FROM DBMatch WHERE psk = ?", dbMatch.psk);
        }

		/// <summary>
		/// Builds the in-memory match from a row: matchdata is deserialized, and the shorts stored
		/// for status and scene are cast back to their enums.
		/// </summary>
		public AuthoritativeMatch AuthoritativeMatchFromDBMatch(DBMatch dbMatch)
		{
				AuthoritativeMatch authMatch = new AuthoritativeMatch();
				authMatch.ServiceIdentifier = dbMatch.psk;
                authMatch.IsMatchOnlyLocal = dbMatch.ismatchonlylocal;
				authMatch.WinningPlayerServiceIdentifier = dbMatch.winneruserpsk;
				// Deserializing here and the player lookups below go through the shared
				// DatabaseManagerBehavior.Instance rather than through SQLDelegate.
				authMatch.Match = DatabaseManagerBehavior.Instance.DeserializeMatch(dbMatch.matchdata);

				authMatch.NumberOfPlayers = dbMatch.numberplayers;
				authMatch.MatchStatus = (MatchStatus)dbMatch.matchstatus;
				authMatch.SceneName = (MatchSceneName)dbMatch.scenename;

				List<PlayerMatchEntry> pmeList = new List<PlayerMatchEntry> ();
				// Slots are read in order 1 to 6, and empty slots or psks with no player row are
				// skipped, so the list is compacted. For example, slots 1 and 3 filled with slot 2
				// empty give a two-entry list whose second entry came from slot 3.
				foreach (string psk in new List<string>{ dbMatch.matchplayer1psk, dbMatch.matchplayer2psk, dbMatch.matchplayer3psk, dbMatch.matchplayer4psk, dbMatch.matchplayer5psk, dbMatch.matchplayer6psk }) 
				{
					if (!String.IsNullOrEmpty (psk)) 
					{
					var pme = DatabaseManagerBehavior.Instance.matchPlayerManager.PlayerMatchEntryFromPlayerMatchPSK (psk);
						if (pme != null)
						{
							pmeList.Add (pme);
						}
					}
				}
				authMatch.PlayerMatchEntries = pmeList;
			    // The host is the first entry whose user identifier equals creatoruserpsk;
			    // List.Find returns null when none does, for instance when the creator's slot was
			    // skipped above.
			    authMatch.HostMatchEntry = pmeList.Find(x => x.User.ServiceIdentifier.Equals(dbMatch.creatoruserpsk));
				return authMatch;
		}

		/// <summary>
		/// Builds a row from the in-memory match without writing anything. Slots are filled only
		/// from DBMatchPlayer rows that already exist for this match and user; an entry with no
		/// such row leaves its slot null. The created field is not assigned here.
		/// </summary>
		public DBMatch DBMatchFromAuthoritativeMatch(AuthoritativeMatch authMatch)
		{
			DBMatch dbMatch = new DBMatch();
			dbMatch.psk = authMatch.ServiceIdentifier;
			// The row is stamped with the latest database version rather than a version taken from
			// the match.
			dbMatch.ruleversion = DatabaseManagerBehavior.LatestDatabaseVersion;
            dbMatch.ismatchonlylocal = authMatch.IsMatchOnlyLocal; 
			// Throws InvalidCastException if SQLDelegate is any other kind of SimpleSQLManager.
			var databaseManager = (DatabaseManagerBehavior)SQLDelegate;
			dbMatch.matchdata = databaseManager.SerializeMatch(authMatch.Match);
			dbMatch.numberplayers = authMatch.NumberOfPlayers;
			dbMatch.matchstatus = (short)authMatch.MatchStatus;
			dbMatch.scenename = (short)authMatch.SceneName;


			dbMatch.winneruserpsk = authMatch.WinningPlayerServiceIdentifier;
			
			var matchPlayerManager = databaseManager.matchPlayerManager;
			var pmeList = authMatch.PlayerMatchEntries; //We need this to refer to the host.
			// Only the first six entries are mapped; entries past the sixth have no slot and are
			// dropped.
			var pmeCount = pmeList.Count;
			
			DBMatchPlayer dbMatchPlayerFromPME; //We use this later to refer to the host user psk. The host is also one of the match players.
			if(pmeCount > 0)
			{
				// Each block below repeats this for one index: look up the player row, put its psk
				// in the matching slot, and take its userpsk as creatoruserpsk when the entry is
				// the host. HostMatchEntry is dereferenced whenever a row is found, so it must be
				// non-null then.
				dbMatchPlayerFromPME = matchPlayerManager.MatchPlayerWithMatchAndUserPsk(authMatch.ServiceIdentifier, pmeList[0].User.ServiceIdentifier);
				if(dbMatchPlayerFromPME != null)
				{
					dbMatch.matchplayer1psk = dbMatchPlayerFromPME.psk;
					if(pmeList[0].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}
			}	
			if(pmeCount > 1)
			{
				dbMatchPlayerFromPME = matchPlayerManager.MatchPlayerWithMatchAndUserPsk(authMatch.ServiceIdentifier, pmeList[1].User.ServiceIdentifier);
				if(dbMatchPlayerFromPME != null)
				{
					dbMatch.matchplayer2psk = dbMatchPlayerFromPME.psk;
					if(pmeList[1].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}
			}	
			if(pmeCount > 2)
			{
			   	dbMatchPlayerFromPME = matchPlayerManager.MatchPlayerWithMatchAndUserPsk(authMatch.ServiceIdentifier, pmeList[2].User.ServiceIdentifier);
				if(dbMatchPlayerFromPME != null)
				{
					dbMatch.matchplayer3psk = dbMatchPlayerFromPME.psk;
					if(pmeList[2].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}
			}	
			if(pmeCount > 3)
			{
			   	dbMatchPlayerFromPME = matchPlayerManager.MatchPlayerWithMatchAndUserPsk(authMatch.ServiceIdentifier, pmeList[3].User.ServiceIdentifier);
				if(dbMatchPlayerFromPME != null)
				{
					dbMatch.matchplayer4psk = dbMatchPlayerFromPME.psk;
					if(pmeList[3].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}
			}	
			
			if(pmeCount > 4)
			{
			   	dbMatchPlayerFromPME = matchPlayerManager.MatchPlayerWithMatchAndUserPsk(authMatch.ServiceIdentifier, pmeList[4].User.ServiceIdentifier);
				if(dbMatchPlayerFromPME != null)
				{
					dbMatch.matchplayer5psk = dbMatchPlayerFromPME.psk;
					if(pmeList[4].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}
			}

			if(pmeCount > 5)
			{
			   	dbMatchPlayerFromPME = matchPlayerManager.MatchPlayerWithMatchAndUserPsk(authMatch.ServiceIdentifier, pmeList[5].User.ServiceIdentifier);
				if(dbMatchPlayerFromPME != null)
				{
					dbMatch.matchplayer6psk = dbMatchPlayerFromPME.psk;
					if(pmeList[5].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}
			}	
			return dbMatch;
		}

		/* Synchronizes states of DBMatchEntry and Dictionary of:
		   Key DBMatch corresponds to Value AuthorityMatch
		 */
		public void SaveDBMatchWithAuthMatchKVP(KeyValuePair<DBMatch, AuthoritativeMatch> kvp)
		{
				// The key row is changed in place and saved; only its player slots and
				// creatoruserpsk are set here, while matchdata, status and the other columns keep
				// the values the key already held.
				DBMatch dbMatch = kvp.Key;
				AuthoritativeMatch authMatch = kvp.Value;

				DatabaseManagerBehavior databaseManager = (DatabaseManagerBehavior)this.SQLDelegate;
				List<PlayerMatchEntry> pmeList = authMatch.PlayerMatchEntries; //We need this to refer to the host.
				MatchPlayerDataManager matchPlayerManager = databaseManager.matchPlayerManager;

				// Up to six entries are written; slots past the entry count keep whatever the key
				// row already held, and entries past the sixth are not written.
				int pmeCount = pmeList.Count;
				DBMatchPlayer dbMatchPlayerFromPME; //We use this later to refer to the host user psk. The host is also one of the match players.
				if(pmeCount > 0)
				{
					// Unlike the lookup in DBMatchFromAuthoritativeMatch, this upserts the player
					// row and its user, so a saved row with a psk comes back and the slot is
					// filled for each entry handled.
					dbMatchPlayerFromPME = matchPlayerManager.UpdateDBMatchPlayerFromDTOMatchAndPlayerMatchEntry(authMatch, pmeList[0]);
					dbMatch.matchplayer1psk = dbMatchPlayerFromPME.psk;
					if(pmeList[0].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}	
				if(pmeCount > 1)
				{
					dbMatchPlayerFromPME = matchPlayerManager.UpdateDBMatchPlayerFromDTOMatchAndPlayerMatchEntry(authMatch, pmeList[1]);
					dbMatch.matchplayer2psk = dbMatchPlayerFromPME.psk;
					if(pmeList[1].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}	
				if(pmeCount > 2)
				{
					dbMatchPlayerFromPME = matchPlayerManager.UpdateDBMatchPlayerFromDTOMatchAndPlayerMatchEntry(authMatch, pmeList[2]);
					dbMatch.matchplayer3psk = dbMatchPlayerFromPME.psk;
					if(pmeList[2].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}	
				if(pmeCount > 3)
				{
					dbMatchPlayerFromPME = matchPlayerManager.UpdateDBMatchPlayerFromDTOMatchAndPlayerMatchEntry(authMatch, pmeList[3]);
					dbMatch.matchplayer4psk = dbMatchPlayerFromPME.psk;
					if(pmeList[3].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}	
				
				if(pmeCount > 4)
				{
					dbMatchPlayerFromPME = matchPlayerManager.UpdateDBMatchPlayerFromDTOMatchAndPlayerMatchEntry(authMatch, pmeList[4]);
					dbMatch.matchplayer5psk = dbMatchPlayerFromPME.psk;
					if(pmeList[4].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}

				if(pmeCount > 5)
				{
					dbMatchPlayerFromPME = matchPlayerManager.UpdateDBMatchPlayerFromDTOMatchAndPlayerMatchEntry(authMatch, pmeList[5]);
					dbMatch.matchplayer6psk = dbMatchPlayerFromPME.psk;
					if(pmeList[5].User.ServiceIdentifier.Equals(authMatch.HostMatchEntry.User.ServiceIdentifier))
					{
						dbMatch.creatoruserpsk = dbMatchPlayerFromPME.userpsk;
					}
				}	
				// Runs after every player row has been saved, so the slot psks written here refer
				// to stored rows; Save then inserts or updates by the key's psk.
				Save(dbMatch);
		}
	}
}
