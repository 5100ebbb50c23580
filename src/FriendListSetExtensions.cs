/*
 * Answers whether a user appears anywhere in a friend list set, matched by service identifier,
 * email or username. Each public method builds a predicate for its key and hands it to one shared
 * search over the pending, invited, approved and blocked lists.
 */
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using System;

public static class FriendListSetExtensions
{
    public static bool ContainsUser(this FriendListSet friendListSet,
                                    CymeMex.Models.DTO.v1.User user)
    {
        System.Func<CymeMex.Models.DTO.v1.User,bool> predicate 
            = delegate(CymeMex.Models.DTO.v1.User otherUser)
        {
            // Two users count as the same when their service identifiers are equal, whatever their
            // other fields hold.
            return user.ServiceIdentifier.Equals(otherUser.ServiceIdentifier);
        };

        return ContainsUserMatchingPredicate(friendListSet, predicate);
    }

    public static bool ContainsUserWithEmail(this FriendListSet friendListSet,
                                             string email)
    {
        System.Func<CymeMex.Models.DTO.v1.User,bool> predicate 
            = delegate(CymeMex.Models.DTO.v1.User otherUser)
        {
            // Uses string.Equals, so the email must match exactly, including case; an entry with a
            // null Email simply does not match.
            return email.Equals(otherUser.Email);
        };

        return ContainsUserMatchingPredicate(friendListSet, predicate);
    }

    public static bool ContainsUserWithUsername(this FriendListSet friendListSet,
                                                string username)
    {
        System.Func<CymeMex.Models.DTO.v1.User,bool> predicate 
            = delegate(CymeMex.Models.DTO.v1.User otherUser)
        {
            return username.Equals(otherUser.Username);
        };

        return ContainsUserMatchingPredicate(friendListSet, predicate);
    }

    /// <summary>
    /// Scans pending, invited, approved, then blocked, and returns true at the first match. A null
    /// list is skipped rather than searched, so a set whose lists are all null or empty yields
    /// false.
    /// </summary>
    private static bool ContainsUserMatchingPredicate(
        this FriendListSet friendListSet, 
        Func<CymeMex.Models.DTO.v1.User,bool> predicate)
    {
        if (friendListSet.Pending != null && 
            friendListSet.Pending.Any(predicate))
        {
            return true;
        }

        if (friendListSet.Invited != null && 
            friendListSet.Invited.Any(predicate))
        {
            return true;
        }

        if (friendListSet.Approved != null && 
            friendListSet.Approved.Any(predicate))
        {
            return true;
        }

        if (friendListSet.Blocked != null && 
            friendListSet.Blocked.Any(predicate))
        {
            return true;
        }

        return false;
    }
}
