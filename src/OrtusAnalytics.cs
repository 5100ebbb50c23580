using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public static class OrtusAnalytics
{
	/// <summary>
	/// This only writes to the Unity console; no analytics event is sent.
	/// </summary>
	public static void Log(string eventName)
	{
		Debug.Log(eventName);
		// This method is here to provide a single-line surface for anything that we need
		// to log, so that we can analyze debug data from the field more easily.
	}

	public static void Transaction(string productId, decimal price, string currency)
	{
		Analytics.Transaction(productId, price, currency);
	}

	public static void SetBirthYear(int birthYear)
	{
		Analytics.SetUserBirthYear(birthYear);
	}

	public static void SetTutorialProgress(float progress)
	{
		if(progress == 0)
		{
			Analytics.SetUserGender(Gender.Male);
		}
		else if(progress < 1)
		{
			Analytics.SetUserGender(Gender.Female);
		}
		else
		{
			Analytics.SetUserGender(Gender.Unknown);
		}
	}

	public static void CardInfo(CymeMex.Models.v1.CardType card, string matchType)
	{
		Analytics.CustomEvent("CardInfo", new Dictionary<string, object>
		{
            { "card", card.ToString() },
            { "matchType", matchType }
		});
	}

	// DeckBuilder
	// Modal:OpenDeck, CloseDeck, Scroll
	// Current: SwapToDeckBuilder, SaveDeck
	// New: Create, Rename, Delete
	public static void DeckBuilder(string action)
	{
		// The action is carried in the event name with no parameters, e.g. "DeckBuilder:SaveDeck".
		GenericEvent(string.Format("DeckBuilder:{0}", action));
	}

	public static void DeckBuilderFill(int amount)
	{
		Analytics.CustomEvent("DeckBuilder:Fill", new Dictionary<string, object>
		{
			{ "amount", amount }
		});
	}

	// AccountCreated
	public static void AccountCreated()
	{
		GenericEvent("AccountCreated");
	}

	// Friends
	// SwapToFriendSearch, ToggleSearchMode, SwapToFriendSettings, ToggleBlockUser, BlockSuccess, BlockFailure, UnblockSuccess, UnblockFailure, InstallGameRequest, InstallGameCancel, InstallGameSuccess
	// RequestFriend, RemoveFriend, AcceptFriend, SearchByEmailNoUserFail, SearchByEmailSelfFail, FriendRequestSent, SearchByNickNoUserFail, NicknameSearchSuccessful, SetSortName, SetSortStatus, SetSortFriend, SwapToFriendsList, SwapToAlerts
	public static void Friends(string action)
	{
		GenericEvent(string.Format("Friends:{0}", action));
	}

	// OptionsMenu
	// Current: GeneralOptions, DisplayOptions, APSoundOptions, COSoundOptions, LogOut, TeamOrtus
	// New: ResetTutorial, SetGround, SuggestFeature
	public static void Options(string action)
	{
		GenericEvent(string.Format("Options:{0}", action));
	}

	public static void OptionsFullscreen(bool enabled)
	{
		Analytics.CustomEvent("Options:Fullscreen", new Dictionary<string, object>
		{
			{ "enabled", enabled }
		});
	}

	public static void OptionsResolution(float ratio)
	{
		// The ratio is sent as a two-decimal string, so it groups as a category: 1.7777 becomes
		// "r1.78".
		Analytics.CustomEvent("Options:Resolution", new Dictionary<string, object>
		{
			{ "ratio", string.Format("r{0:F2}", ratio)}
		});
	}

	// In-Game
	// OpenActionLog, CloseActionLog, OpenChatMenu, CloseChatMenu
	public static void GameUI(string action, AuthoritativeMatchType matchType)
	{
		Analytics.CustomEvent(string.Format("GameUI:{0}", action), new Dictionary<string, object>
		{
			{ "matchType", matchType.ToString() }
		});
	}

	// LookAround
	// SwitchControlStyle, Glance, Return
	public static void LookAround(bool isMobile)
	{
		Analytics.CustomEvent("LookAround", new Dictionary<string, object>
		{
			{ "mobile", isMobile }
		});
	}

	// Matchmaking
	// Current: Cancel
	// New: Start (q23), Join, OpenCreateTable, MobileFindTable, TeamOrtusGame, 
	public static void Matchmaking(string action)
	{
		GenericEvent(string.Format("Matchmaking:{0}", action));
	}

	public static void MatchmakingSearch (bool twoPlayer, bool threePlayer, bool fourPlayer)
	{
		// Flags are concatenated in order: two and three players gives "q23", and no flags gives
		// "q".
		string query = "q" + (twoPlayer ? "2" : string.Empty) + (threePlayer ? "3" : string.Empty) + (fourPlayer ? "4" : string.Empty);
		Analytics.CustomEvent ("Matchmaking:Search:Start", new Dictionary<string, object>{ { "query", query } });
	}

	public static void MatchmakingCancel (double duration)
	{
		Analytics.CustomEvent ("Matchmaking:Search:Cancel", new Dictionary<string, object>{ { "duration", duration } } );
	}

	public static void GameStart(AuthoritativeMatchType matchType, int totalPlayers, int numAI, int difficulty, CymeMex.Models.DTO.v1.MatchSceneName scene, double duration = 0)
	{
		// Prefixes turn numbers into categorical strings: 4 players, 1 AI and difficulty 2 send
		// "p4", "ai1" and "d2".
		Analytics.CustomEvent("Game:Start", new Dictionary<string, object>
		{
			{ "matchType", matchType.ToString() },
			{ "players", string.Format("p{0}", totalPlayers) },
			{ "ai", string.Format("ai{0}", numAI) },
			{ "difficulty", string.Format("d{0}", difficulty) },
			{ "scene", scene.ToString() },
			{ "duration", duration }
		});
	}

	public static void GameForfeit(AuthoritativeMatchType matchType, int totalPlayers)
	{
		// matchType should be AuthoritativeMatchType.Matchmaking
		Analytics.CustomEvent("Game:LobbyForfeit", new Dictionary<string, object>
		{
			{ "matchType", matchType.ToString() },
			{ "players", string.Format("p{0}", totalPlayers) }
		});
	}

	public static void GameEnd(AuthoritativeMatchType matchType, int totalPlayers, int result, double duration)
	{
		// result == 1 means you won, result == -1 means you lost, and result == 0 means you in effect won with a tie (by forfeit)
		string analyticsResult = string.Empty;
		// Any result other than 1 or -1 is reported as "forfeit".
		if(result == 1) // won
		{
			analyticsResult = "win";
		}
		else if(result == -1) // lost
		{
			analyticsResult = "lose";
		}
		else
		{
			analyticsResult = "forfeit";
		}

		// matchType can be ChallengeFriends, Training, OfflineAI, and Matchmaking
		Analytics.CustomEvent("Game:End", new Dictionary<string, object>
		{
			{ "matchType", matchType.ToString() },
			{ "players", string.Format("p{0}", totalPlayers) },
			{ "result", analyticsResult },
			{ "duration", duration }
		});
	}

	// Tutorial
	// Start, Volume, AmbianceToggle, Step
	// Current: Cancel
	// New: Finish (t0, t1), Quit (t1 s3)
	public static void TutorialFinish(int level)
	{
		// Level 1 is sent as "t1"; in TutorialQuit, step 3 is sent as "s3".
		Analytics.CustomEvent("Tutorial:Finish", new Dictionary<string, object>
		{
			{ "level", string.Format("t{0}", level) }
		});
	}

	public static void TutorialQuit(int level, int step)
	{
		Analytics.CustomEvent("Tutorial:Quit", new Dictionary<string, object>
		{
			{ "level", string.Format("t{0}", level) },
			{ "step", string.Format("s{0}", step) }
		});
	}

	private static void GenericEvent(string eventName)
	{
		// Sends the event with an empty parameter dictionary.
		Analytics.CustomEvent (eventName, new Dictionary<string, object>());
	}
} // OrtusAnalytics
