/*
 * Defines the enumerations shared by the version 1 transport objects: settings, message and match
 * states, platforms, stores, user presence and the codes a service call returns. It also defines
 * one interface, which carries a settable service identifier. Most enums use short as their
 * underlying type. ServiceReturnCodeMinor and LeaderboardPlayers use int. A member without an
 * explicit value takes the previous member's value plus one, and the first member takes 0.
 */
using System;

namespace CymeMex.Models.DTO.v1
{ 
	/// <summary>
	/// False and True take 0 and 1 implicitly, and NoChange sits outside that pair at -1.
	/// </summary>
	public enum BooleanSetting : short
	{
		False,
		True,
		/// <summary>
		/// A member added after this one would get 0 under C# numbering and collide with False.
		/// </summary>
		NoChange = -1
	}

	public enum DirectMessageType : short
	{
		User,
		SystemInvite
	}

	public interface IServiceIdentifiable
	{
		string ServiceIdentifier { get; set; }
	}

	/// <summary>
	/// Each member's value equals the player count it names, so a cast to int gives 2, 3 or 4
	/// directly.
	/// </summary>
	public enum LeaderboardPlayers
	{
		TwoPlayer=2,
		ThreePlayer=3,
		FourPlayer=4
	}
	
	public enum MatchCreationMethod : short
	{
		Default,
		MatchMaker
	}

	public enum MatchInviteStatus : short
	{
		Invited,
		Declined,
		Approved
	}

	/// <summary>
	/// Values run from Cathedral at 0 to WarTent at 4 in declaration order; inserting a member
	/// mid-list shifts every later value.
	/// </summary>
	public enum MatchSceneName : short
    {
        Cathedral,
        GreatHall,
        Pub,
        WarRoom,
        WarTent
    }

    public enum MatchSecurity : short
	{
		Public,
		Private
	}

    public enum MatchStatus : short
    {
        Created, // Match is created
        Waiting, // Waiting for full number of players to connect to created match
        InProgress, // Match is in progress. Note that a match that has begun considers local player disconnections to be forfeits.
        Complete, // Match is complete, there has been a winner
        Cancelled // Match has been cancelled (such as by the abandonment of one of the players after some turns have been taken)
    };

    /// <summary>
    /// None is 0, so a default-initialized field reads as None rather than as any listed platform.
    /// </summary>
    public enum Platform : short
    {
        None,
        iOS,
        PC,
        Mac,
        Linux,
        Android
    }

	/// <summary>
	/// The only member is 1, so default(PrivilegeType), which is 0, matches no named member.
	/// </summary>
	public enum PrivilegeType : short
	{
		Basic = (short)1,
	}

    /// <summary>
    /// OK is declared last but set to 0, so default(ServiceReturnCodeMajor) is OK. ServerError is
    /// the only negative code.
    /// </summary>
    public enum ServiceReturnCodeMajor : short
    {
        ServerError = -1,
        ClientError = 1,
        InvalidDataEntry = 2,
        InvalidDataFormat = 3,
        ConnectionToServerFailed = 4,
		NoInternet=5,
        OK = 0
    }

