/*
 * Holds the client's fixed text in one class: key names under which settings and player data are
 * looked up, tutorial and help prose, button and state labels, sound clip names, name pools,
 * change log rows and web addresses. Four switch helpers at the end turn an enum value into
 * display text, and a fifth picks a shuffle clip from a card count. Each enum helper falls back to
 * the enum's own name, so a member with no case still yields text. Consts are fixed at compile
 * time. The public static strings and the elements of the readonly arrays can be changed at
 * runtime.
 */
namespace CymeMex.Utilities.Shared
{	
	/// <summary>
	/// Every member is const or static, so callers reach everything through the class name. A const
	/// is copied into each assembly compiled against it, so changing a const value only takes
	/// effect once those assemblies are rebuilt. The static fields are read at runtime instead.
	/// </summary>
	public class StringValues 
	{
		/// <summary>
		/// The values from here down to GameStartsWhileUpgraded are key names, not the data itself.
		/// Code that looks data up uses the string value, so renaming a constant is harmless, but
		/// editing its value points readers at a different entry than the one already written.
		/// </summary>
		public const string AuthToken								= @"AuthToken";
		/// <summary>
		/// Width, height and refresh rate are three separate integer entries. Nothing here ties
		/// them together, so a saved display mode is consistent only if whatever writes it sets all
		/// three.
		/// </summary>
		public const string ResolutionWidth							= @"ResolutionWidth";			// Int
		public const string ResolutionHeight						= @"ResolutionHeight";			// Int
		public const string ResolutionRefreshRate					= @"ResolutionRefreshRate";		// Int
		public const string FullscreenMode							= @"FullscreenMode";			// Bool
		public const string Username								= @"Username";
		public const string Email									= @"Email";
		public const string ServiceIdentifier						= @"ServiceIdentifier";
		public const string LastUsedPlayerColor						= @"LastUsedPlayerColor";		// Int
		public const string EmailNotifications						= @"EmailNotifications";		// Bool
		public const string LastSelectedDeckType					= @"LastSelectedDeckType";		// Int
		public const string LastSelectedDeckName					= @"LastSelectedDeckName";
		/// <summary>
		/// These two keys hold separate entries for the latest and the second-latest duel deck.
		/// Keeping them ordered is up to the code that writes them, since nothing here links the
		/// two.
		/// </summary>
		public const string MostRecentDuelDeck						= @"MostRecentDuelDeck";
		public const string SecondMostRecentDuelDeck				= @"SecondMostRecentDuelDeck";
		public const string PreferredAIDifficulty					= @"PreferredAIDifficulty";
		
		public const string BirthDateCached							= @"BirthDateCached";			// Int
		public const string BirthDateCacheDate						= @"BirthDateCacheDate";		// Int
		public const string UpgradedAccountPrivilege				= @"UpgradedAccountPrivilege";	// Bool
		public const string HasHistoryOfUpgraded					= @"HasHistoryOfUpgraded";		// Bool
		/// <summary>
		/// These two keys are marked as holding raw bytes rather than a number or flag. The reading
		/// code has to use the byte form under the same name to get the value back.
		/// </summary>
		public const string UpgradeAccountReceipt					= @"UpgradeAccountReceipt";		// Bytes
		public const string NotificationsDeviceToken				= @"NotificationsDeviceToken";	// Bytes
		public const string PlayerInMatchmakingGame					= @"PlayerInMatchmakingGame";	// Bool
		/// <summary>
		/// There is one flag key per player count (two, three, four). The same three counts appear
		/// in the rank keys and the leaderboard headers further down. MatchmakingHasSelected2Player
		/// is a separate key from Matchmaking2PlayerSelected, so the two flags are stored and read
		/// independently.
		/// </summary>
		public const string Matchmaking2PlayerSelected 				= @"Matchmaking2PlayerSelected";// Bool
		public const string Matchmaking3PlayerSelected				= @"Matchmaking3PlayerSelected";// Bool
		public const string Matchmaking4PlayerSelected				= @"Matchmaking4PlayerSelected";// Bool
		public const string MatchmakingHasSelected2Player 			= @"MatchmakingHasSelected2Player";// Bool
		public const string PlayerSearchingMatchmaking				= @"PlayerSearchingMatchmaking";// Bool
		
		public const string MusicVolume								= @"MusicVolume";				// float
		public const string EffectsVolume							= @"EffectsVolume";				// float
		public const string NotificationsValue						= @"NotificationsValue";		// Bool
		/// <summary>
		/// The identifier and the stored name differ here: OfflineFollowCamera stores under
		/// "FollowCameraValue", while its online counterpart carries an "Online" prefix on both.
		/// Changing the string would stop finding values already kept under the old name.
		/// </summary>
		public const string OfflineFollowCamera						= @"FollowCameraValue";			// Bool
		public const string OnlineFollowCamera						= @"OnlineFollowCameraValue";	// Bool
		public const string CardGlowEnabled							= @"CardGlowEnabled";			// Bool
		public const string AIChatEnabled							= @"AIChatEnabled";				// Bool
		public const string TutorialLevel							= @"TutorialLevel";				// Int
		/// <summary>
		/// These keys are marked as holding a bool array under a single name. Turning the array
		/// into a storable form and back is left to the code that reads and writes them.
		/// </summary>
		public const string TutorialProgress						= @"TutorialProgress";			// Bool[]
		public const string TutorialSync							= @"TutorialSync";				// Bool[]
		public const string TutorialIntro							= @"TutorialIntro";				
		
		/// <summary>
		/// This is display text, not a key. It uses a regular literal rather than the verbatim form
		/// used by its neighbours, but it has no escapes, so both forms give the same value.
		/// </summary>
		public const string TutorialDefaultName						= "You";						// String
		
		/// <summary>
		/// For the upsell keys, the stored names drop the "UpsellButton" part of the identifiers. A
		/// search for the identifier will not find the stored names, and a search for the value
		/// will not find the constants.
		/// </summary>
		public const string UpsellButtonLobbyFourthRow				= @"GameLobbyFourthRow";		// Bool
		public const string UpsellButtonChallengeFriends			= @"ChallengeFriends";			// Bool
		public const string UpsellButtonFindAMatch					= @"FindAMatch";				// Bool
		public const string UpsellButtonAccountPanel				= @"AccountPanel";				// Bool
		
		/// <summary>
		/// The statistics keys store under a shorter "Stats" prefix than their identifiers use. The
		/// three rank keys follow the same two-, three- and four-player split as the matchmaking
		/// flags.
		/// </summary>
		public const string StatisticsOnlineWins					= @"StatsOnlineWins";			// Int
		public const string StatisticsOnlineLosses					= @"StatsOnlineLosses";			// Int
		public const string StatisticsOfflineWins					= @"StatsOfflineWins";			// Int
		public const string StatisticsOfflineLosses					= @"StatsOfflineLosses";		// Int
		public const string StatisticsCurrent2PRank					= @"StatsCurrent2P";
		public const string StatisticsCurrent3PRank					= @"StatsCurrent3P";
		public const string StatisticsCurrent4PRank					= @"StatsCurrent4P";
		public const string StatisticsPrevGold						= @"StatsPrevGold";
		public const string StatisticsPrevSilver					= @"StatsPrevSilver";
		public const string StatisticsPrevBronze					= @"StatsPrevBronze";
		
		public const string LeaderboardIsProvisional				= @"LeaderboardIsProvisional";
		public const string LeaderboardIsGlobal						= @"LeaderboardIsGlobal";
		/// <summary>
		/// The stored names differ from the identifiers here: LastRemainingDay maps to
		/// "LeaderboardLastDay" and LastSeenSeason to "LeaderboardLastSeasonSeen". Keep the values
		/// as they are so entries already written stay reachable.
		/// </summary>
		public const string LeaderboardLastRemainingDay				= @"LeaderboardLastDay";
		public const string LeaderboardLastRemainingYear			= @"LeaderboardLastYear";
		public const string LeaderboardLastSeenSeason				= @"LeaderboardLastSeasonSeen";
		
