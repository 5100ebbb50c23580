/*
 * Turns the state of an AuthoritativeMatch into the text and on/off flags that a lobby menu shows
 * for each player row and for its buttons. Each row number is an index into the match's
 * PlayerMatchEntries, and a row past the end of that list gets a neutral default such as
 * Unselected, an empty string or false. Most permissions depend on two things: whether the
 * logged-in user is the host, and whether a game series is running and already in progress. The
 * only state is the match reference, so each answer reflects the match as it is at the moment of
 * the call.
 */
using System;
using CymeMex.Models.v1;
using UnityEngine;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Models;

public class OnlineGameLobbyMenuViewModel : IGameLobbyMenuBehaviorViewModel
{
    /// <summary>
    /// Every query reads this match live, so swapping it makes all later answers follow the new
    /// match without any other reset.
    /// </summary>
    public AuthoritativeMatch AuthMatch { get; set;}

    public OnlineGameLobbyMenuViewModel (AuthoritativeMatch authMatch) {
        AuthMatch = authMatch;
    }

    /// <summary>
    /// A player is matched to the logged-in user by ServiceIdentifier from the CymeMexSettings
    /// singleton, not by username.
    /// </summary>
    private bool IsPlayerLoggedInPlayer (PlayerMatchEntry playerMatchEntry) {

        return playerMatchEntry.User.ServiceIdentifier.Equals (CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier); 
    }

    /// <summary>
    /// Rows at or beyond the entry count are empty slots; with two entries, rows 0 and 1 exist and
    /// row 2 does not.
    /// </summary>
    private bool PlayerExistsForRow (int row) {

        return AuthMatch.PlayerMatchEntries.Count > row;
    }
      
    //MARK: IGameLobbyMenuBehaviorViewModel Implementation
      
    public AIDifficultyMode AIDifficultyForPlayerRow (int row) {
        
        if (PlayerExistsForRow (row)) {

            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries [row];

            // A human entry reports Unselected even if it carries an AIDifficulty value, so only
            // AI rows show a difficulty.
            return playerMatchEntry.PlayerAIType == AIType.NotAI ? AIDifficultyMode.Unselected : playerMatchEntry.AIDifficulty;
        }

        return AIDifficultyMode.Unselected;
    }

    public PlayerColor PlayerColorForPlayerRow (int row) {

        if (PlayerExistsForRow (row)) {

            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries [row];

            return playerMatchEntry.PlayerColor;
        }

        return PlayerColor.Unselected;
    }

    public string PlayerNameForPlayerRow  (int row) {

        if (PlayerExistsForRow (row)) { 

            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries [row];

            // A player who has only been invited gets no plain name here, because
            // InvitedPlayerNameForPlayerRow shows that name instead.
            return playerMatchEntry.InviteStatus == MatchInviteStatus.Invited ? string.Empty : playerMatchEntry.User.Username;
        }

        return string.Empty;
    }

    public string InvitedPlayerNameForPlayerRow (int row) {
        
        if (PlayerExistsForRow (row)) { 
            
            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries [row];

            // Builds a label from bracketed colour codes, each opened with a hex colour and closed
            // by [-]: the username in gray, then "(invitation sent)" in the invitation colour.
            return playerMatchEntry.InviteStatus == MatchInviteStatus.Invited ? "[" + OrtusColors.HexForColor(OrtusColors.NewLabelGray ) + "]" + playerMatchEntry.User.Username + " [-][" + OrtusColors.HexForColor(OrtusColors.InvitationSentOnlineColor) + "](invitation sent)[-]" : string.Empty;
        }

        return string.Empty;
    }

    public string TextForReadyButton() {

        // The label gives the opposite of the local player's current state, so the button toggles
        // readiness.
        return AuthMatch.IsLocalPlayerReady () ? "UNREADY" : "READY";
    }

