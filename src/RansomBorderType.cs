/// <summary>
/// Border variants for a ransom display, with None as the zero default.
/// </summary>
public enum RansomBorderType {
	None,
	Border,
	TransparentBorder,
	NullBorder,
	Null
}
