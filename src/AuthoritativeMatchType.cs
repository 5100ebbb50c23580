using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;

/// <summary>
/// Invalid is 0, so an uninitialised field reads as Invalid.
/// </summary>
public enum AuthoritativeMatchType : int
{
    Invalid = 0,
    Training = 1, // non-advancing tutorial games (completed)
    OfflineAI = 2, // real advancing tutorial games (incomplete) and freeplay vs AI
    Matchmaking = 3, // online matchmaking
    ChallengeFriends = 4, // private online games
}
