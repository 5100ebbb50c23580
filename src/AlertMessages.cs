/*
 * Holds the client's player-facing text in one static class: button labels, confirmation prompts,
 * result notices, short captions shown while a request runs, local validation texts, and one
 * message for each server error subcode. Most members are constants that callers read directly. C#
 * copies const values into the calling code at compile time, so a reworded string only takes
 * effect in assemblies rebuilt against it. The static constructor fills a private dictionary that
 * maps ServiceReturnCodeMinor values to these constants, and GetErrorMessageForSubCode reads from
 * it. This is how a server reply's minor code becomes display text.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;

public static class AlertMessages
{
    /// <summary>
    /// Single-word upper-case captions kept together, so every alert can share the same wording for
    /// its heading and buttons.
    /// </summary>
    public const string NoticeHeading = "NOTICE";
    public const string OK = "OK";
    public const string Cancel = "CANCEL";
    public const string Upgrade = "UPGRADE";
    public const string Update = "UPDATE";
    public const string Delete = "DELETE";
    public const string Forfeit = "FORFEIT";
    public const string Continue = "CONTINUE";
    public const string Reset = "RESET";

    /// <summary>
    /// Yes-or-no prompts written as complete sentences with no placeholders, so callers can show
    /// them unchanged.
    /// </summary>
    public const string ConfirmAbandonGame = "Are you sure you want to abandon this game?";
    public const string ConfirmCancelGame = "Are you sure you want to cancel this game?";
    public const string ConfirmUpgrade = "Would you like to upgrade your account to gain access to this feature?";
    public const string ConfirmOverwriteDeck = "Are you sure you want to overwrite this deck?";
    public const string ConfirmDeleteDeck = "Are you sure you want to delete this deck?";
    public const string ConfirmDeleteGame = "Are you sure you want to delete this game?";
    public const string ConfirmDecline = "Are you sure you want to decline this game?";
    public const string ConfirmRemoveFriend = "Are you sure you want to remove this friend?";
    public const string ConfirmDeclineFriend = "Are you sure you want to decline this friend request?";
    public const string ConfirmCancelFriend = "Are you sure you want to cancel this friend request?";
    /// <summary>
    /// The only prompt that lists what will be lost: settings, saved games and custom decks all go
    /// in one reset.
    /// </summary>
    public const string ConfirmResetGame = "Are you sure you want to reset? This will delete all settings, saved games and custom decks.";
    public const string ConfirmForfeitGame = "Are you sure you want to forfeit this game?";
    /// <summary>
    /// Unlike its neighbours, this is a format string whose {0} slot takes a name through
    /// string.Format. For example, string.Format(ConfirmChangePlayer, "Player 2") gives "Player 2's
    /// Turn". Shown without formatting, the braces would appear literally.
    /// </summary>
    public const string ConfirmChangePlayer = "{0}'s Turn";

    /// <summary>
    /// Statements reporting something that has already happened, in contrast to the questions
    /// above.
    /// </summary>
    public const string PasswordResetMessage = "A temporary password has been sent to your email address.";
    public const string PasswordChangeMessage = "Your password has been changed.";
    public const string UsernameChangeMessage = "Your username has been changed.";
    public const string MatchCancelledMessage = "The host has cancelled the match.";
    public const string MatchKickedMessage = "The host has removed you from the match.";
    /// <summary>
    /// A generic fallback that names no cause, unlike the per-subcode texts further down.
    /// </summary>
    public const string ServerErrorMessage = "The server has encountered an error. Please try again later.";
    /// <summary>
    /// Named after HTTP status 401 (Unauthorized). It is separate from ExpiredAuthorizationMessage
    /// and InvalidAuthorizationMessage below, which are reached through the subcode table instead.
    /// </summary>
    public const string HTTPError401Message = "Your session has expired. Please log in again.";


    /// <summary>
    /// Short captions with no closing punctuation, each naming a request that is still in progress.
    /// </summary>
    public const string WaitingForServerMessage = "Waiting for server";
    public const string LoginMessage = "Logging in";
    public const string CreateAccountMessage = "Creating account";
    public const string SearchForGamesMessage = "Searching for games";
    public const string PlayOnlineMessage = "Retrieving games";
    public const string CreateMatchMessage = "Creating game";
    public const string JoinMatchMessage = "Joining game";
    public const string ReconnectMatchMessage = "Reconnecting to game";
    public const string RemovingInviteMessage = "Canceling invite";
    public const string DeclineMatchInviteMessage = "Declining game";
    /// <summary>
    /// ChangePlayerMatchEntryMessage and SavingSettings hold identical text but are separate
    /// constants, so either can be reworded without affecting the other's callers.
    /// </summary>
    public const string ChangePlayerMatchEntryMessage = "Saving settings";
    public const string SavingSettings = "Saving settings";
    public const string AddingAiPlayerMessage = "Adding player";
    public const string RemovingPlayerMessage = "Removing player";
    public const string ReadyUpMessage = "Readying up";
    public const string UnreadyMessage = "Changing to unready";
    public const string LeaveMatchMessage = "Leaving game";
    public const string ForfeitMatchMessage = "Forfeiting game";
    public const string CancelMatchMessage = "Canceling game";
    public const string ResettingPasswordMessage = "Resetting password";
    public const string ChangingPasswordMessage = "Changing password";
    public const string ChangingUsernameMessage = "Changing username";
    public const string ReturningToLobbyMessage = "Returning to Lobby";
    public const string StartMatchMessage = "Starting game";
    public const string LastGameMessage = "Continuing last game";
    public const string SubmittingFeedbackMessage = "Submitting Feedback";
    public const string SavingProgress = "Saving Progress";
    public const string UpdatingProgress = "Updating Progress";
    public const string SubmittingActivationCode = "Submitting Code";
	public const string LookingForUnfinishedMatch = "Looking for Unfinished Match";
    public const string CancelingSearchMessage = "Canceling search";
    /// <summary>
    /// The three leaderboard captions use the same "Retrieving" wording as PlayOnlineMessage.
    /// </summary>
    public const string LeaderboardsSeasonHistory = "Retrieving history";
    public const string LeaderboardsPlacementSummary = "Retrieving stats";
    public const string LeaderboardsGetLeaderboard = "Retrieving leaderboard";
    public const string UpdatingDecks = "Updating Decks";
    public const string FavoritingDeck = "Favoriting Deck";
    public const string UnfavoritingDeck = "Unfavoriting Deck";
    public const string DeletingDeck = "Deleting Deck";
    public const string SavingDeck = "Saving Deck";
	/// <summary>
	/// Captions for the Steam link and unlink requests; the matching result texts sit in the Steam
	/// group near the end.
	/// </summary>
	public const string LinkingSteam = "Linking Steam Account";
	public const string UnlinkingSteam = "Unlinking Steam Account";

    
    /// <summary>
    /// No constant from here down to HitCloudDeckLimit is entered in the dictionary.
    /// GetErrorMessageForSubCode never returns them, so callers must reference them by name.
    /// </summary>
    public const string InvalidEmailAddress = "Please enter a valid email address.";
    public const string InvalidDateOfBirth = "Sorry, you can't create an account due to age restrictions.";
    public const string MatchCannotResume = "Sorry, this match cannot be resumed.";
    /// <summary>
    /// The limits quoted in this text and in PasswordTooShort are only wording. LogInValidation
    /// enforces them, so a changed limit has to be updated in both places.
    /// </summary>
    public const string InvalidUsername = "Username must be 1 to 25 characters in length.";
    public const string PasswordTooShort = "Passwords must be at least 6 characters in length";
    /// <summary>
    /// These two cover opposite checks. The first is for a confirmation entry that differs from the
    /// password; the second is for a new password equal to the old one.
    /// </summary>
    public const string PasswordsDoNotMatch = "Passwords do not match.";
    public const string PasswordsAreTheSame = "Passwords must be different.";
	public const string LastGameCompleted = "This game has already completed.";
	public const string FriendRequestAlreadySent = "You have already sent a friend request to this user.";
    public const string ConnectionIssues = "Sorry, we are experiencing some connection issues. Please press OK to return to the menu.";
    /// <summary>
    /// The count of four exists only in this wording; no value in this class holds or checks it.
    /// </summary>
    public const string HitCloudDeckLimit = "You may not have more than four favorited decks.";


    /// <summary>
    /// Turns a server minor return code into display text using two dictionary reads: ContainsKey
    /// tests for an entry and the indexer fetches it. For example, MatchDTONotFull returns "The
    /// match is not full.", and AiPlayerNotFound returns the shared AiPlayerFailureMessage. The
    /// first call runs the static constructor, so the table is always filled before any lookup.
    /// </summary>
    public static string GetErrorMessageForSubCode(ServiceReturnCodeMinor subCode)
    {
        // This check turns a missing entry into the descriptive exception below, instead of the
        // KeyNotFoundException the indexer alone would throw.
        if (subCodeDictionary.ContainsKey(subCode))
        {
            return subCodeDictionary[subCode];
        }
        else
        {
            // An unmapped code raises an error rather than falling back to generic text; callers
            // receive a plain System.Exception and must catch it or let it propagate.
            // Concatenation calls the enum's ToString. The text therefore carries the member name,
            // or just the number for a value with no named member.
            throw new Exception("No associated error message for subCode: " + subCode);
        }
    }




    /// <summary>
    /// One constant per server subcode, named after the enum member it answers. Several hold the
    /// same text, such as "Match not found.", which appears three times. This lets each subcode's
    /// wording change on its own.
    /// </summary>
    public const string SubCodeNoneErrorMessage = "Unknown server error. Subcode: NONE.";
    public const string UserDTOEmailValidationMessage = "Invalid email address.";
    public const string UserDTOPasswordValidationMessage = "Password is incorrect.";
    public const string UserDTOUserNameValidationMessage = "Invalid username.";
    public const string UserDTOUserNameExistsMessage = "This username has already been taken.";
    public const string UserDTOEmailExistsMessage = "This email address is already registered.";
    /// <summary>
    /// Does not say whether the ID or the password was wrong; this one text is all that
    /// UserDTOUserNotFound produces.
    /// </summary>
    public const string UserDTOUserNotFoundMessage = "The user ID or password that you entered is incorrect. Please try again.";
    public const string UserDTOEmailNotFoundMessage = "Could not find an account with that email address.";
    /// <summary>
    /// Mentions both username and email, since the friend lookup subcode does not say which was
    /// used.
    /// </summary>
    public const string FriendListDTOTargetUserNotFoundMessage = "Could not find an Account with that username or email.";
    public const string FriendListDTOCantInviteSelfMessage = "You cannot invite yourself as a friend.";
    public const string FriendListDTOTargetUserUsernameValidationMessage = "Target username validation error.";
    public const string FriendListDTOTargetUserEmailValidationMessage = "Target user email validation error.";
    public const string FriendListDTOTargetUserIdValidationMessage = "Target user ID validation error.";
    public const string FriendListDTOInvitationNotFoundMessage = "Invitation not found.";
    /// <summary>
    /// Same wording as FriendListDTOTargetUserIdValidationMessage; it is kept separate like the
    /// other repeated texts.
    /// </summary>
    public const string MatchInviteDTOTargetUserIdValidationMessage = "Target user ID validation error.";
    public const string MatchInviteDTOMatchIdValidationMessage = "Match ID validation error.";
    public const string MatchInviteDTOMatchEntryValidationMessage = "Match Entry validation error.";
    public const string MatchInviteDTOTargetUserNotFoundMessage = "Target user not found.";
    public const string MatchInviteDTOMatchNotFoundMessage = "Match not found.";
    public const string MatchInviteDTOInviteNotFoundMessage = "Match invitation not found.";
    public const string MatchInviteDTOMatchIsFullMessage = "Match is full.";
    public const string MatchInviteDTOUserAlreadyInvitedMessage = "User already invited.";
    public const string MatchInviteDTOMatchNotConnectedToInviteMessage = "Match not connected to invitation error.";
    public const string MatchInviteDTOInviteAlreadyAcceptedMessage = "Invitation already accepted.";
    public const string MatchInviteDTOMatchAlreadyStartedMessage = "The match has already started.";
    /// <summary>
    /// The only match-invite text phrased as a permission problem for the player rather than as a
    /// server-side state.
    /// </summary>
    public const string MatchInviteDTOUserNotAuthorizedMessage = "You do not have permission to remove this invitation.";
    /// <summary>
    /// The two match settings texts cover the player count and the host's own entry.
    /// </summary>
    public const string MatchSettingsDTOInvalidPlayerNumberMessage = "Invalid player number for match.";
    public const string MatchSettingsDTOHostMatchEntryMissingMessage = "Host match entry is missing.";
    public const string MatchDTOMatchIdValidationMessage = "Match ID validation error.";
    public const string MatchDTOMatchNotFoundMessage = "Match not found.";
    public const string MatchDTOInvalidUserMessage = "Invalid user error.";
    public const string MatchDTONotReadyMessage = "Not all players are ready.";
    public const string MatchDTONotFullMessage = "The match is not full.";
    public const string MatchDTOMatchAlreadyStartedMessage = "The match has already started.";
    /// <summary>
    /// Its enum key, MatchColorAlreadyInUse, has no DTO prefix, unlike the surrounding match keys.
    /// </summary>
    public const string MatchColorAlreadyInUseMessage = "Color already in use.";
    public const string SearchParametersDTOValidationMessage = "Search parameters validation error.";
    public const string MatchActionDTOMatchIdValidationMessage = "Match ID validation error.";
    public const string MatchActionDTOActionValidationMessage = "Action validation error.";
    public const string MatchActionDTOMatchNotFoundMessage = "Match not found.";
    public const string MatchActionDTOCommitActionExceptionMessage = "Commit action exception.";
    public const string MatchActionDTOWrongUserForPlayerMessage = "Wrong user ID for player.";
    public const string MatchActionDTOOutOfTurnExceptionMessage = "Out of turn exception.";
    public const string RegistrationDTOValidationMessage = "Registration validation error.";
    /// <summary>
    /// Admin texts keep technical wording, unlike the friendlier player-side messages.
    /// </summary>
    public const string AdminUserIdTokenMessage = "Admin user ID token error.";
    public const string AdminInvalidCredentialsMessage = "Admin invalid credentials error.";
    /// <summary>
    /// The subcode counterpart of ConfirmUpgrade: both point the player to an account upgrade.
    /// </summary>
    public const string UserLacksPrivilegeMessage = "You must upgrade your account to perform this action.";
    public const string JSONParseErrorMessage = "JSON parse error.";
    public const string BadObjectTypeMessage = "Bad object type.";
    /// <summary>
    /// Reached through the ClientServerVersionMismatch subcode. This class only supplies the
    /// wording; it does nothing to stop play.
    /// </summary>
    public const string ClientServerVersionMismatchMessage = "A new version of CymeMex is available. Please update to continue playing.";
    public const string NoPlatformVersionInfoMessage = "No platform version found.";
    public const string InvalidPlatformVersionMessage = "Invalid platform version found.";
    /// <summary>
    /// The three receipt and device texts send the player to support rather than suggesting a
    /// retry.
    /// </summary>
    public const string ReceiptDataErrorMessage = "Receipt data error. Please contact CymeMex support.";
    public const string ReceiptServerUnavailableMessage = "Receipt server unavailable. Please contact CymeMex support.";
    public const string InvalidDeviceInfoMessage = "Invalid device info. Please contact CymeMex support.";
    public const string NoPlatformPriceInfoMessage = "Could not find upgrade price information.";
    /// <summary>
    /// Returned for ExpiredAuthorization. Unlike HTTPError401Message above, it asks the player to
    /// log out before logging back in.
    /// </summary>
    public const string ExpiredAuthorizationMessage = "Your account session has expired. Please log out and back in again.";
    public const string InvalidAuthorizationMessage = "Account authorization failed. Please log in again.";
    /// <summary>
    /// The one AI player code with its own text; AiPlayerFailureMessage below is shared by five
    /// other AiPlayer subcodes.
    /// </summary>
    public const string AiPlayerMatchAlreadyFullMessage = "Could not add AI because match is already full.";
    public const string AiPlayerFailureMessage = "There was an error modifying the AI player.";
    /// <summary>
    /// Chat constant names drop the usual Message suffix. ChatInvalidID answers
    /// ChatMessageMatchIdValidation, the only chat pairing whose names differ.
    /// </summary>
    public const string ChatInvalidID = "Chat message had an incorrect match ID.";
    public const string ChatMessageMatchNotFound = "Could not find match ID for chat message.";
    public const string ChatMessageNotFromSender = "Could not send chat message.";
    public const string ChatMessageSenderNotInMatch = "Incorrect user and match data for chat message.";
    public const string ChatMessageNotFound = "Could not find chat message.";
    public const string ChatMessageFromWrongMatch = "Wrong match ID for chat message.";
    public const string SquelchMatchIdValidation = "Wrong match ID for muting player.";
    public const string SquelchSquelchedUserIdValidation = "No user ID for muting player.";
    public const string SquelchMatchNotFound = "Could not find match for muting player.";
    public const string SquelchSquelchedUserNotFound = "Muted player has wrong user ID.";
    public const string SquelchSenderNotInMatch = "Muted player was not found in match.";
    public const string SquelchSquelchedUserNotInMatch = "Muted player was not found in match";
    public const string SquelchNotFound = "Mute status could not be found.";
    /// <summary>
    /// Match request constants carry exactly the names of their subcodes, so each pairing in the
    /// constructor is one-to-one by name.
    /// </summary>
    public const string MatchRequestNotFound = "Match request could not be found.";
    public const string MatchRequestInvalidPlayerCount = "Invalid player count in match request.";
    public const string MatchRequestUserNotAuthorized = "Not authorized for to make a match request.";
    public const string MatchRequestAlreadyPending = "Match request is already pending.";
    public const string MatchRequestNotPending = "Match request is not pending.";
    public const string MatchRequestAlreadyConfirmed = "Match request has already been confirmed.";
    public const string MatchRequestMatchAlreadyStarted = "Match has already been started.";
    /// <summary>
    /// Mapped from UnhandledException, giving server-side crashes their own text, separate from
    /// ServerErrorMessage above.
    /// </summary>
    public const string UnhandledServerExceptionMessage = "An unhandled server error has occurred.";
    public const string SendingEmailMessage = "Error sending email.";
    /// <summary>
    /// For ServerMaintenancePeriod; the only subcode text that tells the player to try again later.
    /// </summary>
    public const string ServerMaintenancePeriodMessage = "Sorry, matchmaking is currently down for maintenance. Please try again later.";
    /// <summary>
    /// These three failure texts are not in the subcode table, so callers use them directly.
    /// </summary>
    public const string NotificationRegistrationFailure = "Failed to enable Notifications";
    public const string NotificationUnregistrationFailure = "Failed to disable Notifications";
    public const string DeclineMatchInviteFail = "Failed to decline match invite";

    /// <summary>
    /// Purchase-flow texts. Only UpgradesCodeNotValid and UpgradesCodeIsDuplicate can be reached by
    /// subcode, through PurchaseNotFound and PurchaseAlreadyClaimed.
    /// </summary>
    public const string UpgradesProductNotFound = "Unable to find corresponding product in the iTunes Store.";
    public const string UpgradesPurchaseFailed = "Your Purchase has failed to process.";
    public const string UpgradesCodeNotValid = "Upgrade Activation Code is invalid.";
    public const string UpgradesCodeIsDuplicate = "Upgrade Activation Code has already been used.";
    /// <summary>
    /// Answer MessagingMatchNotFound and MessagingMatchInviteNotFound, whose constant names match
    /// the subcodes exactly.
    /// </summary>
    public const string MessagingMatchNotFound = "Messaging Match Not Found";
    public const string MessagingMatchInviteNotFound = "Messaging MatchInvite Not Found";

    // Steam
    public const string SteamOrtusAlreadyLinked = "Your Ortus Account is Already Linked";
    /// <summary>
    /// Results of Steam linking. The constructor pairs each with a UserSteam subcode whose name
    /// does not always match.
    /// </summary>
    public const string SteamIdNotvalid = "Your Steam ID is invalid.";
    public const string SteamSteamAlreadyLinked = "Your Steam Account is Already Linked";
    public const string SteamOrtusNotLinked = "Your Ortus Account isn't Linked to Steam";

    /// <summary>
    /// Filled once in the static constructor and only read after that; no other member adds,
    /// removes or replaces entries.
    /// </summary>
    private static Dictionary<ServiceReturnCodeMinor, String> subCodeDictionary;

    /// <summary>
    /// Runs once, before GetErrorMessageForSubCode is first called. Reading a const member does not
    /// start it, because those values are compiled into the caller. Dictionary.Add throws
    /// ArgumentException on a repeated key. A subcode listed twice would make this constructor
    /// fail, and every later call to the method would then throw TypeInitializationException.
    /// </summary>
    static AlertMessages()
    {
        // Enum keys compare by their underlying number, so two enum members sharing a value would
        // collide as one key.
        subCodeDictionary = new Dictionary<ServiceReturnCodeMinor, string>();
        // Mapping NONE means a reply that carries no specific subcode still produces text instead
        // of the exception.
        subCodeDictionary.Add(ServiceReturnCodeMinor.NONE, SubCodeNoneErrorMessage);
        // The order here has no effect on lookup; only the set of keys present decides which codes
        // can be turned into text.
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserDTOEmailValidation, UserDTOEmailValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserDTOPasswordValidation, UserDTOPasswordValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserDTOUsernameValidation, UserDTOUserNameValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserDTOUsernameExists, UserDTOUserNameExistsMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserDTOEmailExists, UserDTOEmailExistsMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserDTOUserNotFound, UserDTOUserNotFoundMessage);
        // Friend list entries; each key pairs with the constant of the same name plus the Message
        // suffix.
        subCodeDictionary.Add(ServiceReturnCodeMinor.FriendListDTOTargetUserNotFound, FriendListDTOTargetUserNotFoundMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.FriendListDTOCantInviteSelf, FriendListDTOCantInviteSelfMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.FriendListDTOTargetUserUsernameValidation, FriendListDTOTargetUserUsernameValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.FriendListDTOTargetUserEmailValidation, FriendListDTOTargetUserEmailValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.FriendListDTOTargetUserIdValidation, FriendListDTOTargetUserIdValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.FriendListDTOInvitationNotFound, FriendListDTOInvitationNotFoundMessage);
        // Match invite entries cover validation, lookup and state failures, each with its own
        // constant even where the wording repeats.
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOTargetUserIdValidation, MatchInviteDTOTargetUserIdValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOMatchIdValidation, MatchInviteDTOMatchIdValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOMatchEntryValidation, MatchInviteDTOMatchEntryValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOTargetUserNotFound, MatchInviteDTOTargetUserNotFoundMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOMatchNotFound, MatchInviteDTOMatchNotFoundMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOInviteNotFound, MatchInviteDTOInviteNotFoundMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOMatchIsFull, MatchInviteDTOMatchIsFullMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOUserAlreadyInvited, MatchInviteDTOUserAlreadyInvitedMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOMatchNotConnectedToInvite, MatchInviteDTOMatchNotConnectedToInviteMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOInviteAlreadyAccepted, MatchInviteDTOInviteAlreadyAcceptedMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOMatchAlreadyStarted, MatchInviteDTOMatchAlreadyStartedMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchInviteDTOUserNotAuthorized, MatchInviteDTOUserNotAuthorizedMessage);
        // Settings and match entries follow, with MatchColorAlreadyInUse and
        // SearchParametersDTOValidation placed between the match and match action groups.
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchSettingsDTOInvalidPlayerNumber, MatchSettingsDTOInvalidPlayerNumberMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchSettingsDTOHostMatchEntryMissing, MatchSettingsDTOHostMatchEntryMissingMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchDTOMatchIdValidation, MatchDTOMatchIdValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchDTOMatchNotFound, MatchDTOMatchNotFoundMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchDTOInvalidUser, MatchDTOInvalidUserMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchDTONotReady, MatchDTONotReadyMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchDTONotFull, MatchDTONotFullMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchDTOMatchAlreadyStarted, MatchDTOMatchAlreadyStartedMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchColorAlreadyInUse, MatchColorAlreadyInUseMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.SearchParametersDTOValidation, SearchParametersDTOValidationMessage);
        // Match action entries; CommitActionException and OutOfTurnException map to texts that
        // repeat the exception names.
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchActionDTOMatchIdValidation, MatchActionDTOMatchIdValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchActionDTOActionValidation, MatchActionDTOActionValidationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchActionDTOMatchNotFound, MatchActionDTOMatchNotFoundMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchActionDTOCommitActionException, MatchActionDTOCommitActionExceptionMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchActionDTOWrongUserForPlayer, MatchActionDTOWrongUserForPlayerMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchActionDTOOutOfTurnException, MatchActionDTOOutOfTurnExceptionMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.RegistrationDTOValidation, RegistrationDTOValidationMessage);
        // Admin, privilege, parsing and version codes map one-to-one onto the constants of the
        // same names.
        subCodeDictionary.Add(ServiceReturnCodeMinor.AdminUserIdToken, AdminUserIdTokenMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.AdminInvalidCredentials, AdminInvalidCredentialsMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserLacksPrivilege, UserLacksPrivilegeMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.JSONParseError, JSONParseErrorMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.BadObjectType, BadObjectTypeMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.ClientServerVersionMismatch, ClientServerVersionMismatchMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.NoPlatformVersionInfo, NoPlatformVersionInfoMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.InvalidPlatformVersion, InvalidPlatformVersionMessage);
        // Receipt, device and price codes; three of these texts direct the player to support.
        subCodeDictionary.Add(ServiceReturnCodeMinor.ReceiptDataError, ReceiptDataErrorMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.ReceiptServerUnavailable, ReceiptServerUnavailableMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.InvalidDeviceInfo, InvalidDeviceInfoMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.NoPlatformPriceInfo, NoPlatformPriceInfoMessage);
        // The two authorization codes get different texts: expired asks for a log-out and log-in,
        // while invalid asks only for a new log-in.
        subCodeDictionary.Add(ServiceReturnCodeMinor.ExpiredAuthorization, ExpiredAuthorizationMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.InvalidAuthorization, InvalidAuthorizationMessage);
        // AiPlayerMatchAlreadyFull keeps its own text. The next five AiPlayer codes all map to
        // AiPlayerFailureMessage, so the alert does not tell those causes apart.
        subCodeDictionary.Add(ServiceReturnCodeMinor.AiPlayerMatchAlreadyFull, AiPlayerMatchAlreadyFullMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.AiPlayerMatchIdValidation, AiPlayerFailureMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.AiPlayerMatchNotFound, AiPlayerFailureMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.AiPlayerServiceIdValidation, AiPlayerFailureMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.AiPlayerNotFound, AiPlayerFailureMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.AiPlayerMatchAlreadyStarted, AiPlayerFailureMessage);
        // The only chat entry whose key and constant names differ; the rest pair by identical
        // names.
        subCodeDictionary.Add(ServiceReturnCodeMinor.ChatMessageMatchIdValidation, ChatInvalidID);
        subCodeDictionary.Add(ServiceReturnCodeMinor.ChatMessageMatchNotFound, ChatMessageMatchNotFound);
        subCodeDictionary.Add(ServiceReturnCodeMinor.ChatMessageNotFromSender, ChatMessageNotFromSender);
        subCodeDictionary.Add(ServiceReturnCodeMinor.ChatMessageSenderNotInMatch, ChatMessageSenderNotInMatch);
        subCodeDictionary.Add(ServiceReturnCodeMinor.ChatMessageNotFound, ChatMessageNotFound);
        subCodeDictionary.Add(ServiceReturnCodeMinor.ChatMessageFromWrongMatch, ChatMessageFromWrongMatch);
        subCodeDictionary.Add(ServiceReturnCodeMinor.SquelchMatchIdValidation, String.Empty);
        subCodeDictionary.Add(ServiceReturnCodeMinor.SquelchSquelchedUserIdValidation, String.Empty);
        subCodeDictionary.Add(ServiceReturnCodeMinor.SquelchMatchNotFound, String.Empty);
        subCodeDictionary.Add(ServiceReturnCodeMinor.SquelchSquelchedUserNotFound, String.Empty);
        subCodeDictionary.Add(ServiceReturnCodeMinor.SquelchSenderNotInMatch, String.Empty);
        subCodeDictionary.Add(ServiceReturnCodeMinor.SquelchSquelchedUserNotInMatch, String.Empty);
        subCodeDictionary.Add(ServiceReturnCodeMinor.SquelchNotFound, String.Empty);
        // Match request codes, each returning the constant with the matching name.
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchRequestNotFound, MatchRequestNotFound);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchRequestInvalidPlayerCount, MatchRequestInvalidPlayerCount);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchRequestUserNotAuthorized, MatchRequestUserNotAuthorized);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchRequestAlreadyPending, MatchRequestAlreadyPending);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchRequestNotPending, MatchRequestNotPending);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchRequestAlreadyConfirmed, MatchRequestAlreadyConfirmed);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MatchRequestMatchAlreadyStarted, MatchRequestMatchAlreadyStarted);
        // Purchase codes reuse the activation-code texts: PurchaseNotFound reads as an invalid
        // code, and PurchaseAlreadyClaimed as a code already used.
        subCodeDictionary.Add(ServiceReturnCodeMinor.PurchaseNotFound, UpgradesCodeNotValid);
        subCodeDictionary.Add(ServiceReturnCodeMinor.PurchaseAlreadyClaimed, UpgradesCodeIsDuplicate);
        // UnhandledException and SendingEmail map to short server-side texts;
        // ServerMaintenancePeriod gets the longer wording that tells the player to retry later.
        subCodeDictionary.Add(ServiceReturnCodeMinor.UnhandledException, UnhandledServerExceptionMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.SendingEmail, SendingEmailMessage);
        subCodeDictionary.Add(ServiceReturnCodeMinor.ServerMaintenancePeriod, ServerMaintenancePeriodMessage);
        // Messaging codes map to their identically named constants.
        subCodeDictionary.Add(ServiceReturnCodeMinor.MessagingMatchNotFound, MessagingMatchNotFound);
        subCodeDictionary.Add(ServiceReturnCodeMinor.MessagingMatchInviteNotFound, MessagingMatchInviteNotFound);
		// Steam
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserSteamIdInvalid, SteamIdNotvalid);
        // Here the names cross over. UserSteamIdExists shows SteamSteamAlreadyLinked, while
        // UserSteamAlreadyLinked shows the text about the game account already being linked.
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserSteamIdExists, SteamSteamAlreadyLinked);
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserSteamAlreadyLinked, SteamOrtusAlreadyLinked);
        // UserSteamNotLinked closes the table; a new Steam subcode needs its own line here, or
        // GetErrorMessageForSubCode throws for it.
        subCodeDictionary.Add(ServiceReturnCodeMinor.UserSteamNotLinked, SteamOrtusNotLinked);


    }



}
