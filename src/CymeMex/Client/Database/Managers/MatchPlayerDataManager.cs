/*
 * Stores the per-match player rows that DBMatch slots point to and converts between those rows and
 * PlayerMatchEntry objects. Rows are found either by psk or by the match and user pair.
 * UpdateDBMatchPlayerFromDTOMatchAndPlayerMatchEntry upserts the user through UserDataManager,
 * then the player row, and returns it so MatchDataManager can put its psk in a slot;
 * PlayerMatchEntryFromPlayerMatchPSK rebuilds an entry from a stored row. Methods that handle
 * decks or reach other managers cast SQLDelegate to DatabaseManagerBehavior.
 */
using System.Collections.Generic;
using CymeMex.Client.Database.Models;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.v1;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using SimpleSQL;

namespace CymeMex.Client.Database.Managers
{
    public class MatchPlayerDataManager : IDataManager<DBMatchPlayer>
    {
        public MatchPlayerDataManager()
        {

        }

        /// <summary>
        /// Created lazily by GetInstance; that instance has no SQLDelegate until one is assigned.
        /// </summary>
        private static MatchPlayerDataManager instance = null;

        public SimpleSQLManager SQLDelegate { get; set; }

        public static MatchPlayerDataManager GetInstance()
        {
            if(instance == null)
            {
                instance = new MatchPlayerDataManager();
            }
            return instance;
        }

        public List<DBMatchPlayer> GetAll()
        {
            return SQLDelegate.Query<DBMatchPlayer>("SELECT * FROM DBMatchPlayer");
        }

        public void DeleteAll()
        {
            SQLDelegate.Execute("DELETE FROM DBMatchPlayer");
        }

        public DBMatchPlayer GetBySurrogateKey(string psk)
        {
            var dbMatchPlayerList = SQLDelegate.Query<DBMatchPlayer>("SELECT * FROM DBMatchPlayer WHERE psk = ?", psk);
			return SafeLinq.FirstOrDefault<DBMatchPlayer>(dbMatchPlayerList, null);
        }

        public void Save(DBMatchPlayer dbMatchPlayer)
        {
            // Upsert on psk: a psk with no row inserts, with a GUID generated when psk is null;
            // created is never set by this method.
            var isInsert = (GetBySurrogateKey(dbMatchPlayer.psk) == null);
			if(isInsert)
			{
				if(dbMatchPlayer.psk == null)
				{
					dbMatchPlayer.psk = GUIDGenerator.NewGuid();
				}
				SQLDelegate.Execute ("INSERT INTO DBMatchPlayer(\n                    psk,created,\n                    playeraitype,playeraidifficulty,playercolor,\n\t\t\t\t\tuserpsk,deckdata,displayname,\n\t\t\t\t\tmatchpsk\n                ) VALUES(\n                    ?, ?, ?, ?, ?, ?, ?, ?, ?\n                )",
					dbMatchPlayer.psk,
					dbMatchPlayer.created,
					dbMatchPlayer.playeraitype,
					dbMatchPlayer.playeraidifficulty,
					dbMatchPlayer.playercolor,
					dbMatchPlayer.userpsk,
					dbMatchPlayer.deckdata,
					dbMatchPlayer.displayname,
					dbMatchPlayer.matchpsk
				);
			}else{
				// The SET order differs from the insert's column order, and the arguments follow
				// the SET order with psk bound last for the WHERE clause.
				SQLDelegate.Execute("UPDATE DBMatchPlayer SET created=?,playeraitype=?,playeraidifficulty=?,userpsk=?,playercolor=?,matchpsk=?,deckdata=?,displayname=? WHERE psk= ?", dbMatchPlayer.created, dbMatchPlayer.playeraitype, dbMatchPlayer.playeraidifficulty, dbMatchPlayer.userpsk, dbMatchPlayer.playercolor, dbMatchPlayer.matchpsk, dbMatchPlayer.deckdata, dbMatchPlayer.displayname, dbMatchPlayer.psk);
			}
        }

        public void Delete(DBMatchPlayer dbMatchPlayer)
        {
            SQLDelegate.Execute("DELETE FROM DBMatchPlayer WHERE psk = ?", dbMatchPlayer.psk);
        }