		public const string DeckSync								= @"DeckSync";
		
		public const string HasLoggedIn								= @"HasLoggedIn";				// Bool
		
		/// <summary>
		/// Unlike its neighbours, this holds a literal price for display, not a key name.
		/// UpgradePriceString just below is a key, so the two are not interchangeable even though
		/// their names are alike.
		/// </summary>
		public const string DefaultPriceString						= @"3.99";

		public const string UpgradePriceString						= @"UpgradePriceString";

		/// <summary>
		/// The stored name embeds the build label "1.3", which matches the newest row of
		/// ChangeLogDescriptions. If a flag under this name is what hides the popup, a popup for a
		/// later build needs a new name, or users who already dismissed this one will never see it.
		/// </summary>
		public const string HasSeenFeaturePopup 					= @"HasSeen1.3Features";		// Bool
		public const string HasSeenTabletopUpsell					= @"HasSeenTabletopUpsell";

		public const string HasSeenTutorialPopup					= @"HasSeenTutorialPopup";

		public const string GameStartsWhileUpgraded					= @"GameStartsWhileUpgraded";
		
		/// <summary>
		/// The messages from here on are shown to the player. None of them are keys, so editing
		/// their wording affects only what is displayed.
		/// </summary>
		public const string NotYourTurnTutorial						= @"It's not your turn right now. No actions are possible unless it is your turn.";
		public const string SyncingWithServer						= @"Syncing this match with the server.";
		
		/// <summary>
		/// The tutorial strings wrap game terms in bracketed tags: a bracketed code opens each
		/// coloured span, [-] closes it, and [i]...[/i] or [b]...[/b] mark style. These tags are
		/// kept as plain text in the string. Every opened tag needs its closer, or the styling runs
		/// on into the following words.
		/// </summary>
		public const string PalaceOrCastleSelectedTutorial			= @"Tap the highlighted area near your existing [990000][i]Fiefs[/i][-] to place your new [990000][i]Fief[/i][-].";
		public const string MarketplaceSelectedTutorial				= @"Tap the highlighted area next to one of your [990000][i]Fiefs[/i][-] to place your [990000][i]Market Town[/i][-] on that [990000][i]Fief[/i][-].";
		public const string LandSelectedTutorial					= @"Tap the highlighted area next to one of your [990000][i]Fiefs[/i][-] to place your [990000][i]Land[/i][-] on that [990000][i]Fief[/i][-].";
		public const string CathedralSelectedTutorial				= @"Tap the highlighted area next to one of your [990000][i]Fiefs[/i][-] to place your [990000][i]Cathedral[/i][-] on that [990000][i]Fief[/i][-].";
		public const string ChurchSelectedTutorial					= @"Tap the highlighted area next to one of your [990000][i]Fiefs[/i][-] to place your [990000][i]Church[/i][-] on that [990000][i]Fief[/i][-].";
		
		/// <summary>
		/// The Prince, Champion, Vassal and Monk texts share the same opening sentence about
		/// installing a Lord. A wording change to that sentence has to be repeated in all four to
		/// keep them consistent.
		/// </summary>
		public const string PrinceSelectedTutorial					= @"Tap the highlighted area just above the [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-] card of one of your [990000][i]Fiefs[/i][-] in order to install your [990000][i]Prince[/i][-] as a [990000][i]Lord[/i][-]. This will replace the [990000][i]Fief's[/i][-] existing [990000][i]Lord[/i][-], if one exists.";
		public const string ChampionSelectedTutorial				= @"Tap the highlighted area just above the [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-] card of one of your [990000][i]Fiefs[/i][-] in order to install your [990000][i]Champion[/i][-] as a [990000][i]Lord[/i][-]. This will replace the [990000][i]Fief's[/i][-] existing [990000][i]Lord[/i][-], if one exists.";
		/// <summary>
		/// This string and the others that contain \n or \" are regular literals, not verbatim
		/// ones. That is what turns \n into a line break and \" into a quote. Putting @ in front
		/// would make them show a backslash and the letter instead.
		/// </summary>
		public const string VassalSelectedTutorial					= "Tap the highlighted area just above the [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-] card of one of your [990000][i]Fiefs[/i][-] in order to install your [990000][i]Vassal[/i][-] as a [990000][i]Lord[/i][-]. This will replace the [990000][i]Fief's[/i][-] existing [990000][i]Lord[/i][-], if one exists.\n\nTo send the [990000][i]Vassal[/i][-] to the Vikings as an emissary and improve your relations with them, tap the highlighted area next to the [990000][i]Vikings' Deck[/i][-].";
		public const string MonkSelectedTutorial					= "Tap the highlighted area just above the [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-] card of one of your [990000][i]Fiefs[/i][-] in order to install your [990000][i]Monk[/i][-] as a Lord. This will replace the Fief's existing Lord, if one exists. A [990000][i]Monk Lord[/i][-], also known as an [990000][i]Abbot[/i][-], has the special ability of forcing a player to reveal his or her hand. This action may not be prevented with an [990000][i]Allies[/i][-] card.\n\nTo send the [990000][i]Monk[/i][-] to the [990000][i]Vikings[/i][-] as an emissary and improve your relations with them, tap the highlighted area next to the [990000][i]Vikings' Deck[/i][-].";
		public const string MercenarySelectedTutorial				= @"Tap the highlighted area above your [990000][i]Fiefs[/i][-] area to put your [990000][i]Mercenary[/i][-] into play.";
		public const string BanquetSelectedTutorial		 			= @"Press the highlighted area in the center of the table to play the [990000][i]Banquet[/i][-] card.";
		/// <summary>
		/// These three banner texts end with two line breaks. Any text joined after them therefore
		/// begins a new paragraph, and trimming the breaks would run the two texts together.
		/// </summary>
		public const string BannerSelectedJoustTutorial 			= "Tap the highlighted area in the center of the table to declare a [990000][i]Joust[/i][-].\n\n";
		public const string BannerSelectedCanBecomeKingTutorial		= "Tap the highlighted area next to your [990000][i]Fief(s)[/i][-] to try to become [990000][i]King[/i][-].\n\n";
		public const string BannerSelectedCanBequeathTutorial		= "Tap your [990000][i]Prince Lord[/i][-] to bequeath your Earldom to him and shuffle your [990000][i]Deck[/i][-].\n\n";
		/// <summary>
		/// Each blank-line break (\n\n) starts a new paragraph, here one for each of the targeting
		/// choices the text describes, and a last one on the Allies response.
		/// </summary>
		public const string TreacherySelectedTutorial				= "To perform a [990000][i]Treachery[/i][-] on an opponent's [990000][i]Lord[/i][-], tap on the desired [990000][i]Lord[/i][-]. If successful, this will kill the targeted [990000][i]Lord[/i][-]. It will also destroy the targeted [990000][i]Lord's[/i][-] entire [990000][i]Fief[/i][-], unless the [990000][i]Lord[/i][-] is a [990000][i]Prince[/i][-].\n\nIf you wish for an opponent to discard two random cards from his or her hand, tap on that opponent's face-down hand.\n\nTo kill an opponent's [990000][i]Mercenary[/i][-], as well as its attached armies, tap on the desired [990000][i]Mercenary[/i][-].\n\nThe opponent has a chance of potentially thwarting your plans by playing an [990000][i]Allies[/i][-] card in response, at which point a [990000][i]Political Struggle[/i][-] begins!";
		public const string IntrigueSelectedTutorial				= "To perform an [990000][i]Intrigue[/i][-] on an opponent's [990000][i]Fief[/i][-], tap on any property attached to that [990000][i]Fief[/i][-]. If the [990000][i]Intrigue[/i][-] succeeds, you may steal up to two properties from the targeted [990000][i]Fief[/i][-].\n\nTo steal an opponent's [990000][i]Mercenary[/i][-], as well as its attached armies, tap on the desired [990000][i]Mercenary[/i][-].\n\nIf any opponent's [990000][i]Army Reserve Pool[/i][-] is not empty, tap on any of the face-down army cards in that opponent's [990000][i]Army Reserve Pool[/i][-] to steal up to two of their armies.\n\nThe opponent has a chance of potentially thwarting your plans by playing an [990000][i]Allies[/i][-] card in response, at which point a [990000][i]Political Struggle[/i][-] begins!";
		
