using CymeMex.Models.v1;
using UnityEngine;

namespace CymeMex.Utilities.Shared
{
	/// <summary>
	/// The color values to be used when parsing tutorial text
	/// </summary>
	public class TutorialColorValues
	{
		/// <summary>
		/// Our general text highlighting for goals on the blue background
		/// </summary>
		public const string TextHighlight = "[E8CC72]";
		
		/// <summary>
		/// Our general text coloring on the blue background
		/// </summary>
		public const string Text = "[B8B8B8]";
	}

	/// <summary>
	/// The shared values of all text and strings to be used in the tutorial. Also has a method to easily parse text for consistency and usability in the game and dev team.
	/// </summary>
	public class TutorialStringValues
	{
#region Interaction Verbage

		/// <summary>
		/// The interaction name for the text - revised based on method during play.
		/// For example:	"tap to continue"
		///					"click to continue"
		/// </summary>
		public const string InteractionVerb = "Tap";
			
		/// <summary>
		/// "tap/click to continue"
		/// </summary>
		public const string ClickToContinue = "tap to continue";
		
		/// <summary>
		/// "tap/click the [card] card"
		/// </summary>
		public const string ClickCard = "[click] the [h]{0} Card[/h]";
		
		/// <summary>
		/// "tap/click the [card] card in your hand (don't want the player to look in their opponents)"
		/// </summary>
		public const string ClickCardInHand = "[click] the [h]{0} Card[/h] in your hand";
		
		/// <summary>
		/// "tap/click the [property] property on the table"
		/// </summary>
		public const string ClickCardOnTable = "[click] the [h]{0} Card[/h] on the table";
		
		/// <summary>
		/// "tap/click the 'Towers' button"
		/// </summary>
		public const string ClickTowersButton = "[click] the [h]Tower Button[/h]";
		
		/// <summary>
		/// "tap/click the 'Recruit' button"
		/// </summary>
		public const string ClickTrainButton = "[click] the [h]Recruit Button[/h]";

		/// <summary>
		/// "tap/click the 'Attack' button"
		/// </summary>
		public const string ClickAttackButton = "[click] the [h]Attack Button[/h]";

		/// <summary>
		/// "tap/click the deck to end your turn"
		/// </summary>
		public const string ClickDeck = "[click] the [h]Deck[/h] to end your turn";
		
		/// <summary>
		/// "tap/click 'Confirm' to [do thing]
		/// </summary>
		public const string ClickConfirmTo = "[click] [h]Confirm[/h] to [h]{0}[/h]";
		
		/// <summary>
		/// "tap/click 'Decline' to [do thing]
		/// </summary>
		public const string ClickDeclineTo = "[click] [h]Decline[/h] to [h]{0}[/h]";
		
		/// <summary>
		/// "tap/click the [opponent banner] to [action]"
		/// </summary>
		public const string ClickEarldomToTargetPlayer = "[click] the [h]{0} Earldom[/h] to target [h]{1}[/h]";
		
#endregion Interaction Verbage


#region Funtional Goals


#region Fief Functional Goal Strings


		/// <summary>
		/// "play a property to build a fief"
		/// </summary>
		public const string TargetBuildFief = "Play a [h]{0} Card[/h] to [h]Build a Fief[/h]";
			

#endregion Fief Functional Goal Strings


#region Mercenary Functional Goal Strings


		/// <summary>
		/// "play a mercenary to field"
		/// </summary>
		public const string TargetPlaceMercenary = "Play a [h]Mercenary Card[/h] to [h]Field a Mercenary[/h]";


#endregion Mercenary Functional Goal Strings


#region Lord Functional Goal Strings


		/// <summary>
		/// For instances where we're *only* installing a Lord. For instances where we *must* install a certain Lord, we use a promoting hybrid method
		/// For example:	"tap/click the [Lord] to install the [Lord]"
		/// </summary>
		public const string TargetInstallLord = "[click] the [h]{0}[/h] to [h]Install the {1}[/h]";
		
