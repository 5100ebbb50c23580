/// <summary>
/// The fade that ends a walkthrough: it takes FadeDuration seconds, then the callback runs.
/// </summary>
public static class UpdateConstants
{
	public const float FadeDuration = 0.5f;

	public static void fadeFromWhite(float duration, System.Action callback)
	{
		OrtusTimedActionPerformerBehavior.PerformCallbackInSeconds(callback, duration);
	}
}