		/// <summary>
		/// The wording matches AttackingPlayerSelectionTutorial apart from "political attack"
		/// versus "attack", and ControlVikingsTutorial repeats the same instructions. Edits to the
		/// selection steps need to be made in all three.
		/// </summary>
		public const string PoliticsPlayerSelectionTutorial			= @"To perform a political attack, you must first choose an enemy. Do so by tapping the highlighted area surrounding the opponent you wish to attack; this will zoom in on the Earldom of the chosen opponent.";
		
		/// <summary>
		/// The first four paragraphs of this string are copied word for word into
		/// ShowingArmyHandTutorial, and the Towering and Vikings paragraphs appear again in
		/// IdleTurnPostActionTutorial. Each copy is a separate literal, so a change must be made in
		/// every one.
		/// </summary>
		public const string IdlePreActionTutorial					= "To place cards from your hand down as [990000][i]Towers[/i][-], press the [990000][i]Tower[/i][-] icon to the right of your Earldom. This will enter \"[990000][i]Towering[/i][-]\" mode. In this mode, you can inspect previously placed [990000][i]Towers[/i][-] and place new ones.\n\nTo attack other players, tap the [990000][i]Sword[/i][-] icon. This icon is deactivated if you don't have any cards with which to attack.\n\nTo recruit troops to your [990000][i]Army Reserve Pool[/i][-], press the [990000][i]Helmet[/i][-] icon. This icon is deactivated if you control no [990000][i]Lands[/i][-].\n\nTo review the allegiance of the [990000][i]Vikings[/i][-], tap the brown [990000][i]Vikings[/i][-] bag.\n\nTo examine your [990000][i]Army Reserve Pool[/i][-], tap on one of the face-down army cards directly to the right of your hand.\n\nIf it is legal to play a card from your hand, tapping that card will highlight it and select it for play.\n\nIf you wish to end your turn without performing an action, tap on your [990000][i]Deck[/i][-], just to the left of your hand. If there are no more cards left in your [990000][i]Deck[/i][-], tap where your [990000][i]Deck[/i][-] was to admit defeat -- you have died of old age!";
		public const string ShowingArmyHandTutorial					= "To place cards from your hand down as [990000][i]Towers[/i][-], press the [990000][i]Tower[/i][-] icon to the right of your Earldom. This will enter \"[990000][i]Towering[/i][-]\" mode. In this mode, you can inspect previously placed [990000][i]Towers[/i][-] and place new ones.\n\nTo attack other players, tap the [990000][i]Sword[/i][-] icon. This icon is deactivated if you don't have any cards with which to attack.\n\nTo recruit troops to your [990000][i]Army Reserve Pool[/i][-], press the [990000][i]Helmet[/i][-] icon. This icon is deactivated if you control no [990000][i]Lands[/i][-].\n\nTo review the allegiance of the [990000][i]Vikings[/i][-], tap the brown [990000][i]Vikings[/i][-] bag.\n\nTo attach an army card to a [990000][i]Mercenary[/i][-] or [990000][i]King[/i][-], tap the desired army card, then tap the highlighted area next to the desired [990000][i]Mercenary[/i][-] or [990000][i]King[/i][-].\n\nIf your main hand contains cards, tap on any of the face-down cards in your hand to hide the army and reshow your hand.";
		
		/// <summary>
		/// The quoted button names inside the tutorial texts, such as Confirm, Cancel and Concede,
		/// name the same buttons as the ButtonLabel constants. If a button is relabelled, these
		/// texts have to be edited by hand to match.
		/// </summary>
		public const string DuringToweringTutorial					= "[990000][i]Towers[/i][-] are very helpful in defending, because they automatically negate damage from an attack on your [990000][i]Fiefs[/i][-]. Furthermore, [990000][i]Towers[/i][-] only take damage when they are specifically the target of an attack. In this case, each [990000][i]Tower[/i][-] is destroyed and discarded upon taking 1 point of damage, once damage is first absorbed by any fielded defending forces.\n\nTo add more [990000][i]Towers[/i][-], simply select one or more cards in your hand to be placed as [990000][i]Towers[/i][-], then press the \"[990000][b]Confirm[/b][-]\" button to the right of your Earldom. To change your mind and exit [990000][i]Towering[/i][-] mode, press the \"[990000][b]Cancel[/b][-]\" button.";
		public const string IdleTurnPostActionTutorial				= "To place cards from your hand down as [990000][i]Towers[/i][-], press the [990000][i]Tower[/i][-] icon to the right of your Earldom. This will enter \"[990000][i]Towering[/i][-]\" mode. In this mode, you can inspect previously placed [990000][i]Towers[/i][-] and place new ones.\n\nTo review the allegiance of the [990000][i]Vikings[/i][-], tap the brown [990000][i]Vikings[/i][-] bag.\n\nTo examine your [990000][i]Army Reserve Pool[/i][-], tap on one of the face-down army cards directly to the right of your hand.\n\nTo end your turn, tap on your [990000][i]Deck[/i][-], just to the left of your hand. If there are no more cards left in your [990000][i]Deck[/i][-], tap where your [990000][i]Deck[/i][-] was to admit defeat -- you have died of old age!";
		
		public const string AttackingForceSelectionTutorial			= "Adding forces to your attack is easy!\n\nTo attack with [990000][i]Face Cards[/i][-] from your hand or from [990000][i]Fiefs[/i][-] you control, simply tap on them, and they will automatically assemble into your forces near the middle of the table.\n\n[990000][i]Mercenaries[/i][-], the [990000][i]King[/i][-], and any of their attached armies can also be added by tapping on them.\n\nIf you have land under your control and your [990000][i]Army Reserve Pool[/i][-] is not empty, you can add these armies to your attack by tapping on the [990000][i]Army Reserve Pool[/i][-], then tapping on the desired card(s).\n\nIn a successful [990000][i]Raid[/i][-] or [990000][i]Siege[/i][-], if your attacking force contains a [990000][i]Prince Lord[/i][-] or a [990000][i]Vassal Lord[/i][-], you will be able to claim either one or two destroyed properties (including [990000][i]Castles[/i][-] and [990000][i]Palaces[/i][-]).\n\nIf at any time you wish to withdraw a card from the attack, tap on it and it will return to its origin.\n\nTo finalize your attacking force, press the \"[990000][b]Confirm[/b][-]\" button to the right of your Earldom. To quickly withdraw all currently attacking forces, press the \"[990000][b]Cancel[/b][-]\" button.";
		public const string AttackingPlayerSelectionTutorial		= @"To perform an attack, you must first choose an enemy. Do so by tapping the highlighted area surrounding the opponent you wish to attack; this will zoom in on the Earldom of the chosen opponent.";
		public const string AttackingTargetSelectionTutorial		= @"Once a player has been selected, the next step is selecting one of the highlighted targets. For a [990000][i]Tower[/i][-] attack, tap on that player's [990000][i]Towers[/i][-]. To [990000][i]Siege[/i][-] a [990000][i]Fief[/i][-], potentially destroying it, tap on the [990000][i]Palace[/i][-] or [990000][i]Castle[/i][-] building of that [990000][i]Fief[/i][-]. To [990000][i]Raid[/i][-] a [990000][i]Fief[/i][-], attempting to destroy its properties, tap on any of that [990000][i]Fief's[/i][-] properties.";
		
