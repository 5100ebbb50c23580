/*
 * A per-friend messenger summary: the unread message count and the date of the last message.
 */
using CymeMex.Models.v1;
using System;

public struct OrtusMessengerFriendInfo {
	public int unreadCount;
	public DateTime lastMessageDate;

}
