/*
 * Supplies loading-screen text. One part picks a tip from a pool that depends on whether a game or
 * a menu is loading and, for menus, on the login state read from CymeMexSettings. The other part
 * returns a fixed enter or exit line for each of five tutorial stages. The tip lists are only
 * read; each call builds its own working pool and replaces the "[click]" placeholder before
 * returning the tip.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;
using CymeMex.Models.v1;

public class LoadingTipStringValues 
{
	/// <summary>
	/// Tutorial lines come in enter/exit pairs, and StringForTutorial maps zero-based stage 0 to
	/// this first pair and stage 4 to the fifth.
	/// </summary>
	private static string Tutorial1EnterTip = "Welcome to CymeMex; \nThe Birth of the Kingdom.";
	private static string Tutorial1ExitTip = "You have beaten Wulfstan on the Battlefield.";
	
	private static string Tutorial2EnterTip = "An Earldom is vulnerable to more than just Combat.";
	private static string Tutorial2ExitTip = "Your Earldom grows in size and stature.";
	
	private static string Tutorial3EnterTip = "The Vikings are Coming.";
	private static string Tutorial3ExitTip = "You have survived the Vikings, but so has Wulfstan.";
	
	private static string Tutorial4EnterTip = "It always helps to have fate on your side.";
	private static string Tutorial4ExitTip = "One last encounter will seal your fate.";
	
	private static string Tutorial5EnterTip = "Becoming King does not ensure victory, but it certainly helps.";
	private static string Tutorial5ExitTip = "Congratulations, you have triumphed over Wulfstan.";
	
	/// <summary>
	/// This line is public and StringForTutorial never returns it, so callers read the field
	/// directly.
	/// </summary>
	public static string TutorialQuitTip = "Wulfstan is still a threat,\nReturn to protect your Earldom.";
	
	/// <summary>
	/// These tips go into both the game pool and the menu pool.
	/// </summary>
	private static readonly List<string> GeneralLoadingTips = new List<string>()
	{
		"Towering is an important defensive tool for protecting your fiefs.",
		"Towering is a free action and can be done anytime during your turn.",
		"Lords are strong in combat but weak to Politics.",
		"Armies will perish upon taking damage.",
		"Becoming King does not ensure your Victory.",
		"Drawing a card from an empty Earl Deck will result in Death by Old Age.",
		"The Vikings are a powerful force and loyal to no one.",
		"The Vikings can be swayed by sending either a Monk or Vassal as an Emissary.",
		"Champions are an Earl's best chance during a Joust.",
		"If your Lords are captured you can Ransom Properties to reclaim them.",
		"Slotting Armies is a free action and can be done anytime during your turn.",
		"A Market Town will increase the power of a Fief's Lands.",
		"Treacheries do not destroy a Prince Lord's Fief.",
		"Remember that playing a Banquet brings you closer to Death by Old Age.",
		"A Monk Lord and a Religious Property can be used to view an Opponent's Hands.",
		"Attacking Prince and Vassal Lords each capture One Property in battle.",
		"A good Earl Deck has a clear goal to win the game.",
		"One's Deck should always be prepared for Politics.",
	};
	
	/// <summary>
	/// Used only when a game is loading; several entries hold the "[click]" placeholder.
	/// </summary>
	private static readonly List<string> LoadingGameTips = new List<string>()
	{
		"[click] the Red Shield in the top left to open the menu.",
		"[click] the Blue Shield in the top right to show in-game features.",
		"[click] the Horn button in the Blue Shield menu to send messages.",
		"[click] the Deck button in the Blue Shield menu to review your deck.",
		"[click] the Log button in the Blue Shield menu to show the Action Log.",
		"[click] the Log button in the Blue Shield menu to access Group Chat.",
		"Bequeath your Earldom by playing a Banner on your Prince Lord.",
		"Swipe the screen to move the camera.",
		"Press and Hold with two fingers to enter Look Around mode.",
		"Press and Hold a Card to view its Rules of Play.",
	};
	
	private static readonly List<string> LoadingMenuTips = new List<string>()
	{
		"Visit the Training Map to play the Tutorial.",
		"Visit the Deck Builder to create a new deck.",
		"Set your preferred AI difficulty in the Options Menu.",
		"[click] your banner in a Game Lobby to change your color.",
		"Press and Hold a Card to view its Rules of Play.",
	};
	
	/// <summary>
	/// Exactly one of this list and the logged-in list joins the menu pool, depending on IsLoggedIn
	/// at the time of the call.
	/// </summary>
	private static readonly List<string> LoadingMenuNotLoggedInTips = new List<string>()
	{
		"Login to unlock Online Play.",
		"Login to unlock Matchmaking.",
		"Login to unlock Cloud Saved Decks.",
	};
	
	private static readonly List<string> LoadingMenuLoggedInTips = new List<string>()
	{
		"Star a deck in the Deck Builder to save it to the Cloud.",
		"Visit Matchmaking to play a competitive online game.",
		"See where you stand in our Find a Match Leaderboards.",
		"For game set-up chat, [click] the little banner in the upper right of the Lobby.",
		"You can access your friends at any time, [click] the scroll in the lower left.",
		"Visit Options in a Game Lobby to change the Game Room.",
	};

	public static string LoadingScreenTip(bool enteringGame)
	{
		// A new list on each call keeps AddRange from changing the static tip lists.
		List<string> potentialTips = new List<string>();
		
		if(enteringGame)
		{
			potentialTips.AddRange(GeneralLoadingTips);
			potentialTips.AddRange(LoadingGameTips);
		}
		else
		{
			potentialTips.AddRange(LoadingMenuTips);
			potentialTips.AddRange(GeneralLoadingTips);
			
			// The login state is read on every call, so the pool follows logins and logouts
			// without caching anything.
			if(CymeMexSettings.Instance.IsLoggedIn)
				potentialTips.AddRange(LoadingMenuLoggedInTips);
			else
				potentialTips.AddRange(LoadingMenuNotLoggedInTips);
		}
		
		// The choice is left to the GetRandom extension. The pool is never empty here, because
		// GeneralLoadingTips is added in both branches.
		string toReturn = potentialTips.GetRandom();
		// For example, "[click] the Red Shield in the top left to open the menu." becomes "Tap the
		// Red Shield in the top left to open the menu."; tips without the placeholder pass through
		// unchanged.
		toReturn = toReturn.Replace("[click]", "Tap");
		return toReturn;
	}
	
	/// <summary>
	/// num is zero-based: 0 gives the first tutorial's lines and 4 gives the fifth. entering picks
	/// the enter line, otherwise the exit line is returned.
	/// </summary>
	public static string StringForTutorial(int num, bool entering)
	{
		if(num == 0)
		{
			if(entering)
				return Tutorial1EnterTip;
			else
				return Tutorial1ExitTip;
		}
		else if(num == 1)
		{
			if(entering)
				return Tutorial2EnterTip;
			else
				return Tutorial2ExitTip;
		}
		else if(num == 2)
		{
			if(entering)
				return Tutorial3EnterTip;
			else
				return Tutorial3ExitTip;
		}
		else if(num == 3)
		{
			if(entering)
				return Tutorial4EnterTip;
			else
				return Tutorial4ExitTip;
		}
		else if(num == 4)
		{
			if(entering)
				return Tutorial5EnterTip;
			else
				return Tutorial5ExitTip;
		}
		
		// Any other num, including negatives or 5, gives an empty string instead of an error.
		return string.Empty;
	}
}
