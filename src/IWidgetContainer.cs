using System.Collections.Generic;

/// <summary>
/// Exposes a settable sequence of the UI widgets that an object contains.
/// </summary>
public interface IWidgetContainer
{
	IEnumerable<UIWidget> ContainedWidgets { get; set; }
}