		/// <summary>
		/// For instances where we're replacing a Lord already installed. Please note - we didn't used to have Lord names in the target placement. This may be useful in other situations, such as Royal Courier, which we'll expand upon later.
		/// For example:	"tap/click the [Lord] to replace them with the [Lord]"
		/// </summary>
		public const string TargetReplaceLord = "[click] the [h]Lord[/h] to [h]Replace[/h] them with the [h]{0}[/h]";
	
#endregion Lord Functional Goal Strings


#region Joust Functional Goal Strings


		/// <summary>
		/// "play a banner to initiate a joust"
		/// </summary>
		public const string TargetInitiateJoust = "Play a [h]Banner Card[/h] to [h]Initiate a Joust[/h]";

		
		/// <summary>
		/// "tap/click the [property] to add a 'Castle'"
		/// </summary>
		public const string TargetAddProperty = "[click] the [h]Fief[/h] to [h]Add a {0}[/h]";
		
#endregion Joust Functional Goal Strings


#region Army Functional Goal Strings


		/// <summary>
		/// "Place the mercenary in the Garrison Slot"
		/// </summary>
		public const string TargetMercenarySlotArmy = "Place the [h]{0}[/h] into the [h]Garrison Slot[/h]";


		/// <summary>
		/// "Place the King in the Garrison Slot"
		/// </summary>
		public const string TargetKingSlotArmy = "Place the [h]{0}[/h] into the [h]Garrison Slot[/h]";
			

#endregion Army Functional Goal Strings


#region Coronation Functional Goal Strings


		/// <summary>
		/// "tap/click the Prince" to click the prince to coronate them
		/// </summary>
		public const string TargetCoronatePrince = "[click] the [h]Prince[/h] to [h]Bequeath your Earldom[/h]";
		
#endregion Coronation Functional Goal Strings

#region Struggle Functional Goal Strings


		/// <summary>
		/// "tap/click the emissary spot to send the [card]"
		/// </summary>
		public const string TargetSendEmissary = "[click] the [h]Emissary[/h] spot to send the [h]{0}[/h]";
		
#endregion Struggle Functional Goal Strings

#region Action Outcome Strings


		/// <summary>
		/// "tap/click the banner to opt out"
		/// </summary>
		public const string TargetJoustOptOut = "Play a [h]Banner Card[/h] to [h]Opt Out[/h] of the Joust";
		
		/// <summary>
		/// "play an allies to counter the [intrigue]"
		/// </summary>
		public const string TargetCounterPolitics = "Play an [h]Allies Card[/h] to [h]Counter[/h] this [h]{0}[/h]";
		
		/// <summary>
		/// "use your [dice/card] to continue the struggle"
		/// </summary>
		public const string TargetContestPolitics = "Use your [h]{0}[/h] to continue the [h]Struggle[/h]";
		
		/// <summary>
		/// "tap/click the monk to reveal an opponent's hand"
		/// </summary>
		public const string TargetAbbotReveal = "[click] the [h]Monk[/h] to [h]Reveal[/h] an opponent's hand";

		/// <summary>
		/// "play the banquet to draw cards"
		/// </summary>
		public const string TargetPlayBanquet = "Play a [h]Banquet Card[/h] to [h]Draw two cards[/h]";
		
#endregion Action Outcome Strings

#region Extra Target for last Battle Step


		/// <summary>
		/// "tap/click to play the [card]"
		/// </summary>
		public const string TargetPlayOnTable = "[click] the table to play the [h]{0} Card[/h]";	

#endregion Extra Target for last Battle Step


#region Attack Functional Goals


#region Tower Attack Functional Goals


		/// <summary>
		/// "tap/click the towers to attack them"
		/// </summary>
		public const string AttackTargetTowers = "[click] the [h]Towers[/h] to attack them";
		
#endregion Tower Attack Functional Goals


#region Fief Attack Functional Goals


		/// <summary>
		/// "tap/click the [properties] to attack them"
		/// </summary>
		public const string AttackTargetProperties = "[click] the attached [h]Properties[/h] to [h]Raid the Fief[/h]";

		/// <summary>
		/// "tap/click the [fief] to attack it"
		/// </summary>
		public const string AttackTargetFief = "[click] the [h]{0}[/h] to [h]Siege It[/h]";
			

#endregion Fief Attack Functional Goals


#region Combat Functional Goals


