/// <summary>
/// Kinds of in-game flourish, with None as the zero default.
/// </summary>
public enum InGameFlourishState
{
	None,
	Tower,
	Attack,
	Joust,
	Politics
}
