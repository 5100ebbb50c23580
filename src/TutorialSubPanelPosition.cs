/// <summary>
/// Screen positions for a tutorial sub-panel, with Bottom as the zero default.
/// </summary>
public enum TutorialSubPanelPosition {
	Bottom,
	Fiefs,
	Towers,
	Center,
	Top
}
