/// <summary>
/// Distinguishes notifications about friends from notifications about games.
/// </summary>
public enum OrtusNotificationType
{
	Friend,
	Game
}
