/*
 * Holds the quick-chat lines the game offers, grouped by topic. Each group has one header string
 * plus five to seven message strings, all public static fields, and TweetMessages maps each header
 * to an array of its messages. The map is filled once, when the class is first used, from whatever
 * the fields hold at that moment. Code that wants a topic list can enumerate the dictionary keys,
 * and it can look up a header to get that topic's lines in declaration order.
 */
using System.Collections.Generic;

namespace CymeMex.Utilities.Shared
{
	/// <summary>
	/// These are all of the available Tweets available in the game
	/// </summary>
    public class TweetStringValues
	{
#region Text Randomizer
		
		#region Greetings
		/// <summary>
		/// Each "Header" field is used as the dictionary key for its group, so two headers with
		/// identical text would make the dictionary initializer's Add throw when the type
		/// initializes.
		/// </summary>
		public static string GreetingsHeader = "Greetings";
		/// <summary>
		/// Greetings contributes five messages, from GreetingsLuck through GreetingsSalutem.
		/// </summary>
		public static string GreetingsLuck = "Greetings and luck to you";
		public static string GreetingsSicilian = "Never go in against a Sicilian when death is on the line";
		public static string GreetingsRisk = "You risk yourself on the field of battle?";
		public static string GreetingsMortem = "Ad mortem";
		public static string GreetingsSalutem = "Salutem";
		
		#endregion  // end Greetings
		
		#region Victory
		/// <summary>
		/// Victory key; its five messages run from VictoryFateKind to VictoryLesson.
		/// </summary>
		public static string VictoryHeader = "The Joy of Victory";
		public static string VictoryFateKind = "Fate has been kind";
		public static string VictoryStruggle = "A close struggle with a happy result";
		public static string VictoryBorrow = "I just wanted to borrow this property for a bit";
		public static string VictoryWeak = "The weak will perish";
		public static string VictoryLesson = "You have learned your lesson";
		
		#endregion  // end Victory
		
		#region Defeat
		/// <summary>
		/// Defeat key; its five messages run from DefeatDay to DefeatStorms.
		/// </summary>
		public static string DefeatHeader = "The Agony of Defeat";
		public static string DefeatDay = "The day was not ours";
		public static string DefeatArise = "I will arise again";
		public static string DefeatHouse = "Our house is finished";
		public static string DefeatEarl = "A great Earl is gracious in defeat";
		public static string DefeatStorms = "I fear not the storms of fate";
		
		#endregion  // end Defeat
		
		#region Noble
		/// <summary>
		/// Noble key; its five messages run from NobleBalance to NobleMorrow.
		/// </summary>
		public static string NobleHeader = "Noble Chatter";
		public static string NobleBalance = "Balance is everything";
		public static string NoblePlayed = "Nicely Played";
		public static string NobleHuzzah = "Huzzah";
		public static string NobleLuckySword = "I forgot to bring my lucky sword!";
		public static string NobleMorrow = "Upon the morrow";
		
		#endregion  // end Noble
		
		#region Ignoble
		/// <summary>
		/// Ignoble key; its five messages run from IgnobleChoices to IgnobleBack.
		/// </summary>
		public static string IgnobleHeader = "Ignoble Chatter";
		public static string IgnobleChoices = "Poor choices will not win you the Kingdom";
		public static string IgnobleFight = "Finally, you decide to fight?";
		public static string IgnobleSwordEdge = "By the edge of the sword";
		public static string IgnobleOuch = "Ouch"; // Feel Good Hit
		public static string IgnobleBack = "Watch thy back";
	
		#endregion  // end Ignoble
		
		#region Politics
		/// <summary>
		/// Politics key; its five messages run from PoliticsBravery to PoliticsAllies.
		/// </summary>
		public static string PoliticsHeader = "Politics";
		public static string PoliticsBravery = "Deviousness is not bravery";
		public static string PoliticsTreachery = "Treachery is a dangerous game";
		public static string PoliticsTheft = "Theft is the better part of valor";
		public static string PoliticsCastle = "Maybe we should have locked the castle gate?";
		public static string PoliticsAllies = "Allies, in fair weather and foul!";
		
