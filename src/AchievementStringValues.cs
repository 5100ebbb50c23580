/// <summary>
/// Helper class for different achievement names, descriptions, and logic to assign and remove achievements
/// </summary>
public static class AchievementStringValues
{
	/// <summary>
	/// Returns the token for a named achievement in Steam
	/// </summary>
	public static string GetSteamAchievementToken( AchievementType achievement )
	{
		// The token is the enum member's name, so renaming an AchievementType member changes the
		// token that is sent.
		return achievement.ToString();
	}
}
