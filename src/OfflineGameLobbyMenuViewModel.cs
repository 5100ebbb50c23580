/*
 * Answers the lobby menu's per-row questions from the match's entries, one row per entry in list
 * order. Rows at or past the entry count are empty slots. Human rows can edit deck and color; CPU
 * rows can change color and difficulty and can be removed; empty rows offer only an add-AI button.
 * Options that do not apply offline return fixed values.
 */
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;

public class OfflineGameLobbyMenuViewModel : IGameLobbyMenuBehaviorViewModel
{
	public OfflineGameLobbyMenuViewModel(AuthoritativeMatch authMatch)
	{
		AuthMatch = authMatch;
	}

	public AuthoritativeMatch AuthMatch
	{
		get;
		set;
	}

	bool IsPlayerControlledByHuman(PlayerMatchEntry playerMatchEntry)
	{
		return playerMatchEntry.PlayerAIType == AIType.NotAI;
	}

	/// <summary>
	/// Unselected is returned for both human rows and empty rows, so this value alone cannot tell
	/// those two apart.
	/// </summary>
	public AIDifficultyMode AIDifficultyForPlayerRow(int row)
	{
		if(PlayerExistsForRow(row))
		{
			PlayerMatchEntry pme = AuthMatch.PlayerMatchEntries[row];
			if(IsPlayerControlledByHuman(pme))
			{
				return AIDifficultyMode.Unselected;
			}
			else
			{
				return pme.AIDifficulty;
			}
		}
		else
		{
			return AIDifficultyMode.Unselected;
		}
	}

	/// <summary>
	/// Only the upper bound is checked, so row must be non-negative. With three entries, rows 0 to
	/// 2 exist and row 3 is the first empty slot.
	/// </summary>
	bool PlayerExistsForRow(int row)
	{
		return AuthMatch.PlayerMatchEntries.Count > row;
	}

	public PlayerColor PlayerColorForPlayerRow(int row)
	{
		if(PlayerExistsForRow(row))
		{
			PlayerMatchEntry pme = AuthMatch.PlayerMatchEntries[row];
			return pme.PlayerColor;
		}
		else
		{
			return PlayerColor.Unselected;
		}
	}

	public string PlayerNameForPlayerRow(int row)
	{
		if(PlayerExistsForRow(row))
		{
			PlayerMatchEntry pme = AuthMatch.PlayerMatchEntries[row];
			return pme.User.Username;
		}
		else
		{
			return string.Empty;
		}
	}

	public string InvitedPlayerNameForPlayerRow(int row)
	{
		return string.Empty;
	}

	public string TextForReadyButton()
	{
		return string.Empty;
	}

	public string DeckNameForPlayerRow(int row)
	{
		if(PlayerExistsForRow(row))
		{
			PlayerMatchEntry pme = AuthMatch.PlayerMatchEntries[row];
			if(IsPlayerControlledByHuman(pme))
			{
				// CPU rows show no deck name.
				return pme.Deck.Name;
			}
			else
			{
				return string.Empty;
			}
		}
		else
		{
			return string.Empty;
		}
	}

	public bool CanEditDeckForPlayerRow(int row)
	{
		if(PlayerExistsForRow(row))
		{
			PlayerMatchEntry pme = AuthMatch.PlayerMatchEntries[row];
			return IsPlayerControlledByHuman(pme);
		}
		else
		{
			return false;
		}
	}

	public bool CanEditPlayerColorForRow(int row)
	{
		return PlayerExistsForRow(row);
	}

	public bool CanChangeAIDifficultyForPlayerRow(int row)
	{
		if(PlayerExistsForRow(row))
		{
			PlayerMatchEntry pme = AuthMatch.PlayerMatchEntries[row];
			return !IsPlayerControlledByHuman(pme);
		}
		else
		{
			return false;
		}
	}

	public bool CanPressRemoveForPlayerRow(int row)
	{
		// Remove is offered exactly where difficulty can change, which is on existing CPU rows.
		return CanChangeAIDifficultyForPlayerRow(row);
	}

	public bool ShouldShowAIDifficultyInFlagForPlayerRow(int row)
	{
		return false;
	}

	public bool ShouldShowCheckForPlayerRow(int row)
	{
		return false;
	}

	public bool ShouldShowSeriesMedalsForPlayerRow(int row)
	{
		return false;
	}

	public bool IsPlayerReadyForRow(int row)
	{
		return true;
	}

	public int SeriesMedalsForPlayerRow(int row)
	{
		return 0;
	}

	public bool IsReadyButtonActive()
	{
		return false;
	}

	public bool IsActionButtonEnabled()
	{
		// A match needs at least two entries before it can be started.
		return AuthMatch.PlayerMatchEntries.Count >= 2;
	}

	public bool IsInviteButtonActiveForRow(int row)
	{
		return false;
	}

	public bool IsAddAIButtonActiveForRow(int row)
	{
		// Every empty slot offers add-AI, so with two entries, rows 2 and above all show the
		// button.
		return !PlayerExistsForRow(row);
	}

	public bool IsCancelButtonActive()
	{
		return false;
	}

	public bool IsAbandonButtonActive()
	{
		return false;
	}

	public bool IsActionButtonActive()
	{
		return true;
	}

	public bool IsOptionsButtonActive()
	{
		return true;
	}

	public bool IsOptionIconsWidgetActive()
	{
		return false;
	}

	public bool IsTopSingleOptionsWidgetActive()
	{
		return true;
	}

	public bool IsTopDoubleOptionsWidgetActive()
	{
		return false;
	}

	public bool IsTimerIconEnabled()
	{
		return AuthMatch.TurnTimersEnabled;
	}

	public bool IsRulesIconEnabled()
	{
		return AuthMatch.TournamentRules;
	}

	public bool IsSeriesIconEnabled()
	{
		return false;
	}

	public bool ShouldShowGameChatToggle()
	{
		return false;
	}

}
