/*
 * Sorts CardType values into overlapping groups and gives each type a base damage and hit point
 * value. The broader checks are built from the narrower ones: HasDamage combines army, army-leader
 * anchor, lord and Viking types, and HasHitPoints accepts everything HasDamage does plus
 * properties, fief anchors and Tower. Group membership is fixed by explicit comparisons, so a new
 * CardType belongs to no group until added here.
 */
using System.Collections.Generic;

namespace CymeMex.Models.v1
{
    public static class CardTypeExtensions
    {
        /// <summary>
        /// All cards used in an actual deck
		/// </summary>
        public static List<CardType> DeckCardTypeList = new List<CardType>{ 
            CardType.Castle,
            CardType.Land,
            CardType.Marketplace,
            CardType.Church,
            CardType.Cathedral,
            CardType.Prince,
            CardType.Vassal,
            CardType.Champion,
            CardType.Monk,
            CardType.Mercenary,
            CardType.Treachery,
            CardType.Intrigue,
            CardType.Counter,
            CardType.Banquet,
            CardType.Banner
        };
        
        /// <summary>
        /// Prince, Monk, Vassal and Champion; IsJousterCardType below is this same set without
        /// Monk.
        /// </summary>
        public static bool IsLordCardType(this CardType type) {
            if (type == CardType.Prince || type == CardType.Monk || type == CardType.Vassal || type == CardType.Champion) 
            {
                return true;
            }
            return false;
        }
        
        public static bool IsJousterCardType(this CardType type) {
            if (type == CardType.Prince || type == CardType.Champion || type == CardType.Vassal) 
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// King, Castle and the home Palace anchor a fief. King and Mercenary anchor an army
        /// leader, so King is in both sets.
        /// </summary>
        public static bool IsFiefAnchorCardType(this CardType type) {
            // King and Palace are absent from DeckCardTypeList, so Castle is the only fief anchor
            // drawn from a deck.
            if (type == CardType.King || type == CardType.Castle || type == CardType.Palace) 
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Church and Cathedral are also the whole of IsReligiousPropertyType, so every religious
        /// property is a property.
        /// </summary>
        public static bool IsPropertyType(this CardType type) {
            if (type == CardType.Church || type == CardType.Cathedral || type == CardType.Land || type == CardType.Marketplace) 
            {
                return true;
            }
            return false;
        }

        public static bool IsReligiousPropertyType(this CardType type) {
            if (type == CardType.Church || type == CardType.Cathedral) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same two types the ArmyLeader constructor accepts as an anchor.
        /// </summary>
        public static bool IsArmyLeaderAnchorType(this CardType type) {
            if (type == CardType.Mercenary || type == CardType.King) 
            {
                return true;
            }
            return false;
        }
        
        public static bool IsArmyCardType(this CardType type) {
            if (type == CardType.ArmyInfantry || type == CardType.ArmyKnight) 
            {
                return true;
            }
            return false;
        }
        
        public static bool IsVikingCardType(this CardType type) {
            if (type == CardType.VikingArmyViking || type == CardType.VikingArmyChieftain) 
            {
                return true;
            }
            return false;
        }

        public static bool IsJoustCardType(this CardType type) {
            if (type == CardType.JoustPrince || type == CardType.JoustVassal || type == CardType.JoustPeasant) 
            {
                return true;
            }
            return false;
        }

        public static bool IsDeckBackCardType(this CardType type) {
            if (type == CardType.DeckBackArmy 
                || type == CardType.DeckBackEarl 
                || type == CardType.DeckBackJoust 
                || type == CardType.DeckBackBattle 
                || type == CardType.DeckBackViking) 
            {
                return true;
            }
            return false;
        }
        
        public static bool IsPoliticalCardType(this CardType type) {
            // These five are exactly the political entries of DeckCardTypeList.
            if (type == CardType.Treachery || type == CardType.Intrigue || type == CardType.Counter || type == CardType.Banquet || type == CardType.Banner) 
            {
                return true;
            }
            return false;
        }

        public static bool IsBattleCardType(this CardType type) {
            if (type == CardType.BattleNormal || type == CardType.BattleChurchDecides || type == CardType.BattleAttackWins || type == CardType.BattleDefenderWins) 
            {
                return true;
            }
            return false;
        }

        public static bool HasDamage(this CardType type) {
            // King passes through the army-leader check and Monk through the lord check, so Monk
            // has damage here even though TypeDamage gives it 0.
            if (type.IsArmyCardType() || type.IsArmyLeaderAnchorType() || type.IsLordCardType() || type.IsVikingCardType()) 
            {
                return true;
            }
            return false;
        }

        public static bool HasHitPoints(this CardType type) {
            // Properties, fief anchors and Tower add hit points without damage; Castle, Palace and
            // Church are all true here but false in HasDamage.
            if (type.HasDamage() || type.IsPropertyType() || type.IsFiefAnchorCardType() || type.Equals(CardType.Tower)) 
            {
                return true;
            }
            return false;
        }

        public static int TypeDamage(this CardType type) {
            // Mercenary, ArmyKnight, Champion and VikingArmyChieftain hit for 2, Monk for 0, every
            // other type for 1, including types for which HasDamage is false, such as Castle.
            if (type == CardType.Mercenary || type == CardType.ArmyKnight || type == CardType.Champion || type == CardType.VikingArmyChieftain) {
                return 2;
            } else if (type == CardType.Monk) {
                return 0;
            } else {
                return 1;
            }
        }

        public static int TypeHitPoints(this CardType type) {
            // King 3, Castle 2, every other type 1; HasHitPoints is not consulted, so a Banner
            // also yields 1.
            if (type == CardType.King) {
                return 3;
            } else if (type == CardType.Castle) {
                return 2;
            } else {
                return 1;
            }
        }
    }
}
