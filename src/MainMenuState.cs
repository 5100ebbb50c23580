/// <summary>
/// States the main menu can be in; Default is the zero value.
/// </summary>
public enum MainMenuState
{
	Default,
	OnlineLobby,
	OfflineLobby,
	OfflineGameLobby,
	CampaignMap,
	DeckBuilder,
	Matchmaking,
	ChooseOpponent
}