    public string DeckNameForPlayerRow(int row) {

        if (AuthMatch.PlayerMatchEntries.Count > row) { 

            var playerMatchEntry = AuthMatch.PlayerMatchEntries [row];

            // The deck name is shown only on the logged-in user's own row, so other players' decks
            // stay hidden.
            return (IsPlayerLoggedInPlayer(playerMatchEntry) && playerMatchEntry.Deck != null) ? playerMatchEntry.Deck.Name : string.Empty;
        }

        return string.Empty;
    }
    public bool CanEditDeckForPlayerRow (int row) {

        if (PlayerExistsForRow (row)) {

            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries [row];

            // The && binds before ?:, so in a series your own row can be edited unless
            // SeriesLocked is set, and outside a series only your own row can be edited.
            return IsPlayerLoggedInPlayer (playerMatchEntry) && AuthMatch.GameSeries ? !playerMatchEntry.SeriesLocked : IsPlayerLoggedInPlayer (playerMatchEntry);
        }

        return false;
    }

    public bool CanChangeAIDifficultyForPlayerRow (int row) {

        if (PlayerExistsForRow (row)) {

            if (AuthMatch.GameSeries && AuthMatch.IsInProgressSeries ())
                return false;

            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries [row];
 
            // Only the host may change difficulty, and only on AI rows.
            return IsPlayerLoggedInPlayer (AuthMatch.HostMatchEntry) && !(playerMatchEntry.PlayerAIType == AIType.NotAI);
        }

        return false;
    }

    public bool CanPressRemoveForPlayerRow (int row) {

        if (PlayerExistsForRow (row)) {

            if (AuthMatch.GameSeries && AuthMatch.IsInProgressSeries ())
                return false;

            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries [row];

            // The host may remove anyone but himself.
            return IsPlayerLoggedInPlayer (AuthMatch.HostMatchEntry) && !IsPlayerLoggedInPlayer (playerMatchEntry);
        }

        return false;
    }

    public bool CanEditPlayerColorForRow (int row) {

        if (PlayerExistsForRow (row)) {

            if (AuthMatch.GameSeries && AuthMatch.IsInProgressSeries ()) {
                return false;
            }

            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries [row];

            // An AI row's colour follows the host-only difficulty rule, while a human can change
            // only his own colour; the in-progress-series case has already returned false above.
            return playerMatchEntry.PlayerAIType != AIType.NotAI ? CanChangeAIDifficultyForPlayerRow (row) : 
                                                                                IsPlayerLoggedInPlayer (AuthMatch.PlayerMatchEntries[row]);
        }

        return false;
    }

    public bool ShouldShowCheckForPlayerRow(int row)
    {

        if (PlayerExistsForRow(row))
        {
            var playerMatchEntry = AuthMatch.PlayerMatchEntries[row];
            if (playerMatchEntry.PlayerAIType != AIType.NotAI)
                return false;

            if (IsPlayerLoggedInPlayer(playerMatchEntry))
            {
                // On your own row, the check appears only once a series has locked your entry.
                return (AuthMatch.GameSeries && playerMatchEntry.SeriesLocked) ? true : false;
            }
            else
            {
                // On another human's row, the check appears once they are past the Invited status.
                return (playerMatchEntry.InviteStatus == MatchInviteStatus.Invited) ? false : true;
            }
        }

        return false;
    }

    public bool ShouldShowAIDifficultyInFlagForPlayerRow(int row)
    {

        if (PlayerExistsForRow(row))
        {

            var playerMatchEntry = AuthMatch.PlayerMatchEntries[row];

            // For AI rows, a non-host always sees the difficulty flag, and the host sees it only
            // while a series is in progress, when difficulty can no longer be edited.
            return (AuthMatch.IsLocalPlayerHost() && playerMatchEntry.PlayerAIType != AIType.NotAI && AuthMatch.GameSeries && AuthMatch.IsInProgressSeries()) ? true :     //in series
                    (!AuthMatch.IsLocalPlayerHost() && playerMatchEntry.PlayerAIType != AIType.NotAI) ? true :                                                          //not host
                    false;                                                                                                                                              //else
        }

        return false;
    }