		public const string DefenseForceSelectionTutorial			= "If you wish not to defend the attack, press the \"[990000][b]Concede[/b][-]\" button to the right of your Earldom. By doing this you will take full damage, deal no damage to your opponent, and you will not be able to draw a [990000][i]Battle Card[/i][-].\n\nTo defend with [990000][i]Face Cards[/i][-] from your hand or from [990000][i]Fiefs[/i][-] you control, simply tap on them, and they will automatically assemble into your forces near the middle of the table.\n\n[990000][i]Mercenaries[/i][-], the [990000][i]King[/i][-], and any of their attached armies can also be added by tapping on them.\n\nIf you have land under your control and your [990000][i]Army Reserve Pool[/i][-] is not empty, you can add these armies to your defense by tapping on the [990000][i]Army Reserve Pool[/i][-], then tapping on the desired card(s).\n\nIf at any time you wish to withdraw a card from defense, tap on it and it will return to its origin.\n\nTo finalize your defending force, press the \"[990000][b]Confirm[/b][-]\" button to the right of your Earldom. To quickly withdraw all currently defending forces, press the \"[990000][b]Cancel[/b][-]\" button.";
		public const string ChurchDecidesTutorial					= @"You control the church! The fate of this battle lies in your hands. To side with the defender, resulting in a [990000][i]Defender Wins Battle Card[/i][-], tap the highlighted area around the defender's forces. If you have sworn allegiance to the attacker, tap the highlighted area around the attacker's forces, and the result of the battle will be [990000][i]Attacker Wins[/i][-]. If you wish to remain impartial, tap the center area and a [990000][i]Normal Battle[/i][-] will occur.";
		
		/// <summary>
		/// This text and RansomTutorial mix a verbatim-style apostrophe with escaped quotes.
		/// Because they are regular literals, a backslash added here would start an escape sequence
		/// rather than appear as a character.
		/// </summary>
		public const string DamageAssignmentTutorial				= "Your forces have performed admirably, but some of them may have been killed or captured in battle. Depending on the nature and outcome of the attack, all damage may be assigned automatically, or you may need to manually assign damage to cards of your choosing (only those involved in the attack, or [990000][i]Towers[/i][-]) by tapping on them. Or you may not be taking any damage at all!\n\nEach red marker represents one point of damage. If you must assign damage manually, the red markers on the left side of the screen will indicate how much damage your opponent has sent to your Earldom. When you tap on a card, a red marker will move to that card, and a white marker, representing damage already assigned, will take its place. Once all the damage is assigned to your forces (or damage is already assigned to all valid targets), press the \"[990000][b]Confirm[/b][-]\" button to continue to the next phase.";
		public const string RansomTutorial							= "Unfortunately, the cards are not always in your favor. If you are the defender in an [990000][i]Attacker Wins[/i][-] battle or the attacker in a [990000][i]Defender Wins[/i][-] battle, all Lords you fielded in battle are considered either killed or captured. If you take no action, they will all be killed and sent to your discard pile. However, you have the option of [990000][i]Ransoming[/i][-] each [990000][i]Lord[/i][-], returning him to his [990000][i]Fief[/i][-], by forfeiting one of your properties (including [990000][i]Castles[/i][-] and [990000][i]Palaces[/i][-]). Any properties forfeited this way will be given directly to the opponent.\n\nIf you do not wish to [990000][i]Ransom[/i][-], press the \"[990000][b]Confirm[/b][-]\" button to continue.\n\nWhen you tap on a property or a [990000][i]Lord[/i][-] involved in the battle, a blue marker will be placed on top of that card. In order to complete the [990000][i]Ransoming[/i][-] process, the same number of blue markers must be present on [990000][i]Lord[/i][-] cards as on property cards. When you are satisfied with your selections, press the \"[990000][b]Confirm[/b][-]\" button to [990000][i]Ransom[/i][-] the chosen [990000][i]Lords[/i][-] with the chosen properties.";
		public const string PoliticsPlayedToUserTutorial			= "When a political attack is played against you, the opponent's politics card will show in the center, and the target of the attack (cards belonging to you) will be highlighted. A [990000][i]Treachery[/i][-] card seeks to destroy your belongings, while an [990000][i]Intrigue[/i][-] card wishes to steal them.\n\nTo attempt to thwart the attack, you may play an [990000][i]Allies[/i][-] card from your hand. To do so, tap the [990000][i]Allies[/i][-] card in your hand, then tap the highlighted area in the center of the table. Note that this action is not guaranteed to defend the attack, since your opponent may continue the [990000][i]Political Struggle[/i][-] by playing [990000][i]Vassals[/i][-] from his or her hand or [990000][i]Fiefs[/i][-].\n\nIf you do not wish to stop the attack, or you have no [990000][i]Allies[/i][-] cards in your hand, press the \"[990000][b]Concede[/b][-]\" button to admit defeat.";
		public const string SelectPoliticsWinningsTutorial			= "It is unfortunate to be the victim of an [990000][i]Intrigue[/i][-] political attack. Thankfully, you get to control which two properties of the targeted [990000][i]Fief[/i][-] are stolen.\n\nTo select the two stolen properties, simply tap on them. If you change your mind, you can tap on them again to deselect them. Once you are satisfied with the chosen properties, press the \"[990000][b]Confirm[/b][-]\" button to send them to their new owner.";
		public const string PlacingSpoilsTutorial					= @"The properties you captured are located in the center of the table. Place each card by tapping on it, then tapping where you wish to place it.";

		public const string VassalOffTutorial						= "If an [990000][i]Allies[/i][-] card has been played in response to a political attack, a [990000][i]Political Struggle[/i][-] has been initiated. Each side of the political attack must then, in turn, play a [990000][i]Vassal[/i][-] card, either from the hand or from a [990000][i]Fief[/i][-], until one side concedes, being unable or unwilling to do so. Once complete, all [990000][i]Vassals[/i][-] played from the hand are discarded, and all participating [990000][i]Vassal[/i][-] Lords from the losing side are also discarded. If the person who started the political attack is the one to concede, the attack is thwarted. Otherwise, the attack succeeds and the effects carry through.\n\nIt is your turn to continue the [990000][i]Political Struggle[/i][-]. If you want to give up, press the \"[990000][b]Concede[/b][-]\" button in the lower right. To continue the [990000][i]Political Struggle[/i][-], tap a [990000][i]Vassal[/i][-] in your hand or in one of your [990000][i]Fiefs[/i][-], then tap the highlighted area in the center of the table.";
		
		public const string SelectJoustAnteTutorial					= "A [990000][i]Joust[/i][-] has been declared! If you have only a single [990000][i]Fief[/i][-], with no properties attached, you may opt out of the [990000][i]Joust[/i][-] by pressing the \"[990000][b]Opt Out[/b][-]\" button in the lower right. Otherwise, you may opt out by tapping a [990000][i]Banner[/i][-] from your hand, then pressing the \"[990000][b]Opt Out[/b][-]\" button.\n\nIf you are unable or unwilling to opt out of the [990000][i]Joust[/i][-], you must select one of your properties (or a [990000][i]Castle[/i][-] or [990000][i]Palace[/i][-]) to ante. Depending on the result of the [990000][i]Joust[/i][-], this property may be lost. To select a card to ante, tap on it, and once it is highlighted, press the \"[990000][b]Confirm[/b][-]\" button.";
		public const string JoustEnteringTilterTutorial				= "Once an ante has been selected for the [990000][i]Joust[/i][-], you must choose if you want to send a participant, or \"tilter\". A tilter may be a [990000][i]Champion[/i][-], [990000][i]Prince[/i][-], or [990000][i]Vassal Lord[/i][-] from your [990000][i]Fiefs,[/i][-]  or it may be any card from your hand. However, sending a [990000][i]Champion[/i][-], [990000][i]Prince[/i][-], or [990000][i]Vassal[/i][-] is more likely to be successful. If you do not want to send any tilter card, you may press \"[990000][b]Opt Out[/b][-]\". Note that if at least one other player does send a tilter card, the property you have anted will be lost.\n\nTo select a tilter for the [990000][i]Joust[/i][-], tap on it and it will automatically move to the center. If you wish to reconsider your choice, you may tap on the card again or press the \"[990000][b]Cancel[/b][-]\" button. Once you are satisfied with your decision, press the \"[990000][b]Confirm[/b][-]\" button to continue.";
		