		#endregion  // end Politics
		
		#region Vikings
		/// <summary>
		/// Vikings key; this group holds six messages, so code reading the arrays must not assume a
		/// fixed length.
		/// </summary>
		public static string VikingsHeader = "Vikings";
		public static string VikingsFickle = "The fickle Vikings cometh";
		public static string VikingsDanes = "Be gone Danes";
		public static string VikingsOverlords = "I welcome our new overlords";
		public static string VikingsOutrun = "I don't need to outrun the Vikings - I only need to outrun you!";
		public static string VikingsBeasts = "The Danes fight like wild beasts";
		public static string VikingsInvaders = "The invaders listened to our pleas!";
		
		#endregion  // end Vikings
		
		#region Struggle
		/// <summary>
		/// Struggle key; this group holds seven messages, the most along with Earldom.
		/// </summary>
		public static string StruggleHeader = "On The Struggle";
		public static string StruggleAgreed = "Agreed";
		public static string StruggleKing = "Long live the King";
		public static string StruggleFallen = "Raise a glass to all who have fallen";
		public static string StruggleWheelOfFate = "The Wheel of Fate is not to be trifled with";
		public static string StruggleBetter = "That could have gone better";
		public static string StruggleShall = "Shall we tilt again?";
		public static string StruggleGame = "Good Game";
		
		#endregion  // end Struggle
		
		#region Earldom
		/// <summary>
		/// Earldom key; its seven messages run from EarldomHoldBack to EarldomChurch.
		/// </summary>
		public static string EarldomHeader = "On The Earldom";
		public static string EarldomHoldBack = "I will hold back the tide";
		public static string EarldomOneFief = "One Fief is sufficient";
		public static string EarldomFewer = "Fewer Fiefs, fewer troubles";
		public static string EarldomHoldings = "My holdings are vast and secure";
		public static string EarldomCastles = "So many Castles, I have lost count!";
		public static string EarldomFlowers = "The flowers by my Palace are beautiful this time of year";
		public static string EarldomChurch = "The power of the church is mighty";
			
		#endregion  // end Earldom

		
		
		#endregion // end Text Randomizer
		
		/// <summary>
		/// Static initializers run in textual order, so this must stay below the string fields; if
		/// it were declared above them, every key would still be null and Add would throw. Because
		/// the strings are copied in here, assigning a new value to a field later changes the field
		/// but not this dictionary.
		/// </summary>
		public static Dictionary<string, string[]> TweetMessages = new Dictionary<string, string[]>() 
		{
			{ GreetingsHeader, new string[] { GreetingsLuck, GreetingsSicilian, GreetingsRisk, GreetingsMortem, GreetingsSalutem } },
			{ VictoryHeader, new string[] { VictoryFateKind, VictoryStruggle, VictoryBorrow, VictoryWeak, VictoryLesson } },
			{ DefeatHeader, new string[] { DefeatDay, DefeatArise, DefeatHouse, DefeatEarl, DefeatStorms } },
			{ NobleHeader, new string[] { NobleBalance, NoblePlayed, NobleHuzzah, NobleLuckySword, NobleMorrow } },
			{ IgnobleHeader, new string[] { IgnobleChoices, IgnobleFight, IgnobleSwordEdge, IgnobleOuch, IgnobleBack } },
			{ PoliticsHeader, new string[] { PoliticsBravery, PoliticsTreachery, PoliticsTheft, PoliticsCastle, PoliticsAllies } },
			{ VikingsHeader, new string[] { VikingsFickle, VikingsDanes, VikingsOverlords, VikingsOutrun, VikingsBeasts, VikingsInvaders } },
			{ StruggleHeader, new string[] { StruggleAgreed, StruggleKing, StruggleFallen, StruggleWheelOfFate, StruggleBetter, StruggleShall, StruggleGame } },
			{ EarldomHeader, new string[] { EarldomHoldBack, EarldomOneFief, EarldomFewer, EarldomHoldings, EarldomCastles, EarldomFlowers, EarldomChurch } }
		};
	}
}
