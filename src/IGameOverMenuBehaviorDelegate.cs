using CymeMex.Models.DTO.v1;

/// <summary>
/// Receives button events from the end-of-match menu.
/// </summary>
public interface IGameOverMenuBehaviorDelegate {
	// Continue Watching Game
	bool ShouldEnableContinueWatchingGameButton();
	void DidTapContinueWatchingGameButton();

	// Return to Main Menu
	void DidTapReturnToMainMenuButton(bool fromGameOver);
}