		/// <summary>
		/// This text joins the player-selection and target-selection instructions into one string.
		/// That is why it repeats most of AttackingPlayerSelectionTutorial and
		/// AttackingTargetSelectionTutorial.
		/// </summary>
		public const string ControlVikingsTutorial					= "You have won control of the [990000][i]Vikings[/i][-]. You may attack any player, including yourself, or you may choose not to attack. If you do not wish to attack, press the \"[990000][b]Pass[/b][-]\" button in the lower right, and the [990000][i]Vikings[/i][-] will forfeit their turn. Otherwise, you must choose a target player.\n\nTo choose a player, you must tap the highlighted area surrounding the opponent you wish to attack; this will zoom in on the Earldom of the chosen opponent. Once a player has been selected, the next step is selecting one of the highlighted targets. For a [990000][i]Tower[/i][-] attack, tap on that player's [990000][i]Towers[/i][-]. To [990000][i]Siege[/i][-] a [990000][i]Fief[/i][-], potentially destroying it, tap on the [990000][i]Palace[/i][-] or [990000][i]Castle[/i][-] building of that [990000][i]Fief[/i][-]. To [990000][i]Raid[/i][-] a [990000][i]Fief[/i][-], attempting to destroy its properties, tap on any of that [990000][i]Fief's[/i][-] properties.";
		
		/// <summary>
		/// This is the fallback text for a state that has no tutorial string of its own.
		/// </summary>
		public const string NoTutorialAvailable						= @"No tutorial text available.";

		/// <summary>
		/// The labels are plain words with no markup. OptOut has no space, while the tutorial texts
		/// quote the button as "Opt Out", so the two sets are separate literals and are not kept in
		/// step.
		/// </summary>
		public const string ButtonLabelConfirm				= @"Confirm";
		public const string ButtonLabelCancel				= @"Cancel";
		public const string ButtonLabelDecline				= @"Decline";
		public const string ButtonLabelConcede				= @"Concede";
		public const string ButtonLabelOptOut				= @"OptOut";
		public const string ButtonLabelPass					= @"Pass";
		
		/// <summary>
		/// Several states share a label: "Select Target" four times, "Claim Spoils" four times, and
		/// the force, ransom and damage labels once each for attack and defense. Equal const
		/// strings are equal values, and C# interns string literals, so neither text comparison nor
		/// reference comparison can tell those states apart.
		/// </summary>
		public const string StateLabelAttackPlayerSelection		= @"Select Target";
		public const string StateLabelAttackTargetSelection		= @"Select Target";
		public const string StateLabelAttackForceSelection		= @"Select Forces";
		public const string StateLabelAttackChurchDecides		= @"Select Victor";
		public const string StateLabelAttackRansomLordSelection	= @"Select Lord to Save";
		public const string StateLabelAttackRansomSpoilSelection	= @"Ransom a Property";
		public const string StateLabelAttackDamageAssignment	= @"Assign Damage";
		public const string StateLabelAttackSpoilsPlacement		= @"Claim Spoils";
		
		public const string StateLabelDefenseForceSelection		= @"Select Forces";
		public const string StateLabelDefenseRansomLordSelection	= @"Select Lord to Save";
		public const string StateLabelDefenseRansomSpoilSelection	= @"Ransom a Property";
		public const string StateLabelDefenseDamageAssignment	= @"Assign Damage";
		public const string StateLabelDefenseSpoilsPlacement	= @"Claim Spoils";
		
		/// <summary>
		/// These are the joust labels. Its spoils label has the same value as the attack, defense
		/// and politics spoils labels.
		/// </summary>
		public const string StateLabelJoustAnteSelection		= @"Select Ante";
		public const string StateLabelJoustTilterSelection		= @"Select Tilter";
		public const string StateLabelJoustSpoilsPlacement		= @"Claim Spoils";
		
		public const string StateLabelPoliticsPlayerSelection	= @"Select Target";
		public const string StateLabelPoliticsTargetSelection	= @"Select Target";
		/// <summary>
		/// These two labels mark the opening and the later rounds of a Political Struggle.
		/// </summary>
		public const string StateLabelPoliticsWaitingForCounter	= @"Initiate Struggle";
		public const string StateLabelPoliticsWaitingForVassal	= @"Continue Struggle";
		public const string StateLabelPoliticsSpoilsSelection	= @"Forfeit Properties";
		public const string StateLabelPoliticsSpoilsPlacement	= @"Claim Spoils";
		
		/// <summary>
		/// These labels cover single states with no attack or defense counterpart.
		/// </summary>
		public const string StateLabelTowering					= @"Select Cards to Tower";
		
		public const string StateLabelAcceptBattleResult		= @"Resolve Battle";
		
		
		
		
		// Sound Effects
		public const string SFXCardSlide				= @"cardSlide";
		/// <summary>
		/// The sound values are clip names, and the value often differs from the identifier:
		/// SFXCardDraw is "cardWoosh", SFXBagSlideLong is "tableSlide", SFXMenuButton is
		/// "confirmation" and SFXAlertTransition is "banner". When tracing a clip, search by value.
		/// </summary>
		public const string SFXCardPlace				= @"cardPlace";
		/// <summary>
		/// GetSoundEffectForShuffleDeck chooses between these two, the short clip for small decks
		/// and the long one otherwise.
		/// </summary>
		public const string SFXCardShuffleShort			= @"cardShuffleShort";
		public const string SFXCardShuffleLong			= @"cardShuffleLong";
		public const string SFXCardDraw					= @"cardWoosh";
		public const string SFXClearThroat				= @"clearThroat";
		public const string SFXBellToll					= @"bellToll";
		
		/// <summary>
		/// Both bag-slide constants resolve to "tableSlide" clips; the names differ only in the
		/// Short suffix.
		/// </summary>
		public const string SFXBagSlideLong				= @"tableSlide";
		public const string SFXBagSlideShort			= @"tableSlideShort";
		
		public const string SFXVikingToken				= @"vikingToken";
		public const string SFXVikingTokenGrab			= @"vikingTokenGrab";
		public const string SFXVikingBead				= @"vikingBead";
		public const string SFXVikingBeadEmpty			= @"vikingBeadEmpty";
		public const string SFXJoustFanfare				= @"joustFanfare";
		
		/// <summary>
		/// There is one battle clip for each battle outcome type: normal, attacker wins, defender
		/// wins and church decides.
		/// </summary>
		public const string SFXBattleNormal				= @"battleNormal";
		public const string SFXBattleAttack				= @"battleAttacker";
		public const string SFXBattleDefend				= @"battleDefender";
		public const string SFXBattleChurch				= @"battleChurch";
		
		/// <summary>
		/// Direct and match messages both resolve to "messageTone1", so they play the same clip.
		/// Giving one a different value will not change the other. System messages use tone 3,
		/// tweets use tone 2, and outgoing messages use the toneless clip.
		/// </summary>
		public const string SFXMessageOut				= @"messageNoTone";
		public const string SFXMessageInDirect			= @"messageTone1";
		public const string SFXMessageInSystem			= @"messageTone3";
		public const string SFXMessageInMatch			= @"messageTone1";
		public const string SFXMessageInTweet			= @"messageTone2";
		
		public const string SFXPlayerKilled				= @"earlElimination";
		public const string SFXGameWin					= @"youWin";
		public const string SFXGameLose					= @"youLose";
		public const string SFXGameForfeit				= @"youForfeit";
		
		/// <summary>
		/// Three timer clips are listed here, for the start, a repeating loop and the strike.
		/// </summary>
		public const string SFXTimerStart				= @"timerStart";
		public const string SFXTimerLoop				= @"timerLoop";
		public const string SFXTimerStrike				= @"timerStrike";

