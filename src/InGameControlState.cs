/// <summary>
/// Which in-game control buttons are shown; None is the default.
/// </summary>
public enum InGameControlState
{
    None,
    ActionButtons,
    SingleButton,
    DoubleButtons
}
