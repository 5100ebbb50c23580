/*
 * Row model for a locally stored user in DBUser, keyed by psk and read and written by
 * UserDataManager.
 */
using System;

using SimpleSQL;

namespace CymeMex.Client.Database.Models
{
    public class DBUser
    {
        [PrimaryKeyAttribute]
        public virtual string psk { get; set; }

        public virtual DateTime created { get; set; }

        public virtual string username { get; set; }
    }
}
