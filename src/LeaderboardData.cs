/*
 * Carries leaderboard counts, rankings and global and friend user lists; copies of this struct
 * share the same two lists.
 */
using CymeMex.Models.DTO.v1;
using System.Collections.Generic;

public struct LeaderboardData {
	public int playerCount;
	public List<User> globalList;
	public List<User> friendList;
	public int matchesRemaining;
	public int globalRanking;
	public int friendRanking;
}
