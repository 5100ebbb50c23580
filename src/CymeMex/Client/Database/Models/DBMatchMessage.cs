/*
 * Row model for the DBMatchMessage table, linking a sender, a recipient and a match by their keys,
 * with psk as the primary key. The table is created by the version 5 upgrade step.
 */
using System;

using SimpleSQL;

namespace CymeMex.Client.Database.Models
{
    public class DBMatchMessage
    {
        [PrimaryKeyAttribute]
        public virtual string psk { get; set; }

        public virtual DateTime created { get; set; }

        public virtual string topsk { get; set; }
        public virtual string matchpsk { get; set; }
        public virtual string frompsk { get; set; }
    }
}
