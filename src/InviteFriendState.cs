/*
 * A friend's standing toward a game: joined, invited, or awaiting an invitation.
 */
using UnityEngine;

public enum InviteFriendState
{
	GameJoined,
	GameInvited,
	GameWaitingForInvitation
}
