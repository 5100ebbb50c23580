/*
 * Row model for one player in a match, keyed by psk and linked to its match through matchpsk and
 * to a user through userpsk. playeraidifficulty and deckdata are columns added by schema upgrade
 * steps, the first with a default of 0.
 */
using System;

using SimpleSQL;

namespace CymeMex.Client.Database.Models
{
    public class DBMatchPlayer
    {
        [PrimaryKeyAttribute]
        public virtual string psk { get; set; }

        public virtual DateTime created { get; set; }

        public virtual int playercolor { get; set; }
        public virtual int playeraitype { get; set; }
        public virtual int playeraidifficulty { get; set; }
        public virtual string displayname { get; set; }
        public virtual string userpsk { get; set; }
        public virtual string matchpsk { get; set; }

        public virtual byte[] deckdata { get; set; }
    }
}
