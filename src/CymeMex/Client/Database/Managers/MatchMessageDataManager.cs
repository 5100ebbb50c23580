/*
 * Stores match messages in the DBMatchMessage table, with Save keyed on the recipient and match
 * pair rather than on psk. Save looks up the row for topsk and matchpsk, inserts when there is
 * none, and otherwise rewrites that row's psk, created and frompsk, so saving keeps one row per
 * pair.
 */
using System.Collections.Generic;
using CymeMex.Client.Database.Models;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using SimpleSQL;

namespace CymeMex.Client.Database.Managers
{
    public class MatchMessageDataManager : IDataManager<DBMatchMessage>
    {
        public MatchMessageDataManager()
        {

        }

        public SimpleSQLManager SQLDelegate { get; set; }

        public List<DBMatchMessage> GetAll()
        {
            return SQLDelegate.Query<DBMatchMessage>("SELECT * FROM DBMatchMessage");
        }

        public void DeleteAll()
        {
            SQLDelegate.Execute("DELETE FROM DBMatchMessage");
        }

        public DBMatchMessage GetBySurrogateKey(string psk)
        {
            var dbMatchMessageList = SQLDelegate.Query<DBMatchMessage>("SELECT * FROM DBMatchMessage WHERE psk = ?", psk);
			return SafeLinq.FirstOrDefault<DBMatchMessage>(dbMatchMessageList, null);
        }
		
		/// <summary>
		/// Returns the first row for this recipient and match, or null; Save uses it to choose
		/// between insert and update.
		/// </summary>
		public DBMatchMessage GetByUserAndMatch(string userPsk, string matchPsk)
        {
            var dbMatchMessageList = SQLDelegate.Query<DBMatchMessage>("SELECT * FROM DBMatchMessage WHERE topsk = ? AND matchpsk = ?", userPsk, matchPsk);
			return SafeLinq.FirstOrDefault<DBMatchMessage>(dbMatchMessageList, null);
        }

        public void Save(DBMatchMessage dbMatchMessage)
        {
            var previousDBMatchMessage = GetByUserAndMatch(dbMatchMessage.topsk, dbMatchMessage.matchpsk);
            var isInsert = (previousDBMatchMessage == null);
			if(isInsert)
			{
				if(dbMatchMessage.psk == null)
				{
					// Only the key is generated on insert; created is stored as the caller set it.
					dbMatchMessage.psk = GUIDGenerator.NewGuid();
				}
				SQLDelegate.Execute ("INSERT INTO DBMatchMessage(\n                    psk,created,\n                    topsk,matchpsk,\n\t\t\t\t\tfrompsk\n                ) VALUES(\n                    ?, ?, ?, ?, ?\n                )",
					dbMatchMessage.psk,
					dbMatchMessage.created,
					dbMatchMessage.topsk,
					dbMatchMessage.matchpsk,
					dbMatchMessage.frompsk
				);
			}else{
				// The existing row for the pair takes the incoming psk, so a notice saved with a
				// fresh psk replaces the old key; a notice without a psk keeps the old key.
				if(dbMatchMessage.psk == null)
				{
					dbMatchMessage.psk = previousDBMatchMessage.psk;
				}
				// The WHERE clause matches on the pair, so topsk and matchpsk themselves are never
				// changed by an update.
				SQLDelegate.Execute("UPDATE DBMatchMessage SET psk=?,created=?,frompsk=? WHERE topsk= ? AND matchpsk= ?", dbMatchMessage.psk, dbMatchMessage.created, dbMatchMessage.frompsk, dbMatchMessage.topsk, dbMatchMessage.matchpsk);
			}
        }

        public void Delete(DBMatchMessage dbMatchMessage)
        {
            // Deletes by psk, not by the recipient and match pair that Save keys on.
            SQLDelegate.Execute("DELETE FROM DBMatchMessage WHERE psk = ?", dbMatchMessage.psk);
        }
    }
}
