using System;

/// <summary>
/// Describes the current state of the gesture
/// </summary>
public enum TKGestureRecognizerState
{
	Possible,
	Began,
	Failed,
	RecognizedAndStillRecognizing,
	Recognized
}

/// <summary>
/// Describes the directions for swipes.
/// </summary>
[Flags]
public enum TKSwipeDirection
{
	/// <summary>
	/// The values are bit flags, so directions combine with |. Down is 16, not 8, and the
	/// composites below are built from these bits.
	/// </summary>
	Left = 1,
	Right = 2,
	Up = 4,
	Down = 16,
	Horizontal = Left | Right,
	Vertical = Up | Down,
	All = Left | Right | Up | Down
}
