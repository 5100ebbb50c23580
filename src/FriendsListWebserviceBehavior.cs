/*
 * Holds two zero-based enums: four friend-list relationship states and four kinds of alert
 * content.
 */
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;

public enum FriendsListState
{
    FriendNormal,
    FriendRequestReceived,
    FriendRequestSent,
    NotFriends,
}

public enum AlertContentType : int
{
    DirectMessage,
    FriendRequest,
    HasComeOnline,
    GameInvite,
}