		/// <summary>
		/// "tap/click the force card to field it"
		/// </summary>
		public const string AttackSelectForceCard = "[click] the [h]{0} Card[/h] to [h]Field[/h] it in battle";


		/// <summary>
		/// "tap/click the force on the table to field it"
		/// </summary>
		public const string AttackSelectForceTable = "[click] the [h]{0}[/h] to [h]Field[/h] it in battle";


		/// <summary>
		/// "tap/click the lord to field it"
		/// </summary>
		public const string AttackSelectForceLord = "[click] the [h]{0} Lord[/h] to [h]Field[/h] it in battle";
			

		/// <summary>
		/// "tap/click the force to assign the damage enum (hurt, crippled, slain)"
		/// </summary>
		public const string AttackAssignDamage = "[click] the [h]{0}[/h] to [h]Assign Damage[/h]";
			

		/// <summary>
		/// "tap/click concede if you're not going to defend it"
		/// </summary>
		public const string AttackConcedeForce = "[click] [h]Concede[/h] to [h]Concede the Battle[/h]";


		/// <summary>
		/// "tap/click confirm we received no damage"
		/// </summary>
		public const string AttackConfirmNoDamage = "[click] [h]Confirm[/h], we received [h]No Damage[/h]!";
		

#endregion Combat Functional Goals


#endregion Attack Functional Goals


#region Church Functional Goals


		/// <summary>
		/// "tap/click the church to decide the battle"
		/// </summary>
		public const string ChurchDecidesNormal = "[click] the center to choose a [h]Normal Battle Card[/h]";
		
		/// <summary>
		/// "tap/click 'attacker' to decide the battle"
		/// </summary>
		public const string ChurchDecidesAttacker = "[click] [h]{0}[/h] to choose an [h]Attacker Wins Card[/h]";

		/// <summary>
		/// "tap/click 'defender' to decide the battle"
		/// </summary>
		public const string ChurchDecidesDefender = "[click] [h]{0}[/h] to choose a [h]Defender Wins Card[/h]";
			

#endregion  Church Functional Goals


#region Ransom Functional Goals


		/// <summary>
		/// "tap/click the [lord] to save him from being ransomed"
		/// </summary>
		public const string RansomChooseLord = "[click] the [h]{0}[/h] to [h]Save Him[/h]";

		/// <summary>
		/// "tap/click the [property] to be ransomed"
		/// </summary>
		public const string RansomChooseProperty = "[click] the [h]{0}[/h] to [h]Ransom It[/h]";
		
#endregion  Ransom Functional Goals

#region Joust Functional Goals


		/// <summary>
		/// "tap/click the [banner] [number] to use as an ante"
		/// </summary>
		public const string JoustChooseAnte = "[click] the [h]{0}[/h] to [h]Ante it[/h]";

		/// <summary>
		/// "tap/click the [banner] [number] to use as a tilt"
		/// </summary>
		public const string JoustChooseTilter = "[click] the [h]{0}[/h] to [h]Tilt with it[/h]";
		
		/// <summary>
		/// "tap/click opt out to leave the joust if you don't win a tilt"
		/// </summary>
		public const string JoustClickOptOut = "[click] [h]Opt Out[/h] to withdraw from the [h]Joust[/h]";
		
		/// <summary>
		/// "tap/click opt out to leave the joust if you don't win a tilt - for single player we could click on OPt Out button or play Banner"
		/// </summary>
		public const string JoustPlayBanner = "Play the [h]Banner[/h] to [h]Opt Out[/h] of the [h]Joust[/h]";

#endregion Joust Functional Goals


#region Political Functional Goals


		/// <summary>
		/// "tap/click the [property] or [lord] to target it"
		/// </summary>
		public const string PoliticsTarget = "[click] [h]{0}[/h] to target it";
		
		/// <summary>
		/// "tap/click the attached properties to target them"
		/// </summary>
		public const string PoliticsTargetProperties = "[click] the attached [h]Properties[/h] to target them";
			
