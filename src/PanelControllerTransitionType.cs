/// <summary>
/// Transition direction for panels, or None; IRootBehavior's push defaults to Left.
/// </summary>
public enum PanelControllerTransitionType
{
	None,
	Left,
	Right,
	Up,
	Down
}
