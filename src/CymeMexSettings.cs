/*
 * Keeps the game's persisted settings and signed-in account state in one lazily created object.
 * Most values are read and written straight through PlayerPrefs on each access; only the version
 * string, CustomServerURL and the static platform table live in memory. Many keys are prefixed
 * with the signed-in user's ServiceIdentifier, so stats, leaderboard, tutorial and receipt data
 * stay separate per account. LogIn and LogOut set the auth token, user record, permission flag and
 * sync flags together, then push tutorial progress to analytics. Members that read
 * LoggedInUser.ServiceIdentifier expect a signed-in user.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CymeMex.Models.v1;
using CymeMex.Models.DTO.v1;
using System.Linq;
using CymeMex.Utilities.Shared;



public class CymeMexSettings {

	#region Fields

	//defaults
	private const float DefaultMusicVolume = 0.5f;
	/// <summary>
	/// The follow-camera and notification getters treat any stored value above zero as on. So a
	/// default of 1 turns the offline camera on, and 0 leaves notifications off.
	/// </summary>
	private const float DefaultEffectsVolume = 0.7f;
	private const int DefaultNotificationsValue = 0;
	private const int DefaultOfflineFollowCameraValue = 1;
	private const int DefaultOnlineFollowCameraValue = 0;                        // off
	private const AIDifficultyMode DefaultDifficultySetting = AIDifficultyMode.Medium;

	#endregion

	#region Singleton Instantiation

	/// <summary>
	/// Volatile, so that the double-checked lock in Instance publishes a fully constructed object
	/// to other threads.
	/// </summary>
	private static volatile CymeMexSettings instance;

	/// <summary>
	/// Filled lazily from AppInfo.baseVersion by the Version getter.
	/// </summary>
	private string version;
	private static object syncRoot = new System.Object ();

	/// <summary>
	/// Static map from the Unity runtime platform to the integer returned by Platform.
	/// SetupPlatformMapping fills it in the private constructor, which Instance runs once.
	/// </summary>
	private static Dictionary<RuntimePlatform, int> platformMapping = new Dictionary<RuntimePlatform, int> ();

	public static CymeMexSettings Instance {
		get {
			if (instance == null) {
				lock (syncRoot) {                 // avoid locking after lock
					// The second null check inside the lock stops two threads that both passed the
					// outer check from each creating an instance.
					if (instance == null) {
						instance = new CymeMexSettings ();
					}
				}

			}
			return instance;
		}
	}




	private CymeMexSettings() {
		SetupPlatformMapping ();
	}
	
	#endregion

	#region Properties

	/// <summary>
	/// Records that a login happened at least once. Unlike IsLoggedIn, it stays true after LogOut,
	/// which never clears it.
	/// </summary>
	public bool HasLoggedIn {
		get {
			return PlayerPrefs.GetInt ("HasLoggedIn", 0) > 0;
		}
		set {
			PlayerPrefs.SetInt ("HasLoggedIn", value ? 1 : 0);
		}
	}

	/// <summary>
	/// Signed-in state depends only on whether the ServiceIdentifier key exists. The LoggedInUser
	/// setter writes that key and deletes it.
	/// </summary>
	public bool IsLoggedIn {
		get {
			return PlayerPrefs.HasKey ("ServiceIdentifier");
		}
	}
	
	public Resolution CurrentResolution { 
		get {
			// Width, height and refresh rate each fall back on their own to the current screen
			// value when they are not stored.
			int ResolutionWidth = PlayerPrefs.GetInt ("ResolutionWidth", UnityEngine.Screen.currentResolution.width);
			int ResolutionHeight = PlayerPrefs.GetInt ("ResolutionHeight", UnityEngine.Screen.currentResolution.height);
			int ResolutionRefreshRate = PlayerPrefs.GetInt ("ResolutionRefreshRate", UnityEngine.Screen.currentResolution.refreshRate);
			return new Resolution() { height = ResolutionHeight, width = ResolutionWidth, refreshRate = ResolutionRefreshRate };
		}
		set {
			PlayerPrefs.SetInt("ResolutionWidth", value.width);
			PlayerPrefs.SetInt("ResolutionHeight", value.height);
			PlayerPrefs.SetInt("ResolutionRefreshRate", value.refreshRate);
		}
	}
	
	public bool FullscreenEnabled {
		get {
			return PlayerPrefs.GetInt ("FullscreenMode", 0) == 1;
		}
		set {
			PlayerPrefs.SetInt ("FullscreenMode", value ? 1 : 0);
		}
	}

	/// <summary>
	/// Builds a new User from the stored keys on every read. Only these four fields are filled, and
	/// edits to the returned object are not saved unless it is assigned back.
	/// </summary>
	public User LoggedInUser {
		get {
			if (IsLoggedIn) {
				var user = new User();
				user.ServiceIdentifier = PlayerPrefs.GetString("ServiceIdentifier");
				user.Email = PlayerPrefs.GetString("Email");
				user.Username = PlayerPrefs.GetString("Username");
				user.EmailSubscription = PlayerPrefs.GetInt("EmailNotifications") == 1;
				return user;
			} else {
				return null;
			}
		} internal set {
			// Assigning null removes the identity keys, which makes IsLoggedIn false, and clears
			// the upgraded privilege flag.
			if (value == null) {
				PlayerPrefs.DeleteKey("Username");
				PlayerPrefs.DeleteKey("Email");	
				PlayerPrefs.DeleteKey ("ServiceIdentifier");
				PlayerPrefs.DeleteKey ("EmailNotifications");
				ClearLoggedInUserPermissions();
			} else {
				PlayerPrefs.SetString ("Username", value.Username);
				PlayerPrefs.SetString ("Email", value.Email);
				PlayerPrefs.SetString ("ServiceIdentifier", value.ServiceIdentifier);
				PlayerPrefs.SetInt ("EmailNotifications", value.EmailSubscription ? 1 : 0);
				// The privilege flag is recomputed from the user's permissions. Null permissions
				// leave the previous flag unchanged.
				UpdateLoggedInUserPermissions(value.UserPermissions);
			}

		}
	}

	public string AuthToken {
		get {
			// Returns null when no token is stored, because null is passed as the default.
			return PlayerPrefs.GetString("AuthToken", null);
		} internal set {
			if (value == null) {
				PlayerPrefs.DeleteKey ("AuthToken");
			} else {
				PlayerPrefs.SetString ("AuthToken", value);
			}
		}
	}

	public AIDifficultyMode PreferredAIDifficulty {
		get{
			return (AIDifficultyMode)PlayerPrefs.GetInt("PreferredAIDifficulty", (int)DefaultDifficultySetting);
		}
		set{
			// Unselected is never stored. It deletes the key instead, so the getter falls back to
			// DefaultDifficultySetting.
			if (value == AIDifficultyMode.Unselected) {
				PlayerPrefs.DeleteKey ("PreferredAIDifficulty");
			} else {
				PlayerPrefs.SetInt ("PreferredAIDifficulty", (int)value);
			}
		}
	}

	public UserMatchStatistics LoggedInPlayerStats {
		get {
			// When signed out, this returns an object with only default values and no UserPSK.
			UserMatchStatistics Stats = new UserMatchStatistics();

			if (IsLoggedIn) {
				var serviceID = LoggedInUser.ServiceIdentifier;
				Stats.UserPSK = serviceID;
				Stats.OfflineWins = PlayerPrefs.GetInt(serviceID + "StatsOfflineWins", 0);
				Stats.OfflineLosses = PlayerPrefs.GetInt(serviceID + "StatsOfflineLosses", 0);
				Stats.OnlineWins = PlayerPrefs.GetInt(serviceID + "StatsOnlineWins", 0);
				Stats.OnlineLosses = PlayerPrefs.GetInt(serviceID + "StatsOnlineLosses", 0);
				Stats.Current2PRank = PlayerPrefs.GetInt(serviceID + "StatsCurrent2P", 0);
				Stats.Current3PRank = PlayerPrefs.GetInt(serviceID + "StatsCurrent3P", 0);
				Stats.Current4PRank = PlayerPrefs.GetInt(serviceID + "StatsCurrent4P", 0);
				Stats.PreviousGoldRanks = PlayerPrefs.GetInt(serviceID + "StatsPrevGold", 0);
				Stats.PreviousSilverRanks = PlayerPrefs.GetInt(serviceID + "StatsPrevSilver", 0);
				Stats.PreviousBronzeRanks = PlayerPrefs.GetInt(serviceID + "StatsPrevBronze", 0);
			}

			return Stats;
		} set {
			// While signed out, assignments are dropped.
			if (IsLoggedIn) {
				var serviceID = LoggedInUser.ServiceIdentifier;
				UserMatchStatistics currentStats = LoggedInPlayerStats;
				UserMatchStatistics newStats = value;

				// we use max here to prevent any client issues from incorrectly tallying stats
				if(newStats.OfflineWins > currentStats.OfflineWins) {
					PlayerPrefs.SetInt(serviceID + "StatsOfflineWins", newStats.OfflineWins);
				}

				if(newStats.OfflineLosses > currentStats.OfflineLosses) {
					PlayerPrefs.SetInt(serviceID + "StatsOfflineLosses", newStats.OfflineLosses);
				}

				if(newStats.OnlineWins > currentStats.OnlineWins) {
					PlayerPrefs.SetInt(serviceID + "StatsOnlineWins", newStats.OnlineWins);
				}

				if(newStats.OnlineLosses > currentStats.OnlineLosses) {
					PlayerPrefs.SetInt(serviceID + "StatsOnlineLosses", newStats.OnlineLosses);
				}

				// Rank fields are overwritten exactly as given, with no comparison, so they can go
				// down.
				PlayerPrefs.SetInt(serviceID + "StatsCurrent2P", newStats.Current2PRank);
				PlayerPrefs.SetInt(serviceID + "StatsCurrent3P", newStats.Current3PRank);
				PlayerPrefs.SetInt(serviceID + "StatsCurrent4P", newStats.Current4PRank);
				PlayerPrefs.SetInt(serviceID + "StatsPrevGold", newStats.PreviousGoldRanks);
				PlayerPrefs.SetInt(serviceID + "StatsPrevSilver", newStats.PreviousSilverRanks);
				PlayerPrefs.SetInt(serviceID + "StatsPrevBronze", newStats.PreviousBronzeRanks);
			}
		}
	}

	public bool LoggedInPlayerIsProvisional {

		get{

			if (IsLoggedIn) {
				// An account with no stored flag counts as provisional. A signed-out player
				// reports false.
				return (PlayerPrefs.GetInt (LoggedInUser.ServiceIdentifier + "LeaderboardIsProvisional", 1) == 1);
			} else {
				return false;
			}

		} set {
			PlayerPrefs.SetInt (LoggedInUser.ServiceIdentifier + "LeaderboardIsProvisional", value ? 1 : 0);
		}

	}

	public int GetLoggedInPlayerMatchesRemaining(int playerCount){
		// The key joins service id, player count and a suffix: playerCount 3 gives
		// "<id>leaderboard3matchesRemaining". A count that was never stored reads as 10.
		return PlayerPrefs.GetInt (LoggedInUser.ServiceIdentifier + "leaderboard" + playerCount + "matchesRemaining", 10);
	}

	public void SetLoggedInPlayerMatchesRemaining(int playerCount, int remaining){
		PlayerPrefs.SetInt (LoggedInUser.ServiceIdentifier + "leaderboard" + playerCount + "matchesRemaining", remaining);
	}

	public int GetLoggedInPlayerLastRank(bool isGlobal, int playerCount){
		// Ranks are kept separately per player count and per global or friends board. A value of
		// -1 means no rank has been stored yet.
		return PlayerPrefs.GetInt (LoggedInUser.ServiceIdentifier + "leaderboard" + playerCount + (isGlobal ? "global" : "friends"), -1);
	}

	public void SetLoggedInPlayerLastRank(bool isGlobal, int playerCount, int rank){
		PlayerPrefs.SetInt (LoggedInUser.ServiceIdentifier + "leaderboard" + playerCount + (isGlobal ? "global" : "friends"), rank);
	}

	public bool LeaderboardIsGlobal {
		get {
			return PlayerPrefs.GetInt ("LeaderboardIsGlobal", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt ("LeaderboardIsGlobal", value ? 1 : 0);
		}
	}

	public int LeaderboardWarningLastSeenDay {
		get {
			// Reads -1 until a day is first stored. The year below follows the same rule.
			return PlayerPrefs.GetInt ("LeaderboardLastDay", -1);
		}
		set {
			PlayerPrefs.SetInt ("LeaderboardLastDay", value);
		}
	}

	public int LeaderboardWarningLastSeenYear {
		get {
			return PlayerPrefs.GetInt ("LeaderboardLastYear", -1);
		}
		set {
			PlayerPrefs.SetInt ("LeaderboardLastYear", value);
		}
	}

	public int LeaderboardLastSeenSeason {
		get {
			// Per-account value that reads -1 until it is set.
			return PlayerPrefs.GetInt (LoggedInUser.ServiceIdentifier + "LeaderboardLastSeasonSeen", -1);
		}
		set {
			PlayerPrefs.SetInt (LoggedInUser.ServiceIdentifier + "LeaderboardLastSeasonSeen", value);
		}
	}

	public bool TutorialShouldForceIntro {
		get {
			return PlayerPrefs.GetInt ("TutorialIntro", 1) == 1 ? true : false;
		}
		set {
			PlayerPrefs.SetInt ("TutorialIntro", value ? 1 : 0);
		}
	}

	public int TutorialCurrentLevel {
		get {
			
			//append service ID, if exists
			var appendString = string.Empty;
			// A signed-out player uses the bare "TutorialLevel" key, so the guest and each account
			// track tutorial levels separately.
			if (instance.IsLoggedIn) {
				appendString = appendString + instance.LoggedInUser.ServiceIdentifier;
			}
			appendString = appendString + "TutorialLevel";
			
			return PlayerPrefs.GetInt(appendString, 0);
			
		}
		set {
			
			//append service ID, if exists
			var appendString = string.Empty;
			if (instance.IsLoggedIn) {
				appendString = appendString + instance.LoggedInUser.ServiceIdentifier;
			}
			appendString = appendString + "TutorialLevel";
			
			PlayerPrefs.SetInt (appendString, value);

			// Every level change resends the progress fraction to analytics.
			ResetCustomPlayerDemographic ();
		}
	}

	public float GetPlayerTutorialProgress() {
		// The float casts avoid integer division, which would give 0 for every level below the
		// last.
		return (float)this.TutorialCurrentLevel / (float)ModelConstants.NUM_TUTORIAL_LEVELS;
	}

	public bool DidPlayerBeatTutorial() {
		// Exact equality, so only a stored level equal to NUM_TUTORIAL_LEVELS counts as beaten.
		return TutorialCurrentLevel == ModelConstants.NUM_TUTORIAL_LEVELS;
	}

	public bool TutorialShouldShowProgress {
		get {
			//append service ID, if exists
			var appendString = string.Empty;
			// Keyed per account in the same way as TutorialCurrentLevel. It defaults to true when
			// nothing is stored.
			if (instance.IsLoggedIn) {
				appendString = appendString + instance.LoggedInUser.ServiceIdentifier;
			}
			appendString = appendString + "TutorialProgress";
			
			return PlayerPrefs.GetInt(appendString, 1) == 1 ? true : false;
		}
		set {
			
			//append service ID, if exists
			var appendString = string.Empty;
			if (instance.IsLoggedIn) {
				appendString = appendString + instance.LoggedInUser.ServiceIdentifier;
			}
			appendString = appendString + "TutorialProgress";
			
			PlayerPrefs.SetInt(appendString, (value ? 1 : 0));
		}
	}

	public bool ShouldSyncTutorialProgress {
		get {
			return PlayerPrefs.GetInt ("TutorialSync", 1) == 1 ? true : false;
		}
		set {
			PlayerPrefs.SetInt ("TutorialSync", value ? 1 : 0);
		}
	}
	
	public bool ShouldSyncCloudDecks {
		get {
			return PlayerPrefs.GetInt ("DeckSync", 1) == 1 ? true : false;
		}
		set {
			PlayerPrefs.SetInt ("DeckSync", value ? 1 : 0);
		}
	}

	public bool UpgradedAccountPrivilegeEnabled {
		get {
            // No default is passed, so a missing key reads as 0 and the privilege as off.
            return PlayerPrefs.GetInt("UpgradedAccountPrivilege") == 1; 
		}
		internal set {
            var flag = value ? 1 : 0;
            PlayerPrefs.SetInt("UpgradedAccountPrivilege", flag);
		}
	}

	public string NotificationsDeviceToken {
		get {
			// Returns null when no device token has been stored.
			return PlayerPrefs.GetString ("NotificationsDeviceToken", null);
		}
		set {
			PlayerPrefs.SetString ("NotificationsDeviceToken", value);
		}
	}

	public bool OfflineFollowCameraEnabled {
		get {
			return PlayerPrefs.GetInt ("FollowCameraValue", DefaultOfflineFollowCameraValue) > 0;
		}
		set {
			PlayerPrefs.SetInt ("FollowCameraValue", value ? 1 : 0);
		}
	}

	public bool OnlineFollowCameraEnabled {
		get {
			return PlayerPrefs.GetInt ("OnlineFollowCameraValue", DefaultOnlineFollowCameraValue) > 0;
		}
		set {
			PlayerPrefs.SetInt ("OnlineFollowCameraValue", value ? 1 : 0);
		}
	}

	public bool CardGlowEnabled {
		get {
			return PlayerPrefs.GetInt ("CardGlowEnabled", 0) == 1 ? true : false;
		}
		set {
			PlayerPrefs.SetInt ("CardGlowEnabled", value ? 1 : 0);
		}
	}

	public bool AIChatEnabled {
		get {
			return PlayerPrefs.GetInt ("AIChatEnabled", 1) == 1 ? true : false;
		}
		set {
			PlayerPrefs.SetInt ("AIChatEnabled", value ? 1 : 0);
		}
	}

	public bool HasSeenFeaturePopup {
		get {
			return PlayerPrefs.GetInt ("HasSeen1.3Features", 0) == 1 ? true : false;
		}
		set {
			PlayerPrefs.SetInt ("HasSeen1.3Features", value ? 1 : 0);
		}
	}

	public bool HasSeenBoardGameUpsell {
		get {
			return PlayerPrefs.GetInt ("HasSeenTabletopUpsell", 0) == 1 ? true : false;
		}
		set {
			PlayerPrefs.SetInt ("HasSeenTabletopUpsell", value ? 1 : 0);
		}
	}

	public bool HasSeenTutorialPopup {
		get {
			return PlayerPrefs.GetInt ("HasSeenTutorialPopup", 0) == 1 ? true : false;
		}
		set {
			PlayerPrefs.SetInt ("HasSeenTutorialPopup", value ? 1 : 0);
		}
	}

	public int GameStartsWhileUpgraded {
		get {
			return PlayerPrefs.GetInt ("GameStartsWhileUpgraded", 0);
		}
		set {
			PlayerPrefs.SetInt ("GameStartsWhileUpgraded", value);
		}
	}

	public float MusicVolume {
		get {
			return PlayerPrefs.GetFloat ("MusicVolume", DefaultMusicVolume);
		}
		set {
			PlayerPrefs.SetFloat ("MusicVolume", value);
		}
	}

	public float EffectsVolume {
		get {
			return PlayerPrefs.GetFloat ("EffectsVolume", DefaultEffectsVolume);
		}
		set {
			PlayerPrefs.SetFloat ("EffectsVolume", value);
		}
	}

	public bool AreNotificationsEnabled {
		get {
			return PlayerPrefs.GetInt ("NotificationsValue", DefaultNotificationsValue) > 0;
		}
		set {
			PlayerPrefs.SetInt ("NotificationsValue", value ? 1 : 0);
		}
	}

	private bool AreNotificationsEnabledForUser(User user) {
		// Notifications count as enabled only when the stored device token matches one of the
		// user's registration tokens. The match ignores case under the current culture. A missing
		// user, missing registrations or an empty token gives false.
		if (user == null || user.Registrations == null || string.IsNullOrEmpty(NotificationsDeviceToken)) {
			return false;
		}

		foreach (var registration in user.Registrations) {
			if (NotificationsDeviceToken.Equals(registration.Token, StringComparison.CurrentCultureIgnoreCase)) {
				return true;
			}
		}

		return false;
	}

	public PlayerColor LastUsedPlayerColor {
		get{
			return (PlayerColor)PlayerPrefs.GetInt ("LastUsedPlayerColor", (int)PlayerColor.Unselected);
		}
		set{
			PlayerPrefs.SetInt("LastUsedPlayerColor", (int)value);
		}
	}

    public IFiniteDeck LastSelectedDeck
    {
        get
        {
			// Prebuilt decks are rebuilt from their type, and others are looked up by the stored
			// name. With nothing stored, the type reads as NotPrebuilt, so the name lookup runs.
			var deckType = (PrebuiltDeckType)PlayerPrefs.GetInt("LastSelectedDeckType", (int)PrebuiltDeckType.NotPrebuilt);
            var deckName = PlayerPrefs.GetString("LastSelectedDeckName", string.Empty);

			if (deckType == PrebuiltDeckType.NotPrebuilt) {
				return DeckIOHelpers.GetDeckWithName(deckName);
			} else {
				return PrebuiltDeckFactory.DeckWithType(deckType);
			}
        }
        set
        {
            if (value == null) {
                PlayerPrefs.DeleteKey("LastSelectedDeckType");
                PlayerPrefs.DeleteKey("LastSelectedDeckName");
            } else {
                // Both type and name are saved, so that either path in the getter can restore the
                // deck.
                PlayerPrefs.SetInt("LastSelectedDeckType", (int)value.PrebuiltType);
                PlayerPrefs.SetString("LastSelectedDeckName", value.Name);
            }
        }
    }

	public bool HasHistoryOfUpgradedAccount {
		get {
			return PlayerPrefs.GetInt ("HasHistoryOfUpgraded", 0) == 1 ? true : false;
		}
		set {
			PlayerPrefs.SetInt ("HasHistoryOfUpgraded", value ? 1 : 0);
		}
	}

	public bool IsBirthDateOldEnough() {
		// Compares the cached birth date plus 13 years with the local clock. With no cached date,
		// MinValue plus 13 years lies in the past, so this returns true.
		return this.BirthDateCached.AddYears(13) <= DateTime.Now;
	}

	public DateTime BirthDateCached {
		get {
			var birthdate = PlayerPrefs.GetString("BirthDateCached", null);
			DateTime parsed;
            // TryParse validates the text, then Parse returns the same value. Missing or
            // unparsable text yields MinValue.
            if (birthdate != null && DateTime.TryParse(birthdate, out parsed))
            {
                return DateTime.Parse(birthdate);
            }
            else
            {
				return DateTime.MinValue;
			}
		} set {
			// Saved as a short date string, which drops the time of day. Setting the birth date
			// also stamps today as the cache date.
			PlayerPrefs.SetString ("BirthDateCached", value.ToShortDateString());
			this.BirthDateCacheDate = DateTime.Now;
		}
	}

	public bool IsBirthDateCacheOld() {
		// The cache date is stored without a time, so it parses to midnight. A date cached at any
		// hour of day D becomes old at midnight starting D+3. With no cache date, MinValue makes
		// this true.
		return this.BirthDateCacheDate.AddDays(3) <= DateTime.Now;
	}

	private DateTime BirthDateCacheDate {
		get {
			var cacheDate = PlayerPrefs.GetString("BirthDateCacheDate", null);
			DateTime parsed;
            if (cacheDate != null && DateTime.TryParse(cacheDate, out parsed))
            {
                return DateTime.Parse(cacheDate);
            }
            else
            {
				return DateTime.MinValue;
			}
		} set {
			PlayerPrefs.SetString ("BirthDateCacheDate", value.ToShortDateString());
		}
	}

	public bool PlayerInMatchmakingGame {
		get{
			return PlayerPrefs.GetInt("PlayerInMatchmakingGame", 0) == 1;
		}
		set{
			PlayerPrefs.SetInt("PlayerInMatchmakingGame", (value == true ? 1 : 0));
		}
	}

	public bool Matchmaking2PlayerSelected {
		get{
			return PlayerPrefs.GetInt("Matchmaking2PlayerSelected", 0) == 1;
		}
		set{
			PlayerPrefs.SetInt("Matchmaking2PlayerSelected", (value == true ? 1 : 0));
		}
	}

	public bool Matchmaking3PlayerSelected {
		get{
			return PlayerPrefs.GetInt("Matchmaking3PlayerSelected", 0) == 1;
		}
		set{
			PlayerPrefs.SetInt("Matchmaking3PlayerSelected", (value == true ? 1 : 0));
		}
	}

	public bool Matchmaking4PlayerSelected {
		get{
			return PlayerPrefs.GetInt("Matchmaking4PlayerSelected", 0) == 1;
		}
		set{
			PlayerPrefs.SetInt("Matchmaking4PlayerSelected", (value == true ? 1 : 0));
		}
	}

	public bool MatchmakingHasSelected2Player {
		get{
			return PlayerPrefs.GetInt("MatchmakingHasSelected2Player", 0) == 1;
		}
		set{
			PlayerPrefs.SetInt("MatchmakingHasSelected2Player", (value == true ? 1 : 0));
		}
	}

	public bool PlayerSearchingMatchmaking {
		get{
			return PlayerPrefs.GetInt("PlayerSearchingMatchmaking", 0) == 1;
		}
		set{
			PlayerPrefs.SetInt("PlayerSearchingMatchmaking", (value == true ? 1 : 0));
		}
	}

	public string UpgradePriceString {
		get{
			// Falls back to "3.99" when no price string has been stored.
			return PlayerPrefs.GetString ("UpgradePriceString", "3.99");
		} set{
			PlayerPrefs.SetString ("UpgradePriceString", value);
		}
	}

	public string AppleStoreReceipt {
		get {
			// The receipt is stored per account and reads as an empty string when absent.
			// Assigning null deletes the key.
			return PlayerPrefs.GetString (instance.LoggedInUser.ServiceIdentifier + "UpgradeAccountReceipt", string.Empty);
		} set {
			if (value == null) {
				PlayerPrefs.DeleteKey (instance.LoggedInUser.ServiceIdentifier + "UpgradeAccountReceipt");
			} else {
				PlayerPrefs.SetString (instance.LoggedInUser.ServiceIdentifier + "UpgradeAccountReceipt", value);
			}
		}
	}

	/// <summary>
	/// Held only in memory, so it is not persisted across launches.
	/// </summary>
	public string CustomServerURL { get; set; }

	public string Version {
		get {
			// Cached after the first read. A null or empty value triggers a reload from
			// AppInfo.baseVersion.
			if (string.IsNullOrEmpty (version)) {
				version = AppInfo.baseVersion;
			}
			return version;
		}
	}

	public int Platform {
		get {
			return this.GetPlatform ();
		}
	}

	public void UpdateLoggedInUserPermissions(UserPermissions permissions) {

		if (permissions != null) {
            // Any enabled privilege of type Basic sets the upgraded flag to true; otherwise it
            // becomes false.
            var hasUpgradePermission = SafeLinq.Any(permissions.Privileges, p => p.Privilege == PrivilegeType.Basic && p.IsEnabled);
            UpgradedAccountPrivilegeEnabled =hasUpgradePermission;
		}

	}

	private void ClearLoggedInUserPermissions() {
		UpgradedAccountPrivilegeEnabled = false;
	}

	//resync state when on launch for logged in user
	public void RefreshLoggedInUser(User user) {
		// Assigning through LoggedInUser rewrites the stored identity and privilege flag. Passing
		// null clears them without touching the auth token.
		LoggedInUser = user;
	}

	public void LogIn(string authToken, User user) {
		// The token and user are stored first because later steps read stored state.
		// ResetCustomPlayerDemographic reads TutorialCurrentLevel, whose key now includes the new
		// user's id.
		AuthToken = authToken; 
		LoggedInUser = user; 
		AreNotificationsEnabled = AreNotificationsEnabledForUser (user);
		// A signed-in account skips the forced intro and turns both cloud sync flags back on.
		TutorialShouldForceIntro = false;
		ShouldSyncTutorialProgress = true;
		ShouldSyncCloudDecks = true;

		HasLoggedIn = true;

		ResetCustomPlayerDemographic ();
	}

	public void LogOut() {
		// HasLoggedIn and TutorialShouldForceIntro are left unchanged by sign-out.
		AuthToken = null;
		LoggedInUser = null;
		AreNotificationsEnabled = false;
		ShouldSyncTutorialProgress = true;
		ShouldSyncCloudDecks = true;

		OrtusSteamManager.Instance.IsOrtusAccountLinked = false;

		// Runs after LoggedInUser is cleared, so analytics receive the guest tutorial level.
		ResetCustomPlayerDemographic ();
	}

	public void ResetCustomPlayerDemographic() {
		OrtusAnalytics.SetTutorialProgress(GetPlayerTutorialProgress ());
	}

	public void DuelStartedWithRushDeck(bool isRushDeck) {
		// Shifts the last duel's flag into the second slot before recording the new one, keeping a
		// window of two. Slots that were never set read as 0.
		PlayerPrefs.SetInt ("SecondMostRecentDuelDeck", PlayerPrefs.GetInt ("MostRecentDuelDeck"));
		PlayerPrefs.SetInt ("MostRecentDuelDeck", isRushDeck ? 1 : 0);
	}

	public int NumberOfRushDecksInLastTwoGames {
		get {
			// Sum of two 0/1 flags, so it ranges from 0 to 2. For example, a rush duel followed by
			// a non-rush duel gives 1.
			return PlayerPrefs.GetInt ("SecondMostRecentDuelDeck") + PlayerPrefs.GetInt ("MostRecentDuelDeck");
		}
	}

	private int GetPlatform() {
		var result = 0;

		var currentPlatform = UnityEngine.Application.platform;

		// Any platform not added in SetupPlatformMapping throws instead of returning a value.
		if (platformMapping.ContainsKey (currentPlatform)) {
			result = platformMapping [currentPlatform];
		} else {
			throw new Exception ("No platform key for " + UnityEngine.Application.platform);
		}

		return result;
	}

	private void SetupPlatformMapping() {
		// Dictionary.Add throws on a duplicate key, so this must run only once per process. The
		// private constructor reached through Instance provides that.
		platformMapping.Add (RuntimePlatform.IPhonePlayer, 1);
		platformMapping.Add (RuntimePlatform.WindowsPlayer, 2);
		platformMapping.Add (RuntimePlatform.OSXPlayer, 3);
		platformMapping.Add (RuntimePlatform.LinuxPlayer, 4);
		platformMapping.Add (RuntimePlatform.Android, 5);
	}

	#endregion

}