		public const string SFXMenuButton				= @"confirmation";
		public const string SFXAlertTransition			= @"banner";

		public const string SFXVikingArrival			= @"vikingArrival";
		public const string SFXKingFanfare				= @"kingFanfare";
		public const string SFXJoustWin					= @"joustWin";
		public const string SFXJoustLoss				= @"joustLoss";
		
		
		
		
		
		/// <summary>
		/// Nine phrases are listed here. With static readonly, the array reference cannot be
		/// replaced, but each element can still be overwritten at runtime. Any code that picks an
		/// entry should use the array's Length rather than a fixed count.
		/// </summary>
		public static readonly string[] CommittingActionPhrases =                  
		{
			@"Making it so, my Lord",
			@"But of course, my Liege",
			@"Performing thy wishes, my Lord",
			@"As thou pleasest, Master",
			@"Whatever thy fancy, my Liege",
			@"Carrying forth thine orders, my Lord",
			@"Realizing thine intentions, my Liege",
			@"Fulfilling thine ambition, my Lord",
			@"At once, my Liege"
		};
		
		/// <summary>
		/// This companion list holds a single entry. Any index other than zero throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static readonly string[] RareCommittingActionPhrases =
		{
			@"Deus vult!"
		};
		
		/// <summary>
		/// This pool holds eighteen names. One of them also appears in the tutorial stories, so
		/// drawing from the pool can produce that name for a computer opponent.
		/// </summary>
		public static readonly string[] ComputerNames =
		{			
			@"Ethelberht",
			@"Offa",
			@"Wulfstan",
			@"Godwin",
			@"Beorhtweard",
			@"Cyneric",
			@"Leofwine",
			@"Alfgifu",
			@"Ealswith",
			@"Wulfwyn",
			@"Arnbjorn",
			@"Guthrum",
			@"Halfdan",
			@"Grimketil",
			@"Snorri",
			@"Ernbjorg",
			@"Gerd",
			@"Gudrun"
		};
		
		/// <summary>
		/// TutorialNames, ShortTutorialNames and the rows of TutorialDescriptions each hold five
		/// entries in the same topic order. The short forms differ only for the fourth and fifth
		/// entries. A new tutorial needs an entry added to all three if they are read by a shared
		/// index.
		/// </summary>
		public static readonly string[] TutorialNames =
		{
			@"Combat",
			@"Politics",
			@"Vikings",
			@"Fate & Mercenaries",
			@"Jousts & The Earldom"
		};
		
		public static readonly string[] ShortTutorialNames =
		{
			@"Combat",
			@"Politics",
			@"Vikings",
			@"Fate",
			@"The Earldom"
		};
		
		/// <summary>
		/// This field is neither const nor readonly, so any code can reassign the header at
		/// runtime.
		/// </summary>
		public static string TutorialEndingHeader = @"Experientia Docet";	// Latin
		
		/// <summary>
		/// This is a rectangular array with five rows and two columns: GetLength(0) is 5 and
		/// GetLength(1) is 2. Column 0 holds a season heading and column 1 the story text. C#
		/// requires every row to have exactly two values, and only the last story contains a line
		/// break.
		/// </summary>
		public static readonly string[,] TutorialDescriptions =
		{
			{"Spring, A.D. 827", 	"Your house is heir to a great Earldom in the Saxon Kingdom of Mercia. Alderman Leofric will guide your hand to claim your rightful seat. But a pretender seeks what is yours. Wulfstan must be defeated. This age is one of turmoil and danger. If you can survive, you may one day rule all the land."},
			{"Summer, A.D. 827",	"You have proven yourself on the battlefield, but there are other tactics that can be used to overthrow an Earl. There are rumors in the great halls of the land. Wulfstan seeks to deny your seat by any means. Alderman Leofric will guide you through the political turmoil of the age."},
			{"Harvest, A.D. 827",	"Late this year came the long boats of the Danes up the wide river. The Viking Horde can make for a formidable adversary or a powerful ally. Winning their favor will certainly help to crush the pretender. Although, the Danes are fickle even in the best of times."},
			{"Winter, A.D. 827", 	"The long winter has come at last. The Danes have stayed for the season, their long boats strewn about the banks of the wide river. Wulfstan seeks to strengthen his encampment. We will have to rely on fate to see us through the cold winter months ahead."},
			{"Spring, A.D. 828",	"The new year brings about a great celebration. The Lords and Earls of the land have come to compete in royal games. But be wary, there is much at stake, and Wulfstan is known to take his blood sports seriously. Under the veil of celebration you should make your final attack.\nIt is time to claim your kingdom."}
		};
		
		/// <summary>
		/// There are twenty rows with two columns each, listed from the newest build down to the
		/// first, so row 0 is the latest. Column 1 holds lines that each start with "- " and are
		/// separated by \n. A new build's row belongs at the top to keep that order.
		/// </summary>
		public static readonly string[,] ChangeLogDescriptions =
		{
			{"Build 1.3",	"- Added series games\n- Atmospheric audio tracks\n- Improved sound effects\n- Fixed completed games disappearing\n- Fixed incorrect game summaries\n- Other bug fixes"},
			{"Build 1.2.52",	"- Improved opponents UI\n- Bug fixes"},
			{"Build 1.2.41",	"- Added leaderboard rewards\n- Added current standing crowns\n- Added leaderboard history"},
			{"Build 1.2.40",	"- Added clickable vikings deck\n- Fixed game timer softlocks\n- Fixed random braid spinning\n- Fixed incorrect forced actions\n- Fixed forfeiture softlocks\n- Fixed persistent ransom UI\n- Optimized server calls"},
			{"Build 1.2",	"- Remove paid upgrade\n- Ortus messenger system\n- Matchmaking leaderboards\n- Real time player statuses\n- Implemented email alerts\n- AI difficulty tweaks\n- AI tweets behavior\n- Account creation steps\n- A ton of bug fixes"},
			{"Build 1.1.12",	"- Randomized bead draw\n- Fixed matchmaking errors\n- Fixed lifecycle bug"},
			{"Build 1.1.11",	"- Fixed fielding King bug\n- Fixed invite friends UI\n- Fixed username input\n- Fixed server timing"},
			{"Build 1.1.10",	"- Opponent can't draw your cards\n- Fixed disappearing buttons\n- Fixed ransom highlights\n- Fixed card highlights"},
			{"Build 1.1.9",		"- Fixed game stall after a turn\n- Fixed unreliable turn timers\n- Fixed matchmaking reconnect"},
			{"Build 1.1.8",		"- Added server redirection\n- Fixed matchmaking stalls\n- Fixed incorrect timers on load\n- Fixed UI display issues"},
			{"Build 1.1.7",		"- Match options UI\n- Fixed upgrade account bug\n- Fixed timed-match commit bug"},
			{"Build 1.1.6",		"- UI Refinements\n- Removed upgrade lock screen\n- Fixed actions under mulligans\n- Fixed issues with the timer\n- Fixed viking timeout bug"},						
			{"Build 1.1.5",		"- Updated server listing"},
			{"Build 1.1.4",		"- Slight UI changes\n- Fixed error code bug"},
			{"Build 1.1.3",		"- Fixed iOS store definitions\n- Fixed incorrect error codes"},
			{"Build 1.1.2",		"- Added gong to matchmaking\n- Tournament rules explanations\n- Some art changes\n- Fixed build script naming\n- Fixed unresponsive UI"},
			{"Build 1.1.1",		"- System message popup\n- Ready up in challenge friends\n- Tournament rules option\n- Continue watching end screen\n- Table deck info\n- Fix old age banquet death"},
			{"Build 1.1",		"- Standalone price updating\n- Change log panel\n- Board game feature panel\n- In-game opponents menu\n- Player profiles\n- Fixed activation code input\n- Fixes for offline play\n- Fixed edge case forfeiture bugs"},
			{"Build 1.0.1",		"- Performance optimizations\n- System chat notifications\n- Fix forfeiture bugs"},
			{"Build 1.0",		"- Initial standalone build"}
		};
		
		
		/// <summary>
		/// These are mutable static strings. The two SystemMessage values begin with a space, so
		/// they read correctly only when joined after a name, as in name + SystemMessageForfeit.
		/// The three Alert values start with a capital letter and no space.
		/// </summary>
		public static string SystemMessageForfeit = @" has Forfeited";
		public static string SystemMessageInvite = @" has invited you to a game";																			
		public static string AlertGameInvite = @"Has invited you to a game";																						
		public static string AlertComeOnline = @"Has come online";																						
		public static string AlertFriendRequest = @"Has sent you a friend request";																						
		
		
		/// <summary>
		/// This is a regular literal, so \n\n gives paragraph breaks and \" gives the quotation
		/// marks around the game's motto.
		/// </summary>
		public const string AboutMenuContent = "The Late Anglo-Saxon era in English history is a time of warring Earls. Minor kings all, they claim whatever lands they can. They establish fiefs, cultivate powerful vassals, and fight and engage in endless political struggles. All the while, the Vikings roam not just the sea, but the land.\n\nIt is truly a Dark Age. Or is it? This is CymeMex, \"the birth of the kingdom.\"\n\nLasting for 600 years, until the Norman Conquest of 1066, the Anglo-Saxon era decides the future of a great kingdom that will be called England.\n\nThe ancient world is dead. The world is reborn. Anyone can become a king through politics and diplomacy - or by the blade. And it is always, in the end, by the blade. Will it be you?";
		public const string AboutMenuFooter = "© 2016 Greyfield Studio, Anytown. All Rights Reserved : info@cardgame.example\nOrtus Ralbelia, the CymeMex logo and Repertory Card Game are trademarks of Greyfield Studio";
	
