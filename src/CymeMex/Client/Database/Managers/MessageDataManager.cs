/*
 * Reads and writes direct messages in the local SQLite table DBMessage through a SimpleSQLManager,
 * which must be set before any call. Save upserts by the psk surrogate key. SaveDirectMessage
 * converts a DirectMessage into a row before saving, and DirectMessageFromDBMessage goes the other
 * way. Conversation queries fetch both directions between two users, convert the rows and sort
 * them by creation time. Unread counts and read marking work on one direction only.
 * CullDirectMessagesForUser combines the partner list with the sorted conversations to trim each
 * conversation to about its newest hundred messages.
 */
using System;
using System.Collections.Generic;

using CymeMex.Client.Database.Models;
using CymeMex.Utilities.Shared;

using CymeMex.Models.DTO.v1;

using SimpleSQL;

namespace CymeMex.Client.Database.Managers
{
    public class MessageDataManager : IDataManager<DBMessage>
    {
        /// <summary>
        /// Number of newest messages per conversation that CullDirectMessagesForUser keeps.
        /// </summary>
        private const int DIRECT_MESSAGE_LIMIT = 100;

        public SimpleSQLManager SQLDelegate { get; set; }

        public List<DBMessage> GetAll()
        {
            return this.SQLDelegate.Query<DBMessage>("SELECT * FROM DBMessage");
        }

        private List<DBMessage> GetAllToUser(string toUserPsk)
        {
            return this.SQLDelegate.Query<DBMessage>(
                "SELECT * FROM DBMessage WHERE topsk = ?",
                toUserPsk
            );
        }

        /// <summary>
        /// Returns messages in one direction only, to toUserPsk and from fromUserPsk; swap the
        /// arguments to get the other direction.
        /// </summary>
        private List<DBMessage> GetAllToUserPsksFromUser(string toUserPsk,
                                                         string fromUserPsk)
        {
            return this.SQLDelegate.Query<DBMessage>(
                "SELECT * FROM DBMessage WHERE topsk = ? AND frompsk = ?",
                toUserPsk, fromUserPsk
            );
        }
        /// <summary>
        /// Returns the distinct senders who have messaged the user, as a one-column table.
        /// </summary>
        private SimpleDataTable GetAllFromUserPsksToUser(string toUserPsk)
        {
            return this.SQLDelegate.QueryGeneric(
                "SELECT DISTINCT frompsk FROM DBMessage WHERE topsk = ?",
                toUserPsk
            );
        }
        /// <summary>
        /// Shares its name with the two-argument overload but runs a different query: it returns
        /// the distinct recipients the user has messaged.
        /// </summary>
        private SimpleDataTable GetAllToUserPsksFromUser(string fromUserPsk)
        {
            return this.SQLDelegate.QueryGeneric(
                "SELECT DISTINCT topsk FROM DBMessage WHERE frompsk = ?",
                fromUserPsk
            );
        }

        /// <summary>
        /// Returns the psk of the newest message the user sent or received, or null when there is
        /// none. With LIMIT 1 the result has at most one row.
        /// </summary>
        public string GetLatestDirectMessageIndentifier(string userPsk)
        {
            var data = this.SQLDelegate.QueryGeneric(
                "SELECT psk FROM DBMessage WHERE frompsk = ? OR topsk = ? ORDER BY created DESC LIMIT 1",
                userPsk, userPsk
            );

            return (data.rows.Count == 1) ?
                (string)data.rows[0][0] :
                null;
        }

        public void DeleteAll()
        {
            this.SQLDelegate.Execute("DELETE FROM DBMessage");
        }

        public void DeleteAllToUserFromUser(string toUserPsk, string fromUserPsk)
        {
            this.SQLDelegate.Execute(
                "DELETE FROM DBMessage WHERE topsk = ? AND frompsk = ?",
                toUserPsk, fromUserPsk
            );
        }
        /// <summary>
        /// Deletes one direction only, and only messages strictly older than beforeDate; a message
        /// at exactly that time is kept.
        /// </summary>
        public void DeleteAllToUserFromUserBeforeDate(string toUserPsk,
                                                      string fromUserPsk,
                                                      DateTime beforeDate)
        {
            this.SQLDelegate.Execute(
                "DELETE FROM DBMessage WHERE topsk = ? AND frompsk = ? AND created < ?",
                toUserPsk, fromUserPsk, beforeDate
            );
        }

