/// <summary>
/// Every kind of popup panel, from congratulations and leaderboards to informational panels about
/// the game timer, series, tournament rules and the tutorial.
/// </summary>
public enum PopupPanelType
{
	Congratulations,
	Matchmaking,
	ChangeLog,
	SystemMessage,
	WhatsNewFeature,
	BoardGameFeature,
	Leaderboard,
	LeaderboardWarning,
	LeaderboardSeason,
	SteamConfirm,
	InfoSteamLink,
	InfoGameTimer,
	InfoGameSeries,
	InfoTournamentRulesMatchmaking,
	InfoTournamentRules,
	InfoTutorial
}