		public const string FeedbackMenuPrompt 											= @"Tell us about your experience or suggest how we could make it even better.";
		
		/// <summary>
		/// These three are composite format strings with a {0} slot. For example,
		/// string.Format(PlayMenuRoundCount, 3) yields "Round 3". Calling string.Format without an
		/// argument throws FormatException. The two "By" forms put the filled value on a second
		/// line.
		/// </summary>
		public const string PlayMenuRoundCount											= @"Round {0}";
		public const string PlayMenuCreatedBy											= "Created By\n{0}";
		public const string PlayMenuInvitedBy											= "Invited By\n{0}";
		
		/// <summary>
		/// The menu labels are written in capitals here rather than converted at display time.
		/// </summary>
		public const string PlayMenuLobby												= @"LOBBY";
		public const string PlayMenuCancel												= @"CANCEL";
		public const string PlayMenuResume												= @"RESUME";
		public const string PlayMenuDelete												= @"DELETE";
		public const string PlayMenuAbandon												= @"ABANDON";
		public const string PlayMenuAccept												= @"ACCEPT";
		public const string PlayMenuDecline												= @"DECLINE";
		public const string PlayMenuChat												= @"CHAT";
		
		public const string PlayMenuInviteHeader										= @"INVITED GAMES";
		public const string PlayMenuCreatedHeader										= @"CREATED GAMES";
		public const string PlayMenuWaitingHeader										= @"GAMES IN LOBBY";
		public const string PlayMenuYourTurnHeader										= @"YOUR TURN";
		public const string PlayMenuTheirTurnHeader										= @"THEIR TURN";
		/// <summary>
		/// The empty-list message is split into three lines by \n.
		/// </summary>
		public const string PlayMenuEmptyList											= "Visit the lobby to\nInvite Friends\nand Add A.I.";
		
		public const string LobbyMenuCancelGame											= @"CANCEL GAME";
		public const string LobbyMenuAbandonGame										= @"ABANDON GAME";
		public const string LobbyMenuReady												= @"READY";
		public const string LobbyMenuUnready											= @"UNREADY";
		
		/// <summary>
		/// The same instruction comes in two wordings, one for right-clicking and one for
		/// press-and-hold. The caller chooses which to show.
		/// </summary>
		public const string DeckBuilderInstructionsStandalone							= @"Right Click a Card to Learn More";
		public const string DeckBuilderInstructionsMobile								= @"Press and Hold a Card to Learn More";
		
		/// <summary>
		/// The inputs and instructions come in matching pairs for the two flows: a temporary
		/// password that was emailed, or the current one.
		/// </summary>
		public const string ChangePasswordInputForgot									= @"Temporary Password";
		public const string ChangePasswordInputChange									= @"Current Password";
		public const string ChangePasswordInstructionsForgot							= @"Please input the temporary password emailed to you followed by your new password.";
		public const string ChangePasswordInstructionsChange							= @"Please input your current password followed by your new password.";
		
		/// <summary>
		/// The text comes in singular and plural forms, so the caller must choose one by the
		/// remaining count. The short forms break the two words onto separate lines with \n.
		/// </summary>
		public const string LeaderboardRemainingPluralLong								= @"Placement Matches Remain";
		public const string LeaderboardRemainingSingularLong							= @"Placement Match Remains";
		public const string LeaderboardRemainingPluralShort								= "MATCHES\nREMAIN";
		public const string LeaderboardRemainingSingularShort							= "MATCH\nREMAINS";
		
		public const string LeaderboardShowGlobal										= @"FRIENDS";
		public const string LeaderboardShowFriends										= @"GLOBAL";
		
		/// <summary>
		/// There is one header per player count, matching the two-, three- and four-player rank
		/// keys.
		/// </summary>
		public const string LeaderboardHeader2											= @"TWO EARL GAMES";
		public const string LeaderboardHeader3											= @"THREE EARL GAMES";
		public const string LeaderboardHeader4											= @"FOUR EARL GAMES";
		
		public const string InviteMenuEmptyList											= "You have no friends yet!\n\nClick the scroll in the lower left\nto send friend requests.";
		public const string FriendsListEmptyList										= @"Click the add friends button in the lower right to send friend requests.";
		
		public const string LeaderboardEmptyList										= @"Complete your placement matches to be the first on the leaderboard this season!";
		
		/// <summary>
		/// Both texts state the same tournament rules. The two-player version is a regular literal
		/// so that its \n starts a second line.
		/// </summary>
		public const string TournamentRulesInformation									= @"Two Turns, Two Towers. With tournament rules enabled, Earls start the game with two Towers and cannot play Political cards on opponents or Attack for the first two turns.";
		public const string TournamentRulesTwoPlayerInformation							= "Two Player Games use Tournament Rules.\nEarls start the game with two Towers and cannot play Political cards on opponents or Attack for the first two turns.";
		
		/// <summary>
		/// This header and body describe the timed game mode.
		/// </summary>
		public const string GameTimerInformation										= @"A live game of CymeMex. Take too long on your turn and the game automatically progresses. Time out three times and you forfeit.";
		public const string GameTimerInformationHeader									= @"GAME TIMERS";
		
		/// <summary>
		/// This header and body describe the series mode.
		/// </summary>
		public const string GameSeriesInformation										= @"Create custom tournaments amongst friends. Winners are unable to change their deck between games. The first earl to reach three wins is crowned the victor!";
		public const string GameSeriesInformationHeader									= @"GAME SERIES";
		
		/// <summary>
		/// This header and body belong to the training popup.
		/// </summary>
		public const string TutorialPopupInformation									= @"This training session will teach you core gameplay. In order to master CymeMex you will want to read the Learn page and Strategy Guide at cardgame.example";
		public const string TutorialPopupHeader											= @"TRAINING";
		