    public bool ShouldShowSeriesMedalsForPlayerRow(int row)
    {

        if (PlayerExistsForRow(row))
        {

            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries[row];

            // Medals are hidden for pending invitees and are shown only when the match is a
            // series.
            return (playerMatchEntry.InviteStatus == MatchInviteStatus.Invited) ? false : AuthMatch.GameSeries;
        }

        return false;
    }

    public bool IsPlayerReadyForRow (int row) {

        if (PlayerExistsForRow (row)) {

            PlayerMatchEntry playerMatchEntry = AuthMatch.PlayerMatchEntries [row];

            return playerMatchEntry.Ready;
        }

        return false;
    }
      
    public int SeriesMedalsForPlayerRow (int row) {

        // Reads SeriesPoints directly, with no PlayerExistsForRow check.
        return AuthMatch.PlayerMatchEntries [row].SeriesPoints;
    }

    public bool IsReadyButtonActive () {

        // Only guests ready up, and the host starts the match instead.
        return !AuthMatch.IsLocalPlayerHost ();
    }

    public bool IsInviteButtonActiveForRow (int row) {

        if (AuthMatch.GameSeries && AuthMatch.IsInProgressSeries())
            return false;

        // Invite and Add AI share the same rule: host only, a free seat left, the row empty, and
        // no series in progress.
        return AuthMatch.IsLocalPlayerHost() && !AuthMatch.IsMatchFull() && !PlayerExistsForRow(row);
    }

    public bool IsAddAIButtonActiveForRow (int row) {

        if (AuthMatch.GameSeries && AuthMatch.IsInProgressSeries())
            return false;

        return AuthMatch.IsLocalPlayerHost () && !AuthMatch.IsMatchFull () && !PlayerExistsForRow (row);
    }

    public bool IsCancelButtonActive () {

        return AuthMatch.IsLocalPlayerHost ();
    }

    public bool IsAbandonButtonActive () {

        // The host can never abandon, and in a series a guest can abandon only before the series
        // is in progress.
        return (AuthMatch.GameSeries && !AuthMatch.IsLocalPlayerHost()) ? !AuthMatch.IsInProgressSeries() : !AuthMatch.IsLocalPlayerHost();
    }

    public bool IsActionButtonActive () {

        return AuthMatch.IsLocalPlayerHost ();
    }

    public bool IsActionButtonEnabled ()
    {

        // Start requires the host and at least two entries, so a host alone can never start.
        if (AuthMatch.IsLocalPlayerHost() && AuthMatch.PlayerMatchEntries.Count > 1)
        {
            // Any pending invite blocks the start; for example, three entries with one still
            // Invited returns false.
            if (!AuthMatch.PlayerMatchEntries.Any(x => x.InviteStatus.Equals(MatchInviteStatus.Invited)))
            {
                // Every entry, AI rows included, must be Ready.
                if (!AuthMatch.PlayerMatchEntries.Any(x => !x.Ready))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsOptionsButtonActive () {

        // A series host loses the options button once the series is in progress, and a non-host
        // never has it.
        return AuthMatch.GameSeries && AuthMatch.IsLocalPlayerHost() ? 
            !AuthMatch.IsInProgressSeries() : 
            AuthMatch.IsLocalPlayerHost();
    }

    public bool IsOptionIconsWidgetActive ()
    {
        // The read-only icons replace the options button whenever that button is hidden.
        return !IsOptionsButtonActive();
    }

    public bool IsTopSingleOptionsWidgetActive()
    {
        return false;
    }

    public bool IsTopDoubleOptionsWidgetActive()
    {
        return true;
    }

    public bool IsTimerIconEnabled () {

        return AuthMatch.TurnTimersEnabled;
    }

    public bool IsRulesIconEnabled () {

        return AuthMatch.TournamentRules;
    }

    public bool IsSeriesIconEnabled () {

        return AuthMatch.GameSeries;
    }

    public bool ShouldShowGameChatToggle () {

        return true;
    }
}
