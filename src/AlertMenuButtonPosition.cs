/// <summary>
/// The index an alert reports for the button tapped: the first is 0, the second 1.
/// </summary>
public enum AlertMenuButtonPosition
{
	Button1,
	Button2
}
