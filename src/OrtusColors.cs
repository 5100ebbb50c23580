/*
 * Central table of UI colors and inline color-tag strings. Most named colors are static properties
 * that build a fresh Color on each get, usually by passing a 24-bit RGB integer and an alpha to
 * ColorWithHex. Button, switch and text colors reuse a few shared base integers at different
 * alphas, so changing one base field retints every property built on it. The PlayerColor methods
 * map a player's color to deck, menu, in-game text, border and button tints, each with its own
 * fallback for unlisted values. HexForColor converts a Color back to a six-digit hex string.
 */
using UnityEngine;
using CymeMex.Utilities.Shared;
using CymeMex.Models.v1;

public class OrtusColors 
{
	/// <summary>
	/// Every member is static, so instances carry no state and the constructor does nothing.
	/// </summary>
	public OrtusColors()
	{}

	//Create private int to hold colors while in Hex
	static int Gray = 0x333333;
	/// <summary>
	/// Base RGB values shared by several properties below, packed as 0xRRGGBB. They are not
	/// readonly, so an assignment at run time changes every color derived from them.
	/// </summary>
	static int PrimaryButton = 0x1A1254;
	static int SecondaryButton = 0x4E1145;
	static int PrimaryText = 0x292726;


	//------------------------
	//	RANSOM
	//------------------------

	//Each color represents a player in the Ransom minigame, the order listed in Color[] is the order the players are listed under
	public static Color[] RansomColors = new Color[5]{
		new Color(0.48f, 0.98f, 0f),
		new Color(0.99f, 0.98f, 0f),
		new Color(0f, 0.78f, 1f),
		new Color(0.99f, 0f, 0.87f),
		new Color(0.5f, 0f, 0.65f)
	};


	//------------------------
	//	DECK MENU
	//------------------------

	public static Color DeckMenuFavorite
	{
		get
		{
			return ColorWithHex(0xB8711A, 1.0f);
		}
	}

	public static Color DeckMenuCustom
	{
		get
		{
			return ColorWithHex(0x672701, 1.0f);
		}
	}

	public static Color DeckMenuPrebuilt
	{
		get
		{
			return ColorWithHex(0x3B2F44, 1.0f);	
		}
	}

	//------------------------
	//	FRIENDS MENU
	//------------------------

	public static Color FriendsMenuDefault
	{
		get
		{
			// Passes the same hex and alpha as DeckMenuCustom, so the two are equal colors; they
			// are still separate literals, and editing one leaves the other unchanged.
			return ColorWithHex(0x672701, 1.0f);
		}
	}

	public static Color FriendsMenuInviteReceived
	{
		get
		{
			return ColorWithHex(0xB57907, 1.0f);
		}
	}

	public static Color FriendsMenuInviteSent
	{
		get
		{
			return ColorWithHex(0x895304, 1.0f);	
		}
	}

	//------------------------
	//	FRIENDS LIST
	//------------------------

	public static Color FriendsListOnline
	{
		get
		{
			return ColorWithHex(0x5D0000, 1.0f);
		}
	}

	public static Color FriendsListOffline
	{
		get
		{
			return ColorWithHex(0x313132, 1.0f);
		}
	}

	public static Color FriendsListInviteReceived
	{
		get
		{
			return ColorWithHex(0xB77A01, 1.0f);
		}
	}

	public static Color FriendsListInviteSent
	{
		get
		{
			return ColorWithHex(0x8C620A, 1.0f);	
		}
	}

	//------------------------
	//	MESSENGER
	//------------------------

	public static Color MessengerOutgoingText
	{
		get
		{
			return ColorWithHex(0x161616, 1.0f);	
		}
	}

	public static Color MessengerIncomingText
	{
		get
		{
			return ColorWithHex(0x935107, 1.0f);	
		}
	}

	//------------------------
	//	MATCHMAKING PROTOTYPE
	//------------------------

	public static Color NewLabelGray
	{
		get
		{
			return ColorWithHex(0x505050, 1.0f);	
		}
	}

	public static Color NewLabelDarkGray
	{
		get
		{
			return ColorWithHex(0x2A2A2A, 1.0f);	
		}
	}
		
	public static Color NewInputSelection
	{
		get
		{
			// The alpha of 0.25 makes this the only translucent color in its group; the alpha
			// argument is passed through with no clamping.
			return ColorWithHex(0x1A3D59, 0.25f);	
		}
	}

	//------------------------
	//	GAMES LIST
	//------------------------

	public static Color GameRowBackgroundActive
	{
		get
		{
			// Built from float components rather than hex; Unity's Color takes channels from 0 to
			// 1, so 1 is full intensity.
			return new Color(1, 1, 1, 0.3f);
		}
	}

	public static Color GameRowBackgroundInactive
	{
		get
		{
			return new Color(0.8F, 0.8F, 0.8F, 0.3F);
		}
	}

	//------------------------
	//	GAMEBOY
	//------------------------

	public static Color InvitationSentOnlineColor
	{
		get
		{
			return ColorWithHex(0xBF0A06, 1.0f);	
		}
	}
		
