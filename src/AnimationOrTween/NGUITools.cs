namespace AnimationOrTween {

	// Direction that the tween should play
	public enum Direction
	{
		Reverse = -1,	// Play backwards
		Toggle = 0,		// If the tween is currently playing forward, then it will play in reverse, and vice versa.
		Forward = 1,	// Play forwards
	}

	// Whether the target is enabled before playing
	public enum EnableCondition
	{
		DoNothing = 0,			// Do not enable the target
		EnableThenPlay = 1,		// Enable target, then play
		IgnoreDisabledState = 2,// Play if disabled, without enabling
	}

	// Whether the target is disabled after playing
	public enum DisableCondition
	{
		/// <summary>
		/// The values line up with Direction, so -1 goes with Reverse and 1 with Forward.
		/// </summary>
		DisableAfterReverse = -1,// Disable the target after playing in reverse
		DoNotDisable = 0,		 // Do not disable the target
		DisableAfterForward = 1, // Disables the target after playing forward
	}
}
