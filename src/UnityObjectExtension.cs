/// <summary>
/// Null checks on engine objects that count a destroyed object as null, as the engine's own
/// comparison does.
/// </summary>
public static class UnityObjectExtension
{
	public static bool IsRealNull(this UnityEngine.Object obj)
	{
		return (object)obj == null || obj == null;
	}

	public static bool IsNull(this UnityEngine.Object obj)
	{
		return obj == null;
	}

	public static bool IsNotNull(this UnityEngine.Object obj)
	{
		return obj != null;
	}
}