		/// <summary>
		/// These are the link and unlink headers and bodies for attaching or detaching a Steam
		/// account.
		/// </summary>
		public const string SteamLinkHeader												= @"Link Steam Account";
		public const string SteamUnlinkHeader											= @"Unlink Steam Account";
		public const string SteamLinkInformation										= @"Linking your Steam Account will allow you to automatically log in, earn achievements and find your Steam friends already in Ortus. Your Steam account can only be linked to one Ortus account.";
		public const string SteamLinkInformationHeader									= @"STEAM LINK";
		public const string SteamUnlinkInformation										= @"Unlinking your Ortus Account will remove your ability to automatically log in and earn achievements. But, it will allow you to link a new Steam account.";


		/// <summary>
		/// These web addresses are opened from the menus. LearnMoreURL and RulesURL hold the same
		/// value, so changing one leaves the other pointing at the old page.
		/// </summary>
		public const string LearnMoreURL				= @"http://cardgame.example/learn";
		public const string GuideURL					= @"http://cardgame.example/strategyguide";
		public const string RulesURL					= @"http://cardgame.example/learn";
		public const string UpdateURL					= @"http://cardgame.example/software";
		public const string UpgradeURL					= @"http://cardgame.example/upgrade";
		public const string TabletopURL					= @"http://tabletop-shop.example/";
				
		
		// General functions
		public static string GetSoundEffectForShuffleDeck(int cardCount)
		{
			// At or below the threshold the short clip is used: 12 gives SFXCardShuffleShort and
			// 13 gives SFXCardShuffleLong. Zero and negative counts also take this branch, so they
			// get the short clip.
			if(cardCount <= 12)
			{
				return SFXCardShuffleShort;
			}
			
			// Every count above the threshold lands here, with no upper limit.
			return SFXCardShuffleLong;
		}
		
		/// <summary>
		/// The switch maps card types whose enum names don't read well to display names; Counter,
		/// for example, shows as "Allies" and JoustPeasant as "No Luck". Types with no case fall
		/// through to the enum name.
		/// </summary>
		public static string GetStringForCardType(CymeMex.Models.v1.CardType type)
		{
            switch (type)
            {
                case CymeMex.Models.v1.CardType.Marketplace:             return "Market Town";
                case CymeMex.Models.v1.CardType.Counter:                 return "Allies";
                
                case CymeMex.Models.v1.CardType.ArmyInfantry:            return "Infantry";
                case CymeMex.Models.v1.CardType.ArmyKnight:              return "Knight";
                
                case CymeMex.Models.v1.CardType.BattleAttackWins:            return "Attacker Wins";
                case CymeMex.Models.v1.CardType.BattleChurchDecides:         return "Church Decides";
                case CymeMex.Models.v1.CardType.BattleDefenderWins:          return "Defender Wins";
                case CymeMex.Models.v1.CardType.BattleNormal:                return "Normal Battle";
                
                case CymeMex.Models.v1.CardType.VikingArmyChieftain:     return "Viking Chieftain";
                case CymeMex.Models.v1.CardType.VikingArmyViking:        return "Viking Infantry";
                
                case CymeMex.Models.v1.CardType.JoustPeasant:            return "No Luck";
                case CymeMex.Models.v1.CardType.JoustPrince:             return "Prince";
                case CymeMex.Models.v1.CardType.JoustVassal:             return "Vassal";

                case CymeMex.Models.v1.CardType.DeckBackArmy:            return "Army Deck";
                case CymeMex.Models.v1.CardType.DeckBackEarl:            return "Earl Deck";
                case CymeMex.Models.v1.CardType.DeckBackJoust:           return "Joust Deck";
                case CymeMex.Models.v1.CardType.DeckBackBattle:          return "Battle Deck";
                case CymeMex.Models.v1.CardType.DeckBackViking:          return "Viking Deck";
                
                // Enum.ToString returns the member name for a defined value, for example a type
                // with no case above. For a number that matches no member, it returns the number
                // as text, so an unknown value shows up as digits.
                default:                                                    return type.ToString();
            }
		}
		
		/// <summary>
		/// Most scenes display under a spaced form of their enum name. WarRoom is the exception and
		/// displays as "Tower", which matches the opening words of its description in
		/// GetDescriptionForSceneName.
		/// </summary>
		public static string GetStringForSceneName(CymeMex.Models.DTO.v1.MatchSceneName scene)
		{
            switch (scene)
            {
                case CymeMex.Models.DTO.v1.MatchSceneName.Cathedral:     return "Cathedral";
                case CymeMex.Models.DTO.v1.MatchSceneName.GreatHall:     return "Great Hall";
                case CymeMex.Models.DTO.v1.MatchSceneName.Pub:           return "Pub";
                case CymeMex.Models.DTO.v1.MatchSceneName.WarRoom:       return "Tower";
                case CymeMex.Models.DTO.v1.MatchSceneName.WarTent:       return "War Tent";
                
				default:                            						return scene.ToString();
            }
		}

		/// <summary>
		/// The cases are the same five scenes as GetStringForSceneName. A scene with no case
		/// returns only its enum name, so a new scene shows its bare name instead of a description
		/// until a case is added here.
		/// </summary>
		public static string GetDescriptionForSceneName(CymeMex.Models.DTO.v1.MatchSceneName scene)
		{
			switch (scene)
			{
				case CymeMex.Models.DTO.v1.MatchSceneName.Cathedral:     return "The Cathedral is where earls call upon fate for guidance. It is unwise to ignore the strength fate can offer, but then again, it is foolish to rely on it.";
				case CymeMex.Models.DTO.v1.MatchSceneName.GreatHall:     return "The Great Hall lies within an earl's palace. It is a place for great celebrations with close friends. Pity that oftentimes close friends become formidable enemies.";
				case CymeMex.Models.DTO.v1.MatchSceneName.Pub:           return "The Pub is a place of celebration and frivolity, where the mead flows unending. But beware, for it is also a place of collusion, where earlships dissolve amidst the murmur of treason.";
				case CymeMex.Models.DTO.v1.MatchSceneName.WarRoom:       return "The Tower is perched above the castle in a lofty spire. Here earls plot to establish the legacy of their family name. But when earls play god, many pay the price.";
				case CymeMex.Models.DTO.v1.MatchSceneName.WarTent:       return "The War Tent sits just beyond the field of battle. The royal armor glistens in the sun as it is prepared for a final siege. Sometimes an earl has to get their gauntlets dirty.";
				
				default:                            						return scene.ToString();
			}
		}

		/// <summary>
		/// Each status maps to a short phrase, and a status with no case falls back to its enum
		/// name. The lobby statuses and InSearching are separate members from the in-game ones, so
		/// each needs its own case to get a friendly label.
		/// </summary>
		public static string GetStringForPlayerStatus(CymeMex.Models.DTO.v1.UserStatus status)
		{
            switch (status)
            {
                case CymeMex.Models.DTO.v1.UserStatus.Offline:               return "Offline";
                case CymeMex.Models.DTO.v1.UserStatus.InMenus:               return "Main Menu";
                case CymeMex.Models.DTO.v1.UserStatus.InLobby:               return "Game Lobby";
                case CymeMex.Models.DTO.v1.UserStatus.InDeckBuilder:         return "Building Decks";
                case CymeMex.Models.DTO.v1.UserStatus.InMatchmaking:         return "In Matchmaking Game";
                case CymeMex.Models.DTO.v1.UserStatus.InChallengeFriends:    return "In Friends Game";
                case CymeMex.Models.DTO.v1.UserStatus.InBattleAI:            return "In Battle AI Game";
				case CymeMex.Models.DTO.v1.UserStatus.InTraining:			return "Training";
                
                case CymeMex.Models.DTO.v1.UserStatus.InMatchmakingLobby:    return "In Matchmaking Lobby";
                case CymeMex.Models.DTO.v1.UserStatus.InChallengeFriendsLobby: return "In Friends Lobby";
                case CymeMex.Models.DTO.v1.UserStatus.InBattleAILobby:       return "In Battle AI Lobby";
                case CymeMex.Models.DTO.v1.UserStatus.InSearching:           return "Searching for a Game";
                
                default:                                    return status.ToString();
            }
		}
	}
}