		/// <summary>
		/// "tap/click concede to end the struggle"
		/// </summary>
		public const string PoliticsConcede = "[click] [h]Concede[/h] to surrender the [h]Struggle[/h]";
			

#endregion Political Functional Goals


#region Spoils Functional Goals


		/// <summary>
		/// "tap/click the [card] to claim it"
		/// </summary>
		public const string SpoilsClaim = "[click] the [h]{0}[/h] in the center to [h]Claim[/h] it";
		

		/// <summary>
		/// "tap/click your [banner] to add the [lord] to your holdings"
		/// </summary>
		public const string SpoilsAddFief = "[click] your [h]Earldom[/h] to place the [h]{0}[/h]";
			

		/// <summary>
		/// "tap/click your [banner] to add the [property] to your holdings"
		/// </summary>
		public const string SpoilsAddProperty = "[click] your [h]Fief[/h] to place the [h]{0}[/h]";
			

#endregion Spoils Functional Goals


#region Informational Goals


		/// <summary>
		/// "tap and hold the [card] to learn more about it"
		/// </summary>
		public const string InformationalTarget = "[click] and Hold the [h]{0} Card[/h] to [h]Learn More[/h]";


#endregion Informational Goals


#endregion Functional Goals

		
		/// <summary>
		/// Takes a string and parses it using the ParseTutorialText() method below
		/// </summary>
		public static string ParseTutorialText( string textToParse )
		{
			// With no variable, any "{0}" in the template is filled with an empty string rather
			// than throwing, because the single-element array built below still supplies index 0.
			// Templates using "{1}" or higher would throw a FormatException through this overload.
			return ParseTutorialText( textToParse, string.Empty );
		}

		
		/// <summary>
		/// Takes a string and a card type and parses it using the ParseTutorialText() method below
		/// </summary>
		public static string ParseTutorialText( string textToParse, CardType cardType )
		{
			// The card type is turned into its display word first, so a template such as ClickCard
			// ("[click] the [h]{0} Card[/h]") reads as that card's name followed by " Card".
			return ParseTutorialText( textToParse, StringValues.GetStringForCardType( cardType ) );
		}

		
		/// <summary>
		/// Takes a string and a string and parses it using the ParseTutorialText() method below
		/// </summary>
		public static string ParseTutorialText( string textToParse, string variableText )
		{
			// Wrapping the one value in an array makes it feed only placeholder {0}. Two-slot
			// templates such as ClickEarldomToTargetPlayer need the string[] overload with at
			// least two entries.
			string[] variables = new string[] { variableText };
			return ParseTutorialText( textToParse, variables );
		}

		
		/// <summary>
		/// Takes a string and parses it by adding ~consistent~ text win/text highlight coloring, adding interaction verbage, and then inserting variables all in one readable method
		/// </summary>
		public static string ParseTutorialText( string textToParse, params string[] variables )
		{
			// The whole text is opened in the plain text colour and closed with "[-]". Every
			// highlight below ends by reopening that plain colour, so the tags stay paired. For
			// example, "[h]X[/h]" becomes "[B8B8B8][-][E8CC72]X[-][B8B8B8]...[-]".
			string output = TutorialColorValues.Text + textToParse + "[-]";
			
			// input the click word first because it has a high chance of dupicating if it's inside a [h][/h]
			output = output.Replace( "[click]", InteractionVerb );
			
			// input the hightlight color
			output = output.Replace( "[h]", "[-]" + TutorialColorValues.TextHighlight );
			// This must run after the "[h]" replacement but before string.Format. After Format,
			// braces inside variable text are no longer special, while tags it brings in are left
			// unconverted.
			output = output.Replace( "[/h]", "[-]" + TutorialColorValues.Text );
			
			// Format runs last, so a variable's own text is never scanned for "[click]" or "[h]".
			// Unmatched "{" or "}" in the template itself throw a FormatException, and a null
			// variables array also throws. Extra array entries beyond the template's placeholders
			// are ignored.
			output = string.Format( output, variables );

			// The result still holds bracketed colour codes and "[-]" closers. It is meant for a
			// label that reads these codes, not for plain text display.
			return output;
		}
	}
}