		/// <summary>
		/// Lookup only: returns null when no row exists for the match and the entry's user, and
		/// never creates one.
		/// </summary>
		public DBMatchPlayer DBMatchPlayerFromDTOMatchAndPlayerMatchEntry(AuthoritativeMatch authMatch, PlayerMatchEntry entry)
		{
			DBMatchPlayer dbMatchPlayer; 
			dbMatchPlayer = MatchPlayerWithMatchAndUserPsk(authMatch.ServiceIdentifier, entry.User.ServiceIdentifier);
			return dbMatchPlayer;
		}

		public DBMatchPlayer UpdateDBMatchPlayerFromDTOMatchAndPlayerMatchEntry(AuthoritativeMatch authMatch, PlayerMatchEntry entry)
		{
			// Reuses the row for this match and user when one exists, so a second call for the
			// same entry updates that row instead of adding another.
			DBMatchPlayer dbMatchPlayer = MatchPlayerWithMatchAndUserPsk(authMatch.ServiceIdentifier, entry.User.ServiceIdentifier);
			if(dbMatchPlayer == null)
			{
				dbMatchPlayer = new DBMatchPlayer();
			}
			dbMatchPlayer.displayname = entry.User.Username;
			dbMatchPlayer.matchpsk = authMatch.ServiceIdentifier;
			dbMatchPlayer.playercolor = (int)entry.PlayerColor;
			dbMatchPlayer.playeraitype = (int)entry.PlayerAIType;
			dbMatchPlayer.playeraidifficulty = (int)entry.AIDifficulty;

			DatabaseManagerBehavior databaseManager = (DatabaseManagerBehavior)this.SQLDelegate;

			UserDataManager userManager = databaseManager.userManager;
			// The user row is upserted first so that userpsk comes from the stored user.
			var user = userManager.UpdateDBUserFromDTOUser(entry.User);
			dbMatchPlayer.userpsk = user.psk;
			// With no deck on the entry, an existing row keeps its deckdata rather than having it
			// cleared; a new row leaves it unset.
			if(entry.Deck != null)
			{
				dbMatchPlayer.deckdata = databaseManager.SerializeDeck(entry.Deck);
			}

			// Save generates a psk for a new row, so the returned object carries one.
			this.Save(dbMatchPlayer);
			return dbMatchPlayer;
		}
		
        public DBMatchPlayer MatchPlayerWithMatchAndUserPsk(string matchPsk, string userPsk)
        {
            var dbMatchPlayerList = SQLDelegate.Query<DBMatchPlayer>("SELECT * FROM DBMatchPlayer WHERE matchpsk = ? AND userpsk = ?", matchPsk, userPsk);
			return SafeLinq.FirstOrDefault<DBMatchPlayer>(dbMatchPlayerList, null);
        }

		/// <summary>
		/// Rebuilds an entry from a stored player row; returns null for a null psk or for a psk
		/// with no row, logging a warning in the second case.
		/// </summary>
		public PlayerMatchEntry PlayerMatchEntryFromPlayerMatchPSK(string matchPlayerPSK)
		{
			if(matchPlayerPSK == null)
			{
				return null;
			}

			DBMatchPlayer dbMatchPlayer = this.GetBySurrogateKey(matchPlayerPSK);
			if(dbMatchPlayer == null) {
				LogHelper.LogWarning("this should not be null using real server data!");
				return null;
			}

			DatabaseManagerBehavior databaseManager = (DatabaseManagerBehavior)this.SQLDelegate;
			// The user manager comes from DatabaseManagerBehavior.Instance, while deck
			// deserializing below uses the cast SQLDelegate.
			UserDataManager userManager = DatabaseManagerBehavior.Instance.userManager;
			
			PlayerMatchEntry pme = new PlayerMatchEntry ();
			DBUser user = userManager.GetBySurrogateKey(dbMatchPlayer.userpsk);
			pme.User = userManager.DTOUserFromDBUser (user);

			if(dbMatchPlayer.deckdata != null)
			{
				pme.Deck = databaseManager.DeserializeDeck (dbMatchPlayer.deckdata);
			}

			// The stored ints are cast straight back to their enums, mirroring the int casts in
			// UpdateDBMatchPlayerFromDTOMatchAndPlayerMatchEntry.
			pme.PlayerAIType = (AIType)dbMatchPlayer.playeraitype;
			pme.AIDifficulty = (AIDifficultyMode)dbMatchPlayer.playeraidifficulty;
			pme.PlayerColor = (PlayerColor)dbMatchPlayer.playercolor;
			return pme;
		}
    }


}
