/*
 * Two interfaces split a game lobby menu into a delegate that receives user actions and a view
 * model that answers display questions. The delegate exposes the menu it controls and the
 * authoritative match, and hands out the current view model on request. The view model answers
 * per-row and per-widget queries by integer row index. The DidTap methods send taps back to the
 * delegate using the same row indices.
 */
using System;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using UnityEngine;
using Assets.Scripts;

public interface IGameLobbyMenuBehaviorDelegate {
	GameLobbyMenuBehavior ControlledGameLobbyMenuBehavior { get; }
	AuthoritativeMatch AuthMatch { get; set; }

	/// <summary>
	/// This is a method rather than a property, so each call returns whatever model the delegate
	/// holds at that moment.
	/// </summary>
	IGameLobbyMenuBehaviorViewModel CurrentViewModel();

	void DidTapEditDeckForPlayerRow(int row);
	void DidTapPreviewDeckForPlayerRow(int row);
	void DidTapPlayerColorForPlayerRow(int row);
	void DidTapPlayerNameForPlayerRow(int row);
	/// <summary>
	/// This is the only row tap that takes a callback, through which a chosen AIDifficultyMode is
	/// handed back to the caller.
	/// </summary>
	void DidTapDifficultyModeForRow(int row, Action<AIDifficultyMode> callback);
	void DidTapRemovePlayerForRow(int row);

	void DidTapCancelButton();
	void DidTapInviteButton();
	void DidTapAddAIButton();
	void DidTapActionButton();
	void DidTapOptionsButton();
	void DidTapUpgradeButton();
	void DidTapReadyButton();
	/// <summary>
	/// The three lobby option toggles arrive together in one call, in the order tournament rules,
	/// game timer, game series.
	/// </summary>
	void DidSaveGameOptions(bool tournamentRules, bool gameTimer, bool gameSeries);
	/// <summary>
	/// MatchSceneName is passed as the new scene only; the previous scene is not supplied.
	/// </summary>
	void DidChangeScene(MatchSceneName newScene);
	void PanelWillAppear();
}

/// <summary>
/// Read-only queries that drive the lobby's rows and widgets. Every row-based method takes the same
/// row index that the delegate's DidTap methods receive.
/// </summary>
public interface IGameLobbyMenuBehaviorViewModel {
	AIDifficultyMode AIDifficultyForPlayerRow(int row);
	PlayerColor PlayerColorForPlayerRow(int row);
	string InvitedPlayerNameForPlayerRow(int row);
	string PlayerNameForPlayerRow(int row);
	string DeckNameForPlayerRow(int row);
	string TextForReadyButton();

	/// <summary>
	/// The Can... queries report whether a row control accepts input; the ShouldShow... queries
	/// report whether a row decoration is displayed.
	/// </summary>
	bool CanEditDeckForPlayerRow(int row);
	bool CanEditPlayerColorForRow(int row);
	bool CanChangeAIDifficultyForPlayerRow(int row);
	bool CanPressRemoveForPlayerRow(int row);

	bool ShouldShowAIDifficultyInFlagForPlayerRow(int row);
	bool ShouldShowCheckForPlayerRow(int row);
	bool ShouldShowSeriesMedalsForPlayerRow(int row);

	bool IsPlayerReadyForRow(int row);
	int SeriesMedalsForPlayerRow(int row);

	/// <summary>
	/// The Is...Active and Is...Enabled queries carry no row, except the add-AI and invite buttons,
	/// which vary per row.
	/// </summary>
	bool IsReadyButtonActive();
	bool IsActionButtonActive();
	bool IsActionButtonEnabled();
	bool IsAddAIButtonActiveForRow(int row);
	bool IsInviteButtonActiveForRow(int row);
	bool IsAbandonButtonActive();
	bool IsCancelButtonActive();
	bool IsOptionsButtonActive();

	bool IsOptionIconsWidgetActive();
	bool IsTopSingleOptionsWidgetActive();
	bool IsTopDoubleOptionsWidgetActive();
	bool IsTimerIconEnabled();
	bool IsRulesIconEnabled();
	bool IsSeriesIconEnabled();

	bool ShouldShowGameChatToggle();
}