	/// <summary>
	/// Codes are hexadecimal and run consecutively from 0x1 to 0x6D across all groups. C# allows
	/// duplicate enum values without error, so a new code needs the next unused number, 0x6E.
	/// </summary>
	public enum ServiceReturnCodeMinor : int
	{
		/// <summary>
		/// Zero, so an unset minor code reads as NONE.
		/// </summary>
		NONE = 0x0,
		// Users
		UserDTOEmailValidation = 0x1,
		UserDTOPasswordValidation = 0x2,
		UserDTOUsernameValidation = 0x3,
		UserDTOUsernameExists = 0x4,
		UserDTOEmailExists = 0x5,
		UserDTOUserNotFound = 0x6,
		// FriendLists
		FriendListDTOTargetUserUsernameValidation = 0x7,
		FriendListDTOTargetUserEmailValidation = 0x8,
		FriendListDTOTargetUserIdValidation = 0x9,
		FriendListDTOTargetUserNotFound = 0xA,
		FriendListDTOInvitationNotFound = 0xB,
		FriendListDTOCantInviteSelf=0xC,
		// MatchInvites
		MatchInviteDTOTargetUserIdValidation = 0xD,
		MatchInviteDTOMatchIdValidation = 0xE,
		MatchInviteDTOMatchEntryValidation = 0xF,
		MatchInviteDTOTargetUserNotFound = 0x10,
		MatchInviteDTOMatchNotFound = 0x11,
		MatchInviteDTOInviteNotFound = 0x12,
		MatchInviteDTOMatchIsFull = 0x13,
		MatchInviteDTOUserAlreadyInvited = 0x14,
		MatchInviteDTOMatchNotConnectedToInvite = 0x15,
		MatchInviteDTOInviteAlreadyAccepted = 0x16,
		MatchInviteDTOMatchAlreadyStarted = 0x17,
		MatchInviteDTOUserNotAuthorized = 0x18,
		// MatchSettings
		MatchSettingsDTOInvalidPlayerNumber = 0x19,
		MatchSettingsDTOHostMatchEntryMissing = 0x1A,
		// Matches
		MatchDTOMatchIdValidation = 0x1B,
		MatchDTOMatchNotFound = 0x1C,
		MatchDTOInvalidUser = 0x1D,
		MatchDTONotFull = 0x1E,
		MatchDTONotReady = 0x1F,
		MatchDTOMatchAlreadyStarted = 0x20,
		MatchColorAlreadyInUse = 0x21,
		// Search
		SearchParametersDTOValidation = 0x22,
		//MatchActions
		MatchActionDTOMatchIdValidation = 0x23,
		MatchActionDTOActionValidation = 0x24,
		MatchActionDTOMatchNotFound = 0x25,
		MatchActionDTOCommitActionException = 0x26,
		MatchActionDTOWrongUserForPlayer = 0x27,
		MatchActionDTOOutOfTurnException = 0x28,
		//Registration 
		RegistrationDTOValidation = 0x29,
		// Admin
		AdminUserIdToken = 0x2A,
		AdminInvalidCredentials = 0x2B,
		UserLacksPrivilege = 0x2C,
		// AI Player
		AiPlayerMatchIdValidation = 0x2D,
		AiPlayerMatchNotFound = 0x2E,
		AiPlayerMatchAlreadyFull = 0x2F,
		AiPlayerServiceIdValidation = 0x30,
		AiPlayerNotFound = 0x31,
		AiPlayerMatchAlreadyStarted = 0x32,
		// Chat
		ChatMessageMatchIdValidation = 0x33,
		ChatMessageMatchNotFound = 0x34,
		ChatMessageNotFromSender = 0x35,
		ChatMessageSenderNotInMatch = 0x36,
		ChatMessageNotFound = 0x37,
		ChatMessageFromWrongMatch = 0x38,
		// Squelching
		SquelchMatchIdValidation = 0x39,
		SquelchSquelchedUserIdValidation = 0x3A,
		SquelchMatchNotFound = 0x3B,
		SquelchSquelchedUserNotFound = 0x3C,
		SquelchSenderNotInMatch = 0x3D,
		SquelchSquelchedUserNotInMatch = 0x3E,
		SquelchNotFound = 0x3F,
		// Decks
		DeckGuidMissing = 0x40,
		DeckContentMissing = 0x41,
		DeckNotFound = 0x42,
		DeckContentInvalid = 0x43,
		// User Progress
		CampaignProgressAlreadyGreater = 0x44,
		TutorialProgressAlreadyGreater = 0x45,
		// Turn Timer
		TurnTimerElapsed = 0x46,
        //MatchRequest
        MatchRequestNotFound = 0x47,
        MatchRequestInvalidPlayerCount = 0x48,
        MatchRequestUserNotAuthorized = 0x49,
        MatchRequestAlreadyPending = 0x4A,
        MatchRequestNotPending = 0x4B,
        MatchRequestAlreadyConfirmed = 0x4C,
        MatchRequestMatchAlreadyStarted = 0x4D,
		// Purchases
		PurchaseNotFound = 0x4E,
		PurchaseAlreadyClaimed = 0x4F,
		ServerMaintenancePeriod = 0x50,
		JSONParseError= 0x51,
		BadObjectType=0x52,
		ClientServerVersionMismatch=0x53,
		NoPlatformVersionInfo=0x54,
		InvalidPlatformVersion=0x55,
		ReceiptDataError =0x56,
		ReceiptServerUnavailable=0x57,
		InvalidDeviceInfo=0x58,
		NoPlatformPriceInfo=0x59,
		ExpiredAuthorization=0x5A,
		InvalidAuthorization=0x5B,
		UnhandledException=0x5C,
		SendingEmail= 0x5D,
		ClientServiceRedirection = 0x5E,
        MessagingRecipientNotFound=0x5F,
        MessagingRecipientNotAFriend=0x60,
        MessagingInvalidMessage=0x61,
		MessagingMatchNotFound=0x62,
		MessagingMatchInviteNotFound=0x63,
        MatchMessageDTOMatchIdValidation = 0x64,
		DeletePlayerUserNotFound= 0x65,
		DeletePlayerUserOrAiNotFound = 0x66,
		InvalidMatchStatistics = 0x67,
		UserSteamIdExists = 0x68,
		UserSteamAlreadyLinked = 0x69,
		UserSteamIdInvalid = 0x6A,
		UserSteamNotLinked=0x6B,
        SeriesGameInProgress=0x6C,
        SeriesGameDeckLocked = 0x6D
	}

	/// <summary>
	/// Numbering starts at 1, so the default value 0 matches no store.
	/// </summary>
	public enum StoreType : short
	{
		iOS = 1,
		Windows7 = 2,
		PayPal = 3
	}

    /// <summary>
    /// Offline is 0 and each later member is one higher, so InSearching is 11. Appending keeps
    /// existing values, but inserting mid-list shifts every later one.
    /// </summary>
    public enum UserStatus : short
    {
        Offline,
        InMenus,				// in menu
        InLobby,				// lobby host
        InMatchmaking,			// in multiplayer matchmaker
        InChallengeFriends,		// in multiplayer match maker challenege friends
        InBattleAI				// in Battle AI
        ,InDeckBuilder			// in DeckBuilder
        ,InTraining             // in Training screens
        ,InMatchmakingLobby     // in Lobby for Tracking waiting for players to confirm in match making
        ,InChallengeFriendsLobby
        ,InBattleAILobby
        ,InSearching            // User is searching a deck
    }
}
