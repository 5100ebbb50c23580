/// <summary>
/// Camera modes of the main menu, with Normal as the zero default.
/// </summary>
public enum MainMenuCameraMode
{
	Normal,
	DeckBuilder,
	Campaign,
	Tutorial,
	Animating
}