        public DBMessage GetBySurrogateKey(string psk)
        {
            var messages = this.SQLDelegate.Query<DBMessage>(
                "SELECT * FROM DBMessage WHERE psk = ?",
                psk
            );

            // Returns the first matching row, or the default when none match; Save relies on a
            // null here to choose insert.
            return messages.FirstOrDefault(null);
        }

        /// <summary>
        /// Upsert: a row with this psk is updated, otherwise one is inserted. A null psk gets a new
        /// GUID first, written back onto the object so the caller sees the key.
        /// </summary>
        public void Save(DBMessage dbMessage)
        {
            var isInsert = this.GetBySurrogateKey(dbMessage.psk) == null;
            if (isInsert)
            {
                if (dbMessage.psk == null)
                {
                    dbMessage.psk = GUIDGenerator.NewGuid();
                }

				// created is written as fixed-width text, yyyy-MM-dd HH:mm:ss.fff. Sorting that
				// text, as ORDER BY created does, follows time order to the millisecond.
				SQLDelegate.Execute(@"INSERT INTO DBMessage(
                    psk,created,
                    topsk,frompsk,
					message,isread,
					messagetype
                ) VALUES(
                    ?, ?, ?, ?, ?, ?, ?
                )",
                    dbMessage.psk, dbMessage.created.ToString("yyyy-MM-dd HH:mm:ss.fff"), dbMessage.topsk,
                    dbMessage.frompsk, dbMessage.message, dbMessage.isread,
					dbMessage.messagetype
                );
            }
            else
            {
				// The update writes created in the same text format as the insert, so ordering
				// stays consistent for edited rows.
				SQLDelegate.Execute("UPDATE DBMessage SET created=?,topsk=?,frompsk=?,message=?,isread=?,messagetype=? WHERE psk= ?",
                	dbMessage.created.ToString("yyyy-MM-dd HH:mm:ss.fff"), dbMessage.topsk, dbMessage.frompsk,
					dbMessage.message, dbMessage.isread,
					dbMessage.messagetype, dbMessage.psk);
            }
        }

        public void Delete(DBMessage dbMessage)
        {
            this.SQLDelegate.Execute(
                "DELETE FROM DBMessage WHERE psk = ?",
                dbMessage.psk
            );
        }

        public DirectMessage DirectMessageFromDBMessage(DBMessage dbMessage)
        {
            // messagetype is cast straight to the enum, so a stored number with no named member
            // still converts without error.
            return new DirectMessage {
                ServiceIdentifier = dbMessage.psk,
                Created = dbMessage.created,

                FromUserServiceIdentifier = dbMessage.frompsk,
                ToUserServiceIdentifier = dbMessage.topsk,

                Message = dbMessage.message,
                IsRead = dbMessage.isread,
                MessageType = (DirectMessageType) dbMessage.messagetype
            };
        }
        public void SaveDirectMessage(DirectMessage dtoMessage)
        {
            var dbMessage = new DBMessage();

            dbMessage.psk = dtoMessage.ServiceIdentifier;
            dbMessage.created = dtoMessage.Created;

            dbMessage.frompsk = dtoMessage.FromUserServiceIdentifier;
            dbMessage.topsk = dtoMessage.ToUserServiceIdentifier;

            dbMessage.message = dtoMessage.Message;
            dbMessage.isread = dtoMessage.IsRead;
            // MessageType is cast to short and then widened into the int field.
            dbMessage.messagetype = (short) dtoMessage.MessageType;

            Save(dbMessage);
        }

        /// <summary>
        /// Merges both directions and then sorts ascending by Created, so index 0 is the oldest;
        /// the cull relies on this order. List.Sort is not stable, so messages with equal times may
        /// come out in any order.
        /// </summary>
        public List<DirectMessage> GetAllDirectMessagesBetweenUsers(
            string toUserPsk, string fromUserPsk)
        {
            var forwardMessages = GetAllToUserPsksFromUser(toUserPsk, fromUserPsk);
            var reverseMessages = GetAllToUserPsksFromUser(fromUserPsk, toUserPsk);

            var allMessages = new List<DBMessage>();

            allMessages.AddRange(forwardMessages);
            allMessages.AddRange(reverseMessages);

            var allDirectMessages = new List<DirectMessage>();
            for (var i = 0; i < allMessages.Count; i++)
            {
                allDirectMessages.Add(
                    DirectMessageFromDBMessage(allMessages[i])
                );
            }

            allDirectMessages.Sort((DirectMessage m1, DirectMessage m2) =>
                m1.Created.CompareTo(m2.Created)
            );

            return allDirectMessages;
        }

