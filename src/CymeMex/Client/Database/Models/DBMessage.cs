/*
 * Row model for a direct message in DBMessage, keyed by psk and read and written by
 * MessageDataManager. messagetype holds the integer form of DirectMessageType.
 */
using System;

using SimpleSQL;

namespace CymeMex.Client.Database.Models
{
    public class DBMessage
    {
        [PrimaryKeyAttribute]
        public virtual string psk { get; set; }

        public virtual DateTime created { get; set; }

        public virtual string topsk { get; set; }
        public virtual string frompsk { get; set; }

        public virtual string message { get; set; }
        public virtual bool isread { get; set; }
		public virtual int messagetype { get; set; }
    }
}
