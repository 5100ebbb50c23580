/*
 * Stores help text for each card type and combines it with a display name, a category label,
 * combat numbers and a list of sibling card types into one InformationalStringData record per
 * type. GetDataForCardType is the entry point. It calls StringValues for the name,
 * GetCategoryForCardType for the label, GetDetailsForCardType for the text and
 * GetRelatedForCardType for the siblings. The text lives in public static string arrays laid out
 * as heading/body pairs. The lookup switch returns those same array instances, not copies. No
 * state is kept between calls; the shared static arrays are the only state.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using UnityEngine;


namespace CymeMex.Utilities.Shared
{
    public class InformationalStringValues
    {
        /// <summary>
        /// Every member is static, and an instance has no fields of its own. Constructing one gives
        /// access to nothing the static members don't already provide.
        /// </summary>
        public InformationalStringValues() { }
		/// <summary>
		/// Every details array in this class is a flat sequence of heading/body pairs: an even
		/// index holds a short action title and the next odd index holds its explanation. Every
		/// array therefore has an even length; this one has three pairs, six strings. Code that
		/// reads these arrays two at a time depends on that layout, so any new entry must add both
		/// a heading and a body.
		/// </summary>
		public static string[] ChampionDetails = { "Install as a Lord", "Install a Champion into a Castle or Palace to make him a Lord. Lords gain added longevity in normal battles.", "Field it in Battle", "Champions played from Hand are discarded once the battle is over. Champion Lords will be able to return home after a Normal Battle.", "Tilt in a Joust", "The Champion is a Wild Card in a Joust, becoming either a Prince or Vassal as needed. Thus, it is the best Tilter." };
		/// <summary>
		/// Six pairs, the longest list here along with PrinceDetails. The Emissary pair describes
		/// the same action as in MonkDetails but with a different cube count, so the two texts are
		/// edited separately.
		/// </summary>
		public static string[] VassalDetails = { "Install as a Lord", "Install a Vassal into a Castle or Palace to make him a Lord.",
				"Field it in Battle", "Vassals played from Hand are discarded once the battle is over. Vassal Lords will be able to return home after a Normal Battle.",
				"Claim Spoils in Battle", "If an attacker fielded one or more Vassal Lords during a successful Raid or Siege, they can seize a single Spoil.",
				"Send as Emissary", "Send a Vassal to the Vikings as an Emissary to place One Influence Cube in the Viking Bag.",
				"Support Political Struggles", "After countering a Political Card with an Allies Card, Vassals can be played to support the Struggle.",
				"Tilt in a Joust", "Vassals are one of the two Joust Cards making them a decent Tilter." };
		/// <summary>
		/// These fields are public and not readonly. Reassigning one of them, or writing into one
		/// of its elements, changes the text that every later lookup returns for all callers.
		/// </summary>
		public static string[] PrinceDetails = { "Install as a Lord", "Install a Prince into a Castle or Palace to make him a Lord. If a Prince Lord is assassinated its Fief remains.",
				"Field it in Battle", "Princes played from Hand are discarded once the battle is over. Prince Lords will be able to return home after a Normal Battle.",
				"Claim Spoils in Battle", "If an attacker fielded a Prince Lord during a successful Raid or Siege, they can seize a single Spoil.",
				"Bequeath your Earldom", "Play a Banner Card on a Prince Lord to Bequeath him your title. This will discard your Prince Lord and Banner Card then Reshuffle your Discard Pile into your Earl Deck.",
				"Tilt in a Joust", "Princes are the better of the two Joust Cards making them a great Tilter.",
				"Prince Limitation", "An Earl can only have one Prince card in play at any time, even if that card is a Prince Lord."};
		/// <summary>
		/// The Monk text lists Emissary first, unlike the other face cards. The order of pairs is
		/// the order in which they are stored and handed out.
		/// </summary>
		public static string[] MonkDetails = { "Send as Emissary", "Send a Monk to the Vikings as an Emissary to place Two Influence Cubes in the Viking Bag.",
				"Install as a Lord", "Install a Monk into a Castle or Palace to make him an Abbot (Lord).",
				"Perform an Abbot Reveal", "If an Abbot is in a Fief that includes a Religious Property (ie. Church or Cathedral) it can be used to make an Earl reveal their Hand to the table.",
				"Field it in Battle", "Monks send no Combat Damage so they should be played defensively. Monks played from Hand are discarded once the battle is over. Monk Lords will be able to return home after a Normal Battle."};
		/// <summary>
		/// Two pairs. Mercenary text sits beside the lord arrays, but the switch maps
		/// CardType.Mercenary to it independently of any family grouping.
		/// </summary>
		public static string[] MercenaryDetails = { "Place into your Earldom", "Placed Mercenaries can be fielded into Battle. Placing Mercenaries also unlocks their Garrison slot.",
				"Field it in Battle", "In Battle a Mercenary plays like an Army Card, if it takes damage it's killed and discarded. Any combination of Mercenary and/or Garrisoned Army can be fielded into battle. Fielding a Mercenary or Garrisoned Army does not require any Lands."};
		public static string[] PalaceDetails = { "Build a Fief", "Place a Palace into your Earldom to Build a new Fief. Palaces make a stronger Fief than a Castle. An Earl must have at least One Fief to remain in the game.",
				"Attach Properties", "Other Property Cards can be placed next to your Palace to attach them to the Fief.",
				"Install a Lord", "Face Cards can be placed into a fielded Palace to make them a Lord."};
		public static string[] CastleDetails = { "Build a Fief", "Place a Castle into your Earldom to Build a new Fief. An Earl must have at least One Fief to remain in the game.",
				"Attach Properties", "Other Property Cards can be placed next to your Castle to attach them to the Fief.",
				"Install a Lord", "Face Cards can be placed into a fielded Castle to make them a Lord."};
		/// <summary>
		/// The one-versus-two rule (one Army per Land, two with a Market Town) is repeated as
		/// separate literals here, in MarketTownDetails, InfantryDetails and KnightDetails. A
		/// change to that rule has to be made in all four arrays.
		/// </summary>
		public static string[] LandDetails = { "Attach to a Fief", "Attach a Land to a Fief by placing it next to a Castle or Palace. After placing a Land you immediately draw One Army Card, or Two Army Cards if the Fief contains a Market Town.",
				"Field Armies into Combat", "Each Land in your Earldom allows you to Field One Army, or Two Armies if the Land is in a Fief that contains a Market Town.",
				"Recruit Army Cards", "Possessing a Land allows you to Recruit One Army Card, or Two Army Cards if the land is in a Fief that contains a Market Town."};
		public static string[] MarketTownDetails = { "Attach to a Fief", "Attach a Market Town to a Fief by placing it next to a Castle or Palace.", "Increase the Power of Lands", "Placing a Land into a Fief that contains a Market Town will draw Two Army Cards instead of one. Similarly, you'll be able to field 2 Army cards into Combat per Land and Recruit 2 Army Cards per turn." };
		/// <summary>
		/// ChurchDetails and CathedralDetails each carry their own copy of the Abbot Reveal pair,
		/// and MonkDetails carries a third. These are separate strings, not shared references.
		/// </summary>
		public static string[] ChurchDetails = { "Attach to a Fief", "Attach a Church to a Fief by placing it next to a Castle or Palace.", "Church Decides Battle Card", "If there is no Cathedral in play, the Earl with the most Churches controls the Church Decides Battle Card.", "Bequeath your Earldom", "Controlling a Church allows you to Bequeath even if there is a Cathedral in play.", "Perform an Abbot Reveal", "If an Abbot is in a Fief that includes a Church it can be used to make an Earl reveal their Hand to the table." };
		public static string[] CathedralDetails = { "Attach to a Fief", "Attach a Cathedral to a Fief by placing it next to a Castle or Palace. There can only be one Cathedral in play at a time.", "Church Decides Battle Card", "Possessing the Cathedral allows you to control the Church Decides Battle Card.", "Block others from Bequeathing", "Controlling the Cathedral disallows other Earls to Bequeath their Earldoms unless they possess a Church.", "Perform an Abbot Reveal", "If an Abbot is in a Fief that includes a Cathedral it can be used to make an Earl reveal their Hand to the table." };
		public static string[] TreacheryDetails = { "Assassinate a Lord", "Target a Lord to initiate an Assassination. The Lord is killed and Discarded. If the Lord is not a Prince Lord, their entire Fief is discarded with them.", "Damage an Earl's Hand", "Target an Earl's Hand to make them Discard 2 Cards at random.", "Remove a Mercenary", "Target a Mercenary to remove it and any Garrisoned Army from play."};
		public static string[] IntrigueDetails = { "Steal Properties", "Target a Fief to steal up to Two Attached Properties. If there are more than two the defender decides which are taken.", "Steal Armies", "Target an Army Reserve Pool to steal up to Two Army Cards. If there are more than two the defender decides which are taken.", "Steal a Mercenary", "Target a Mercenary to steal it and any Army Garrsioned on it." };
		/// <summary>
		/// A single pair. The enum value that reaches this array is CardType.Counter, not a member
		/// named after Allies.
		/// </summary>
		public static string[] AlliesDetails = { "Counter a Political Attack", "Play an Allies Card to counter an offensive Treachery or Intrigue. A Political Struggle ensues to determine if the counter is successful. Countering a Political Card is done outside of a normal turn and doesn't count as an Action."};
		public static string[] BanquetDetails = { "Draw Two Cards", "Play a Banquet Card to Draw Two Cards from your Earl Deck. You may then take any free Actions, then Draw a Card to End your Turn. Thus, playing a Banquet allows you to Draw Three Cards in total on your Turn."};
		public static string[] BannerDetails = { "Bequeath your Earldom", "Play a Banner Card on your Prince Lord to Bequeath your Earldom. Your Banner Card and Prince Lord will be discarded, then your Discard Pile will be shuffled into your Earl Deck.",
				"Become King", "Place a Banner Card into your Earldom to Vie for Kingship. If an Earl has Two more Banner Cards than any other Earl they are crowned as King and receive the King Card.",
				"Initiate a Joust", "Play a Banner Card in the Center of the table to Initiate a Joust.",
				"Opt Out of a Joust", "Play a Banner Card as your ante to Opt Out of a Joust."};
		/// <summary>
		/// InfantryDetails and KnightDetails differ only in the card name inside otherwise matching
		/// sentences.
		/// </summary>
		public static string[] InfantryDetails = { "Field it in Battle", "Infantry can be Fielded into Battle from your Army Reserve Pool. If they take damage they are killed and discarded. Army cards require Land to be able to Field into Battle. Each Land in your Earldom allows you to Field One Army, or Two Armies if the Land is in a Fief that contains a Market Town.",
				"Garrison the Army", "If you control a King or Mercenary with empty Garrison Slots you may place an Infantry beside it to Garrison the Army Card. This is a free action."};
		public static string[] KnightDetails = { "Field it in Battle", "Knights can be Fielded into Battle from your Army Reserve Pool. If they take damage they are killed and discarded. Army cards require Land to be able to Field into Battle. Each Land in your Earldom allows you to Field One Army, or Two Armies if the Land is in a Fief that contains a Market Town.",
				"Garrison the Army", "If you control a King or Mercenary with empty Garrison Slots you may place a Knight beside it to Garrison the Army Card. This is a free action."};
		public static string[] KingDetails = { "Field it in Battle", "If the King takes damage in combat it does not die, even in an unfavorable Battle Card outcome.",
				"Garrison Armies", "The King has Garrison Slots equal to the number of starting Earls minus one. As a free action you may place an Army Card from your Army Reserve Pool into the King's Garrison Slots."};
		/// <summary>
		/// The "Deck Composition" pair is repeated word for word in the four battle-outcome arrays
		/// and in DeckBattleDetails. Each copy is its own literal, so changing the stated counts
		/// (15 + 3 + 3 + 3 = 24 cards) means editing all five.
		/// </summary>
		public static string[] NormalBattleDetails = { "Battle Outcome", "Battle damage is allocated to each side in a balanced fashion. The Attacker allocates Damage to their Forces first, then the Defender allocates Damage to their Forces, Towers and Properties.",
				"Deck Composition", "The Battle Deck is composed of: 15 Normal Battle cards, 3 Attacker Wins cards, 3 Defender Wins cards, 3 Church Decides cards. The Deck is not reshuffled after a battle." };
		public static string[] AttackerWinsBattleDetails = { "Battle Outcome", "The Defender takes Damage as usual but No Damage is sent to the Attacker. Any Lords the Defender fielded into battle are Captured and must be Ransomed to ensure their safe return. If not Ransomed, these Captured Lords are killed and discarded. The Vikings never allow Ransoms.",
				"Deck Composition", "The Battle Deck is composed of: 15 Normal Battle cards, 3 Attacker Wins cards, 3 Defender Wins cards, 3 Church Decides cards. The Deck is not reshuffled after a battle." };
		public static string[] DefenderWinsBattleDetails = { "Battle Outcome", "The Attacker takes Damage as usual but No Damage is sent to the Defender. Any Lords the Attacker fielded into battle are Captured and must be Ransomed to ensure their safe return. If not Ransomed, these Captured Lords are killed and discarded.",
				"Deck Composition", "The Battle Deck is composed of: 15 Normal Battle cards, 3 Attacker Wins cards, 3 Defender Wins cards, 3 Church Decides cards. The Deck is not reshuffled after a battle." };
		public static string[] ChurchDecidesBattleDetails = { "Battle Outcome", "The Archbishop (or Earl who possesses the Cathedral) decides the outcome of the Battle. They can choose Attacker Wins, Defender Wins or Normal Battle. If there is no Cathedral in play, the Earl with the most Churches decides. If there are no Churches or Earls are tied, this is simply a Normal Battle Card.",
				"Deck Composition", "The Battle Deck is composed of: 15 Normal Battle cards, 3 Attacker Wins cards, 3 Defender Wins cards, 3 Church Decides cards. The Deck is not reshuffled after a battle."};

		/// <summary>
		/// Each Viking army array holds a single pair.
		/// </summary>
		public static string[] VikingInfantryDetails = { "Field it in Battle", "The Viking Infantry is one of two armies the Vikings use to build their Force. If it takes damage it is killed and discarded."};
		public static string[] VikingChieftanDetails = { "Field it in Battle", "The Viking Chieftain is one of two armies the Vikings use to build their Force. If it takes damage it is killed and discarded." };

		/// <summary>
		/// A single pair. GetCategoryForCardType labels this type "Earl Card", which matches this
		/// text: any Earl Card can be placed face down as a Tower.
		/// </summary>
		public static string[] TowerDetails = { "Protect the Earldom", "Any Earl Card can be placed face down into an Earldom as a Tower. Each Tower absorbs One Damage from any Raid or Siege without being destroyed. Towers can only be removed by attacking them outright in a Tower Attack. Towering an Earl Card is a free action and can be done any number of times during an Earl's turn."};



		/// <summary>
		/// Each of the three joust arrays carries its own "Deck Composition" pair, and
		/// DeckJoustDetails has a fourth. As with the battle text, every copy is edited separately.
		/// </summary>
		public static string[] JoustNoLuckDetails = { "The Joust Hand", "The No Luck Joust Card has No Value and is the worst card in the Joust Deck.",
				"Deck Composition", "The Joust Deck is composed of: 6 Joust Princes, 6 Joust Champions and 12 No Luck Joust Cards. The Deck is reshuffled after a joust."};
		public static string[] JoustPrinceDetails = { "The Joust Hand", "The Joust Prince has the Highest Value of any Joust Card. It is the best card in the Joust Deck.",
				"Deck Composition", "The Joust Deck is composed of: 6 Joust Princes, 6 Joust Champions and 12 No Luck Joust Cards. The Deck is reshuffled after a joust."};
		public static string[] JoustVassalDetails = { "The Joust Hand", "The Joust Vassal has the Second-Highest Value of any Joust Card. It is a good card, but not the best.",
				"Deck Composition", "The Joust Deck is composed of: 6 Joust Princes, 6 Joust Champions and 12 No Luck Joust Cards. The Deck is reshuffled after a joust." };

		/// <summary>
		/// The deck-back arrays describe whole table decks rather than single cards. The switch
		/// returns them for the five DeckBack card types.
		/// </summary>
		public static string[] DeckEarlDetails = { "Earl Cards", "There are 15 different kinds of Earl Cards. To Learn more about individual Earl Cards visit the Deck Builder or view that card's information specifically.",
				"Deck Composition", "The Earl Deck is composed of 24 Earl Cards chosen by the Player. There can be at most 6 Cards of any one type." };
		public static string[] DeckArmyDetails = { "Army Cards", "The Army Deck is drawn from when an Earl either Recruits or plays a Land.", 
				"Deck Composition", "The Army Deck is composed of: 32 Army Infantry and 16 Army Knights."};
		public static string[] DeckJoustDetails = { "Joust Cards", "The Joust Deck is drawn from to decide the outcome of a Joust. Joust Hands are made up of the drawn cards plus an Earl's Tilter. Princes are High, Vassals are Low, and No Luck Cards have No Value.",
				"Deck Composition", "The Joust Deck is composed of: 6 Joust Princes, 6 Joust Vassals and 12 No Luck Joust Cards. The Deck is reshuffled after a joust." };
		public static string[] DeckBattleDetails = { "Battle Cards", "The Battle Deck is drawn from to decide the outcome of Combat. There are 4 different possible Battle Cards.",
				"Deck Composition", "The Battle Deck is composed of: 15 Normal Battle cards, 3 Attacker Wins cards, 3 Defender Wins cards, 3 Church Decides cards. The Deck is not reshuffled after a battle." };
		public static string[] DeckVikingsDetails = { "Viking Army Cards", "The Viking Deck is drawn from to assemble the Viking Force. An initial Viking Force is drawn once all Viking Markers are moved. One Viking Army is added each turn after that.",
				"Deck Composition", "The Viking Deck is composed of: 16 Viking Infantry and 8 Viking Chieftains."};

		#region LookupDatabases



		/// <summary>
		/// Maps a card type to its details array through a plain switch. Each case returns the
		/// shared static array itself, so a caller that changes an element changes it for everyone.
		/// Any CardType value without a case falls to default and yields null. GetDataForCardType
		/// stores that null unchanged in details, so consumers must handle a missing array.
		/// </summary>
		public static string[] GetDetailsForCardType(CardType type)
		{
			switch (type)
			{
				case CardType.Champion:
					return ChampionDetails;
				case CardType.Vassal:
					return VassalDetails;
				case CardType.Prince:
					return PrinceDetails;
				case CardType.Monk:
					return MonkDetails;
				case CardType.Mercenary:
					return MercenaryDetails;
				case CardType.Palace:
					return PalaceDetails;
				case CardType.Castle:
					return CastleDetails;
				case CardType.Land:
					return LandDetails;
				// The enum member is named Marketplace while its text array is MarketTownDetails;
				// this case is what links the two.
				case CardType.Marketplace:
					return MarketTownDetails;
				case CardType.Church:
					return ChurchDetails;
				case CardType.Cathedral:
					return CathedralDetails;
				case CardType.Treachery:
					return TreacheryDetails;
				case CardType.Intrigue:
					return IntrigueDetails;
				case CardType.Counter:
					return AlliesDetails;
				case CardType.Banquet:
					return BanquetDetails;
				case CardType.Banner:
					return BannerDetails;
				case CardType.King:
					return KingDetails;
				case CardType.ArmyInfantry:
					return InfantryDetails;
				case CardType.ArmyKnight:
					return KnightDetails;
				case CardType.BattleNormal:
					return NormalBattleDetails;
				case CardType.BattleAttackWins:
					return AttackerWinsBattleDetails;
				case CardType.BattleDefenderWins:
					return DefenderWinsBattleDetails;
				case CardType.BattleChurchDecides:
					return ChurchDecidesBattleDetails;
				case CardType.VikingArmyViking:
					return VikingInfantryDetails;
				case CardType.VikingArmyChieftain:
					return VikingChieftanDetails;
				case CardType.Tower:
					return TowerDetails;
				// The JoustPeasant enum value is served the No Luck text.
				case CardType.JoustPeasant:
					return JoustNoLuckDetails;
				case CardType.JoustPrince:
					return JoustPrinceDetails;
				case CardType.JoustVassal:
					return JoustVassalDetails;
				case CardType.DeckBackEarl:
					return DeckEarlDetails;
				case CardType.DeckBackArmy:
					return DeckArmyDetails;
				case CardType.DeckBackJoust:
					return DeckJoustDetails;
				case CardType.DeckBackBattle:
					return DeckBattleDetails;
				case CardType.DeckBackViking:
					return DeckVikingsDetails;
				default:
					return null;
			}
		}

		/// <summary>
		/// Returns the other card types in the same family as type, for cross-linking. Families are
		/// tested in a fixed order, and the first predicate that accepts the type decides the list.
		/// A type accepted by two predicates therefore only ever gets the earlier family. Each
		/// branch builds a fresh list on every call, passes it through Except with the queried
		/// type, and materializes the result with ToList. A type that none of the eight branches
		/// accepts gets a new empty list, never null.
		/// </summary>
		public static List<CardType> GetRelatedForCardType(CardType type)
		{
			if (type.IsPropertyType() || type.IsFiefAnchorCardType())
			{
				// Palace and Castle sit in the same list as the attachable properties because this
				// branch accepts fief anchors as well as properties. A query for either anchor is
				// answered from this six-entry list.
				var PropertyForms = new List<CardType>() { CardType.Palace, CardType.Castle, CardType.Land, CardType.Marketplace, CardType.Church, CardType.Cathedral };
				return PropertyForms.Except(type).ToList();
			}
			if (type.IsLordCardType())
			{
				// Four lord forms. Mercenary is not in this list even though
				// GetCategoryForCardType groups it with lords as a Face Card.
				var LordForms = new List<CardType>() { CardType.Prince, CardType.Vassal, CardType.Champion, CardType.Monk };
				return LordForms.Except(type).ToList();
			}
			if (type.IsPoliticalCardType())
			{
				var PoliticalForms = new List<CardType>() { CardType.Treachery, CardType.Intrigue, CardType.Counter, CardType.Banner, CardType.Banquet };
				return PoliticalForms.Except(type).ToList();
			}
			if (type.IsArmyCardType() || type.IsArmyLeaderAnchorType())
			{
				// Mercenary and King sit with the army cards here. GetCategoryForCardType labels
				// Mercenary "Face Card" and King "King Card", because the related list and the
				// category are decided by separate chains of checks.
				var ArmyForms = new List<CardType>() { CardType.Mercenary, CardType.King, CardType.ArmyInfantry, CardType.ArmyKnight };
				return ArmyForms.Except(type).ToList();
			}
			if (type.IsBattleCardType())
			{
				var BattleForms = new List<CardType>() { CardType.BattleNormal, CardType.BattleAttackWins, CardType.BattleDefenderWins, CardType.BattleChurchDecides };
				return BattleForms.Except(type).ToList();
			}
			if (type.IsVikingCardType())
			{
				var VikingForms = new List<CardType>() { CardType.VikingArmyViking, CardType.VikingArmyChieftain };
				return VikingForms.Except(type).ToList();
			}
			if (type.IsJoustCardType())
			{
				var JoustForms = new List<CardType>() { CardType.JoustPeasant, CardType.JoustPrince, CardType.JoustVassal };
				return JoustForms.Except(type).ToList();
			}
			if (type.IsDeckBackCardType())
			{
				// The order of this list differs from the switch order in GetDetailsForCardType.
				// The order of the returned list follows this literal.
				var BackForms = new List<CardType>() { CardType.DeckBackArmy, CardType.DeckBackEarl, CardType.DeckBackJoust, CardType.DeckBackBattle, CardType.DeckBackViking };
				return BackForms.Except(type).ToList();
			}
			// Reached for any type that no family predicate accepts, for example one with no
			// family list at all. Callers get an empty list rather than null.
			return new List<CardType> { };
		}

		/// <summary>
		/// Picks a display label by testing predicates in order; the first match wins. Mercenary is
		/// tested explicitly together with the lord predicate, before the army check. It is
		/// therefore labelled "Face Card" even if IsArmyCardType also accepts it, unless the
		/// property or fief-anchor predicates claim it first. King is tested only after the army,
		/// Viking and political checks, so it gets "King Card" only when none of those accept it.
		/// The method returns string.Empty when nothing matches, never null.
		/// </summary>
		public static string GetCategoryForCardType(CardType type)
		{
			if (type.IsPropertyType() || type.IsFiefAnchorCardType())
			{
				return "Property Card";
			}
			// Equals on an enum value compares the underlying values, so this is the same test as
			// == here.
			if (type.IsLordCardType() || type.Equals(CardType.Mercenary))
			{
				return "Face Card";
			}
			if (type.IsBattleCardType())
			{
				return "Battle Card";
			}
			if (type.IsArmyCardType())
			{
				return "Army Card";
			}
			if (type.IsVikingCardType())
			{
				return "Viking Card";
			}
			if (type.IsPoliticalCardType())
			{
				return "Political Card";
			}
			if (type.Equals(CardType.King))
			{
				return "King Card";
			}
			if (type.Equals(CardType.Tower))
			{
				return "Earl Card";
			}
			if (type.IsJoustCardType())
			{
				return "Joust Card";
			}
			// The deck-back types get the label "Table Deck". Their details arrays describe a
			// whole deck rather than a single card.
			if (type.IsDeckBackCardType())
			{
				return "Table Deck";
			}
			return string.Empty;
		}

		#endregion LookupDatabases


		#region DataAccesors

		/// <summary>
		/// Builds a new record on each call by combining StringValues' name with the three lookups
		/// above. Defense and attack fall back to -1 when the type reports no hit points or no
		/// damage, so -1 means "not applicable" rather than zero. For example, a type whose
		/// HasHitPoints returns false gets defense -1, and TypeHitPoints is never called for it.
		/// The details field may be null (see the switch default) and cardType may be empty, but
		/// relatedCards is never null.
		/// </summary>
		public static InformationalStringData GetDataForCardType(CardType type)
		{
			InformationalStringData data = new InformationalStringData
			{
				cardName = StringValues.GetStringForCardType(type),
				cardType = GetCategoryForCardType(type),
				defense = type.HasHitPoints() ? type.TypeHitPoints() : -1,
				attack = type.HasDamage() ? type.TypeDamage() : -1,
				details = GetDetailsForCardType(type),
				relatedCards = GetRelatedForCardType(type)
			};
			// The record is new, but its details field refers to the shared static array, not a
			// copy. Edits made through the record reach every later caller.
			return data;
		}

		#endregion
	}
	
}
