/*
 * Receives taps from one lobby row widget. Each tap passes the row behavior object itself rather
 * than an index, so the row is identified by its widget.
 */
using System;
using CymeMex.Models.v1;
using UnityEngine;
using Assets.Scripts;

public interface IGameLobbyRowWidgetBehaviorDelegate {
	void DidTapPlayerColorButton(GameLobbyRowWidgetBehavior rowBehavior);
	void DidTapPlayerNameButton(GameLobbyRowWidgetBehavior rowBehavior);
	void DidTapPlayerDeckButton(GameLobbyRowWidgetBehavior rowBehavior);
	/// <summary>
	/// The chosen difficulty is handed back through the callback.
	/// </summary>
	void DidTapDifficultyModeForRow(GameLobbyRowWidgetBehavior rowBehavior, Action<AIDifficultyMode> callback);
	void DidTapAddAIForRow(GameLobbyRowWidgetBehavior rowBehavior);
	void DidTapRemovePlayerForRow(GameLobbyRowWidgetBehavior rowBehavior);
	void DidTapInviteButtonForRow(GameLobbyRowWidgetBehavior rowBehavior);
	void DidTapPreviewDeckButton(GameLobbyRowWidgetBehavior rowBehavior);
	/// <summary>
	/// The upgrade tap is the only method here that carries no row.
	/// </summary>
	void DidTapUpgradeButton();
}