        /// <summary>
        /// Counts only messages from fromUserPsk to toUserPsk. lastMessageDate is the created value
        /// of the last row in the order the query returned, which has no ORDER BY. With no messages
        /// it is the default DateTime.
        /// </summary>
        public OrtusMessengerFriendInfo GetDirectMessageInfoToUserFromUser(
            string toUserPsk, string fromUserPsk)
        {
            var forwardMessages = GetAllToUserPsksFromUser(toUserPsk, fromUserPsk);

            var info = new OrtusMessengerFriendInfo();
            info.unreadCount = forwardMessages.Where(x => x.isread == false).Count(null);

            if (forwardMessages.Count > 0)
            {
                info.lastMessageDate = forwardMessages.GetLast().created;
            }
            else
            {
                info.lastMessageDate = new DateTime();
            }

            return info;
        }

        /// <summary>
        /// Only unread rows are saved, one UPDATE each; rows already read cause no write.
        /// </summary>
        public void DidReadMessagesToUserFromUser(string toUserPsk,
                                                  string fromUserPsk)
        {
            var messages = GetAllToUserPsksFromUser(toUserPsk, fromUserPsk);

            for (var i = 0; i < messages.Count; i++)
            {
                var message = messages[i];

                if (!message.isread)
                {
                    message.isread = true;
                    Save(message);
                }
            }
        }

        /// <summary>
        /// Works like DidReadMessagesToUserFromUser but only for SystemInvite messages; other
        /// unread messages stay unread.
        /// </summary>
        public void DidReadInviteMessagesToUserFromUser(string toUserPsk,
                                                        string fromUserPsk)
        {
            var messages = GetAllToUserPsksFromUser(toUserPsk, fromUserPsk);

            for (var i = 0; i < messages.Count; i++)
            {
                var message = messages[i];

                if (!message.isread && message.messagetype ==
                    (short) DirectMessageType.SystemInvite)
                {
                    message.isread = true;
                    Save(message);
                }
            }
        }

        /// <summary>
        /// Returns everyone the user has received from or sent to: senders first, then any
        /// recipients not already listed, so each partner appears once.
        /// </summary>
        public List<string> GetAllUserPsksForUser(string forUserPsk)
        {
            var fromUserPsks = GetAllFromUserPsksToUser(forUserPsk);
            var toUserPsks = GetAllToUserPsksFromUser(forUserPsk);

            var userPsks = new List<string>();

            for (var i = 0; i < fromUserPsks.rows.Count; i++)
            {
                userPsks.Add((string)fromUserPsks.rows[i][0]);
            }

            for (var i = 0; i < toUserPsks.rows.Count; i++)
            {
                if (!userPsks.Contains((string)toUserPsks.rows[i][0]))
                {
                    userPsks.Add((string)toUserPsks.rows[i][0]);
                }
            }
            return userPsks;
        }

        /// <summary>
        /// For each partner, a conversation longer than the limit is cut at the date of the oldest
        /// message to keep. Example: 130 messages sorted oldest first gives index 130 - 100 = 30.
        /// Messages in either direction dated before message 30 are deleted, which leaves 100, plus
        /// any earlier-sorted ones that share its exact time.
        /// </summary>
        public void CullDirectMessagesForUser(string forUserPsk)
        {
            var userPsks = GetAllUserPsksForUser(forUserPsk);

            for (var i = 0; i < userPsks.Count; i++)
            {
                var userPsk = userPsks[i];

                var messages = GetAllDirectMessagesBetweenUsers(forUserPsk, userPsk);
                if (messages.Count > DIRECT_MESSAGE_LIMIT)
                {
                    var lastMessage = messages[messages.Count - DIRECT_MESSAGE_LIMIT];
                    DeleteAllToUserFromUserBeforeDate(forUserPsk, userPsk,
                                                      lastMessage.Created);

                    // Both directions are trimmed with the same cutoff, so the kept history has no
                    // gaps in either direction.
                    DeleteAllToUserFromUserBeforeDate(userPsk, forUserPsk,
                                                      lastMessage.Created);
                }
            }
        }
    }
}