	//------------------------
	//	HEADER
	//------------------------

	public static Color HeaderPurple
	{
		get
		{
			return ColorWithHex(0x39173A, 0.75f);
		}
	}

	//------------------------
	//	MENU BACKGROUND
	//------------------------

	public static Color PencilGray
	{
		get
		{
			return ColorWithHex(0x4D4E49, 1.0f);
		}
	}
		


	//------------------------
	//	UNIVERSAL BUTTON COLORS
	//------------------------

	public static Color PrimaryButtonColor
	{
		get
		{

			// Equal to PrimaryButtonStroke, since both use the PrimaryButton base at alpha 0.75.
			// Press and disabled keep the same RGB and lower alpha to 0.5 and 0.35.
			return ColorWithHex(PrimaryButton, 0.75f);
		}
	}
		
	public static Color PrimaryButtonPress
	{
		get
		{
			return ColorWithHex(PrimaryButton, 0.5f);
		}
	}
		
	public static Color PrimaryButtonStroke
	{
		get
		{
			return ColorWithHex(PrimaryButton, 0.75f);	
		}
	}
		
	public static Color PrimaryButtonDisabled
	{
		get
		{
			return ColorWithHex(PrimaryButton, 0.35f);
		}
	}
		
	public static Color SecondaryButtonColor
	{
		get
		{
			return ColorWithHex(SecondaryButton, 0.75f);
		}
	}
		
	public static Color SecondaryButtonToggle
	{
		get
		{
			return ColorWithHex(SecondaryButton, 0.4f);
		}
	}
		
	public static Color SecondaryButtonPress
	{
		get
		{
			return ColorWithHex(SecondaryButton, 0.5f);
		}
	}
		
	public static Color SecondaryButtonStroke
	{
		get
		{
			return ColorWithHex(SecondaryButton, 0.75f);
		}
	}
		
	public static Color SecondaryButtonDisabled
	{
		get
		{
			return ColorWithHex(SecondaryButton, 0.25f);
		}
	}

	public static Color SwitchButtonOn
	{
		get
		{
			// On uses the secondary button base at full alpha, off uses the Gray base, and
			// disabled halves Gray's alpha.
			return ColorWithHex(SecondaryButton, 1.0f);
		}
	}

	public static Color SwitchButtonOff
	{
		get
		{
			return ColorWithHex(Gray, 1.0f);
		}
	}

	public static Color SwitchButtonDisabled
	{
		get
		{
			return ColorWithHex(Gray, 0.5f);
		} 
	}

	//------------------------
	//	TEXT
	//------------------------

	public static Color ContentPrimaryColor
	{
		get
		{
			return ColorWithHex(PrimaryText, 1.0f);
		}
	}

	public static Color ContentPrimaryLight
	{
		get
		{
			return ColorWithHex(PrimaryText, 0.85f);
		}
	}

	public static Color ContentPrimaryHighlight
	{
		get
		{
			// Unlike the rest of this text group, the highlight takes its RGB from SecondaryButton
			// rather than PrimaryText.
			return ColorWithHex(SecondaryButton, 0.85f);
		}
	}

	public static Color ContentPrimaryDisabled
	{
		get
		{
			return ColorWithHex(PrimaryText, 0.5f);
		}
	}

	public static Color ContentPrimaryStroke
	{
		get
		{
			return ColorWithHex(PrimaryText, 0.15f);	
		}
	}

	public static Color HighlightedCellColor
	{
		get
		{ 
			return ColorWithHex(Gray, 0.216f);
		}
	}

	//------------------------
	//	TUTORIAL
	//------------------------

	public static string TutorialColorStringText
	{
		get
		{
			// Returns a bracketed six-digit hex tag, meant to be prefixed to label text, rather
			// than a Color value.
			return "[000000]";
		}
	}

	//------------------------
	//	CARD VALUE LABELS COLORS
	//------------------------
	public static string NotificationColorString
	{
		get
		{
			return "[222222]";
		}
	}
		
	public static Color OffWhiteLabelColor
	{
		get
		{
			return new Color(0.86f, 0.86f, 0.86f);
		}
	}

	public static Color CardGold
	{
		get
		{
			return new Color(1f, 0.73f, 0f);
		}
	}

	public static Color CardRed
	{
		get
		{
			return new Color(1f, 0f, 0f);	
		}
	}

	//------------------------
	// Misc colors
	//------------------------
	public static Color LightTableColor
	{
		get
		{
			return ColorWithHex(0x542E3D, 1.0f);
		}
	}

	public static Color RansomLine
	{
		get
		{
			return ColorWithHex(0x201676, 0.816f);
		}
	}

	//------------------------
	// Colored Text for SneakPeek
	//------------------------
	//ONLY USE FOR DEBUGGING
	public static string ColorStringPrefixTextSoNGUIWorks
	{
		get
		{
			return "[000000]";
		}
	}


	public static string BBCodeLabelGrey 
	{ 
		get { return "[2A2A2A]"; } 
	}
		

