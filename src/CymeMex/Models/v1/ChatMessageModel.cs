/*
 * A chat entry holding its kind, text, send time and sender, built either as a player message or
 * as a system forfeit notice.
 */
using System;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    public class ChatMessageModel{
        public ChatMessageType messageType;
        public String content;
        /// <summary>
        /// Neither constructor sets this, so it stays default(DateTime) unless a caller assigns it.
        /// </summary>
        public DateTime timestamp;
        public IPlayer sender;

        public ChatMessageModel()
        {
        }

        public ChatMessageModel(string content, IPlayer sender)
        {
            this.content = content;
            this.sender = sender;
            this.messageType = ChatMessageType.PlayerMessage;
        }

        public static ChatMessageModel CreateForfeitMessage(IPlayer player)
        {
            // The forfeiting player is kept as sender even though the type is SystemMessage; the
            // text comes from StringValues.
            return new ChatMessageModel(){messageType = ChatMessageType.SystemMessage, sender = player, content = StringValues.SystemMessageForfeit};
        }
    }
}
