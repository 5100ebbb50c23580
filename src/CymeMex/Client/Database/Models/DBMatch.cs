/*
 * Row model for a stored match, mapped by SimpleSQL with psk as the primary key. Up to six player
 * slots hold player keys in separate columns. AllMatchPlayerPSKs yields the filled slots in slot
 * order and skips null or empty ones. For example, if only slots 1 and 3 are filled, it yields two
 * keys with no gap.
 */
using System;

using SimpleSQL;

namespace CymeMex.Client.Database.Models
{
    public class DBMatch
    {
        [PrimaryKeyAttribute]
        public virtual string psk { get; set; }

        public virtual DateTime created { get; set; }

        public virtual bool ismatchonlylocal { get; set; }

        public virtual int numberplayers { get; set; }
        public virtual int ruleversion { get; set; }
		public virtual int matchstatus { get; set; }
        /// <summary>
        /// This column is added by the version 3 upgrade step.
        /// </summary>
        public virtual int scenename { get; set; }

        /// <summary>
        /// Match state stored as raw bytes in a BLOB column.
        /// </summary>
        public virtual byte[] matchdata { get; set; }

        public virtual string creatoruserpsk { get; set; }

        public virtual string matchplayer1psk { get; set; }
        public virtual string matchplayer2psk { get; set; }
        public virtual string matchplayer3psk { get; set; }
        public virtual string matchplayer4psk { get; set; }
        public virtual string matchplayer5psk { get; set; }
        public virtual string matchplayer6psk { get; set; }

        public System.Collections.Generic.IEnumerable<string> AllMatchPlayerPSKs
        {
            get
            {
                if (!String.IsNullOrEmpty(matchplayer1psk)) yield return matchplayer1psk;
                if (!String.IsNullOrEmpty(matchplayer2psk)) yield return matchplayer2psk;
                if (!String.IsNullOrEmpty(matchplayer3psk)) yield return matchplayer3psk;
                if (!String.IsNullOrEmpty(matchplayer4psk)) yield return matchplayer4psk;
                if (!String.IsNullOrEmpty(matchplayer5psk)) yield return matchplayer5psk;
                if (!String.IsNullOrEmpty(matchplayer6psk)) yield return matchplayer6psk;
            }
        }

        public virtual string winneruserpsk { get; set; }
    }
}
