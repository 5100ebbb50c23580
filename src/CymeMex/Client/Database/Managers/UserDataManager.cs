/*
 * Stores users in the local DBUser table through a SimpleSQLManager that must be set before use.
 * Save upserts by psk and creates a GUID key when none is given. UpdateDBUserFromDTOUser loads or
 * creates the row for a User's service identifier, copies the username and saves it.
 * DTOUserFromDBUser maps a row back to a User with only the key and the name.
 */
using System.Collections.Generic;

using CymeMex.Client.Database.Models;
using CymeMex.Utilities.Shared;

using CymeMex.Models.DTO.v1;

using SimpleSQL;

namespace CymeMex.Client.Database.Managers
{
    public class UserDataManager : IDataManager<DBUser>
    {
        public SimpleSQLManager SQLDelegate { get; set; }

        public List<DBUser> GetAll()
        {
            return this.SQLDelegate.Query<DBUser>("SELECT * FROM DBUser");
        }

        public void DeleteAll()
        {
            this.SQLDelegate.Execute("DELETE FROM DBUser");
        }

        public DBUser GetBySurrogateKey(string psk)
        {
			var users = this.SQLDelegate.Query<DBUser>(
			    "SELECT * FROM DBUser WHERE psk = ?",
				psk
			);

			return users.FirstOrDefault(null);
        }

        public void Save(DBUser dbUser)
        {
            // Inserts when no row has this psk. Unlike DBMessage, created is passed as a DateTime
            // rather than as formatted text.
            var isInsert = this.GetBySurrogateKey(dbUser.psk) == null;
            if (isInsert)
            {
                if (dbUser.psk == null)
                {
                    dbUser.psk = GUIDGenerator.NewGuid();
                }

                SQLDelegate.Execute(@"INSERT INTO DBUser(
                    psk,created,
                    username
                ) VALUES(
					?, ?, ?
                )",
                    dbUser.psk, dbUser.created, dbUser.username
                );
            }
            else
            {
                SQLDelegate.Execute("UPDATE DBUser SET created=?,username=? WHERE psk= ?",
                    dbUser.created, dbUser.username, dbUser.psk);
            }
        }

        public void Delete(DBUser user)
        {
            this.SQLDelegate.Execute(
                "DELETE FROM DBUser WHERE psk = ?",
                user.psk
            );
        }

        public User DTOUserFromDBUser(DBUser dbUser)
        {
            return new User {
                ServiceIdentifier = dbUser.psk,
                Username = dbUser.username
            };
        }

        public DBUser UpdateDBUserFromDTOUser(User dtoUser)
        {
            // A new row keeps the DBUser default for created, since only psk and username are set
            // here; the saved object is the one returned.
            var existingDBUser = GetBySurrogateKey(dtoUser.ServiceIdentifier);


            if (existingDBUser == null)
            {
                existingDBUser = new DBUser();
            }

            existingDBUser.psk = dtoUser.ServiceIdentifier;
            existingDBUser.username = dtoUser.Username;
            Save(existingDBUser);

            return existingDBUser;
        }
    }
}