	// Don't add anything below this!
	#region Colors From Old List

	public static Color ColorWithHex(int hex, float alpha)
	{
		// Shifts and masks out each byte of 0xRRGGBB and divides it by 255. For PrimaryButton
		// 0x1A1254: r = 26/255 ≈ 0.102, g = 18/255 ≈ 0.071, b = 84/255 ≈ 0.329. Bits above the low
		// 24 are masked away, and alpha passes through unchanged.
		float r = ((float)((hex >> 16) & 0xFF))/ 255.0f;
		float g = ((float)((hex >> 8) & 0xFF))/ 255.0f;
		float b = ((float)((hex) & 0xFF))/ 255.0f;

		Color retColor = new Color(r, g, b, alpha);

		return retColor;
	}

	/// <summary>
	/// Only this mapping has cases for Grey and Vikings. Every result here, including the white
	/// default, has alpha 0.5.
	/// </summary>
	public static Color ColorWithDeckColor(PlayerColor color)
	{
		switch(color)
		{
		case PlayerColor.Grey:
			return new Color(0.8f, 0.8f, 0.8f, 0.5f);
		case PlayerColor.Vikings:
			return new Color(0.3f, 0.3f, 0.3f, 0.5f);
		case PlayerColor.Red:
			return new Color(0.8f, 0, 0, 0.5f);
		case PlayerColor.Green:
			return new Color(0, 0.8f, 0, 0.5f);
		case PlayerColor.Blue:
			return new Color(0, 0f, 0.8f, 0.5f);
		case PlayerColor.Yellow:
			return new Color(0.8f, 0.8f, 0f, 0.5f);
		default:
			return new Color(1, 1, 1, 0.5f);
		}
	}

	/// <summary>
	/// Unlisted colors such as Grey fall back to opaque white.
	/// </summary>
	public static Color InGameTextColorWithDeckColor(PlayerColor color)
	{
		switch(color)
		{
		case PlayerColor.Red:
			return new Color(1, 0.66f, 0.66f, 1);
		case PlayerColor.Green:
			return new Color(0.75f, 1, 0.68f, 1);
		case PlayerColor.Blue:
			return new Color(0.82f, 0.85f, 1, 1);
		case PlayerColor.Yellow:
			return new Color(0.93f, 0.91f, 0.58f, 1);
		default:
			return new Color(1.0f, 1.0f, 1.0f, 1);
		}
	}

	public static Color InGameBorderColorForPlayerColor(PlayerColor color)
	{
		switch(color)
		{
		case PlayerColor.Blue:
			return new Color(0.06f, 0.23f, 0.4f, 1);
		case PlayerColor.Red:
			return new Color(0.48f, 0.04f, 0.01f, 1);
		case PlayerColor.Green:
			return new Color(0.02f, 0.27f, 0.07f, 1);
		case PlayerColor.Yellow:
			return new Color(0.73f, 0.53f, 0.04f, 1);
		default:
			return new Color(1, 1, 1, 1);
		}
	}

	public static Color InGameButtonColorForPlayerColor(PlayerColor color)
	{
		switch(color)
		{
		case PlayerColor.Blue:
			return new Color(0.4f, 0.702f, 0.992f, 1);
		case PlayerColor.Red:
			return new Color(1, 0.478f, 0.478f, 1);
		case PlayerColor.Green:
			return new Color(0.592f, 0.941f, 0.545f, 1);
		case PlayerColor.Yellow:
			return new Color(1, 0.914f, 0.545f, 1);
		default:
			return new Color(1, 1, 1, 1);
		}
	}
		
	/// <summary>
	/// The three-argument Color constructor sets alpha to 1; unlisted colors give white.
	/// </summary>
	public static Color MenuColorForPlayerColor(PlayerColor color)
	{
		switch(color)
		{
		case PlayerColor.Red:
			return new Color(0.592f, 0.0f, 0.0f);
		case PlayerColor.Green:
			return new Color(0.125f, 0.353f, 0.141f);
		case PlayerColor.Blue:
			return new Color(0.102f, 0.063f, 0.659f);
		case PlayerColor.Yellow:
			return new Color(1f, 1f, 0.612f);
		default:
			return new Color(1, 1, 1);
		}
	}
		
	/// <summary>
	/// Unlisted colors get the same tag string as the tutorial and debug prefixes above.
	/// </summary>
	public static string BBCodeForPlayerColor(PlayerColor color)
	{
		switch(color)
		{
		case PlayerColor.Red:
			return "[61150C]";
		case PlayerColor.Green:
			return "[2D5713]";
		case PlayerColor.Blue:
			return "[07336B]";
		case PlayerColor.Yellow:
			return "[BF6D1B]";
		default:
			return "[000000]";
		}
	}

	public static string HexForColor(Color color)
	{
		// Casts truncate rather than round, and alpha is dropped. For example, Color(0.5, 1, 0)
		// gives 127, 255, 0 and so "7FFF00".
		return string.Format("{0:X2}{1:X2}{2:X2}", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
	}
		




	#endregion
}
