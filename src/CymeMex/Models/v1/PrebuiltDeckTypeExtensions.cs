/*
 * Maps prebuilt deck types to display names and picks which prebuilt decks the deck builder or a
 * given AI type may use. Name labels only the four human decks and nine AI decks, returning an
 * empty string for the rest. The list methods build a new list on every call, so a caller can
 * change the result without touching later calls. DeckTypesForAIType lets several AI types share
 * one pool and returns an empty list for any AI type it does not name.
 */
using System;
using System.Collections.Generic;

namespace CymeMex.Models.v1
{
    public static class PrebuiltDeckTypeExtensions
    {
        /// <summary>
        /// Name the specified deckType.
        /// </summary>
        /// <param name='deckType'>
        /// Deck type.
        /// </param>
        public static string Name(this PrebuiltDeckType deckType)
        {
            // Deck types without a case, such as AiLandPoliticsDef or any duel deck, fall to
            // string.Empty, so many decks offered by the lists below have no label.
            switch (deckType)
            {
                case PrebuiltDeckType.LandArmy:
                    return "Land & Army";
                case PrebuiltDeckType.Lord:
                    return "Lord";
                case PrebuiltDeckType.EmissaryChurch:
                    return "Emissary & Church";
                case PrebuiltDeckType.Politics:
                    return "Politics";
                case PrebuiltDeckType.AiBasicTraining:
                    return "AI Basic Training";
                case PrebuiltDeckType.AiLandAndArmy:
                    return "AI Land and Army";
                case PrebuiltDeckType.AiPolitics:
                    return "AI Politics";
                case PrebuiltDeckType.AiLord:
                    return "AI Lord";
                case PrebuiltDeckType.AiLordJousting:
                    return "AI Lord Jousting";
                case PrebuiltDeckType.AiEmissary:
                    return "AI Emissary";
                case PrebuiltDeckType.AiEmissaryPolitics:
                    return "AI Emissary Politics";
                case PrebuiltDeckType.AiChampionJoustEmissaryKing:
                    return "AI Champion Joust Emissary King";
                case PrebuiltDeckType.AiMercenaryLandPolitics:
                    return "AI Mercenary Land Politics";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        /// <param name='deckType'>
        /// Deck type.
        /// </param>
        public static string ToString(this PrebuiltDeckType deckType)
        {
            // C# never picks an extension method over an instance method of the same name, so
            // deckType.ToString() still calls Enum.ToString; this body runs only when invoked as
            // PrebuiltDeckTypeExtensions.ToString(deckType).
            return deckType.Name();
        }
        
        /// <summary>
        /// Returns 32 entries naming 22 distinct decks: a run of 14 followed by a run of 18, ten of
        /// which repeat the first run, so those ten appear twice.
        /// </summary>
        public static List<PrebuiltDeckType> AllDeckBuilderDeckTypes()
        {
            List<PrebuiltDeckType> types = new List<PrebuiltDeckType>();
            types.Add(PrebuiltDeckType.AiBasicTraining);
            types.Add(PrebuiltDeckType.AiLandAndArmy);
            types.Add(PrebuiltDeckType.AiPolitics);
            types.Add(PrebuiltDeckType.AiLord);
            types.Add(PrebuiltDeckType.AiLordJousting);
            types.Add(PrebuiltDeckType.AiEmissary);
            types.Add(PrebuiltDeckType.AiEmissaryPolitics);
            types.Add(PrebuiltDeckType.AiChampionJoustEmissaryKing);
            types.Add(PrebuiltDeckType.AiMercenaryLandPolitics);
            types.Add(PrebuiltDeckType.AiLandPoliticsDef);
            types.Add(PrebuiltDeckType.AiPoliticsVassal);
            types.Add(PrebuiltDeckType.AiMercPoliticsDef);
            types.Add(PrebuiltDeckType.AiMercNoPoliticsDef);
            types.Add(PrebuiltDeckType.AiJackOfAll);

            // This second run starts over with AiBasicTraining; only its last eight entries, from
            // AiMercSpecial onward, add decks not already in the list.
            types.Add(PrebuiltDeckType.AiBasicTraining);
            types.Add(PrebuiltDeckType.AiLandAndArmy);
            types.Add(PrebuiltDeckType.AiLord);
            types.Add(PrebuiltDeckType.AiLordJousting);
            types.Add(PrebuiltDeckType.AiEmissary);
            types.Add(PrebuiltDeckType.AiChampionJoustEmissaryKing);
            types.Add(PrebuiltDeckType.AiMercenaryLandPolitics);
            types.Add(PrebuiltDeckType.AiLandPoliticsDef);
            types.Add(PrebuiltDeckType.AiMercPoliticsDef);
            types.Add(PrebuiltDeckType.AiMercNoPoliticsDef);
            types.Add(PrebuiltDeckType.AiMercSpecial);
            types.Add(PrebuiltDeckType.AiMercThief);
            types.Add(PrebuiltDeckType.AiCastleStriker);
            types.Add(PrebuiltDeckType.AiThiefSpecial);
            types.Add(PrebuiltDeckType.AiTreacherySpecial);
            types.Add(PrebuiltDeckType.AiFeast);
            types.Add(PrebuiltDeckType.AiEmissaryVassalCastle);
            types.Add(PrebuiltDeckType.AiVassalCastleTreachery);
            
            return types;
        }
        
        public static List<PrebuiltDeckType> DeckTypesForAIType(AIType type)
        {
            switch (type)
            {
                // Default, Revenge and Balance share one pool of 26 decks, the widest pool here
                // outside the duel case.
                case AIType.Default:
                case AIType.Revenge:
                case AIType.Balance:
                {
                    List<PrebuiltDeckType> types = new List<PrebuiltDeckType>();
                    types.Add(PrebuiltDeckType.AiBasicTraining);
                    types.Add(PrebuiltDeckType.AiLandAndArmy);
                    types.Add(PrebuiltDeckType.AiPolitics);
                    types.Add(PrebuiltDeckType.AiLord);
                    types.Add(PrebuiltDeckType.AiLordJousting);
                    types.Add(PrebuiltDeckType.AiEmissary);
                    types.Add(PrebuiltDeckType.AiEmissaryPolitics);
                    types.Add(PrebuiltDeckType.AiChampionJoustEmissaryKing);
                    types.Add(PrebuiltDeckType.AiMercenaryLandPolitics);
                    types.Add(PrebuiltDeckType.AiLandPoliticsDef);
                    types.Add(PrebuiltDeckType.AiPoliticsVassal);
                    types.Add(PrebuiltDeckType.AiMercPoliticsDef);
                    types.Add(PrebuiltDeckType.AiMercNoPoliticsDef);
                    types.Add(PrebuiltDeckType.AiJackOfAll);
                    types.Add(PrebuiltDeckType.AiMercSpecial);
                    types.Add(PrebuiltDeckType.AiVanillaChurch);
                    types.Add(PrebuiltDeckType.AiMercThief);
                    types.Add(PrebuiltDeckType.AiCastleLongGame);
                    types.Add(PrebuiltDeckType.AiCastleStriker);
                    types.Add(PrebuiltDeckType.AiCastleBanquet);
                    types.Add(PrebuiltDeckType.AiThiefSpecial);
                    types.Add(PrebuiltDeckType.AiTreacherySpecial);
                    types.Add(PrebuiltDeckType.AiFeast);
                    types.Add(PrebuiltDeckType.AiEmissaryLongGame);
                    types.Add(PrebuiltDeckType.AiEmissaryVassalCastle);
                    types.Add(PrebuiltDeckType.AiVassalCastleTreachery);
                    
                    return types;
                }
                // Default's pool minus AiMercSpecial: 25 decks in the same order.
                case AIType.Defensive:
                {
                    List<PrebuiltDeckType> types = new List<PrebuiltDeckType>();
                    types.Add(PrebuiltDeckType.AiBasicTraining);
                    types.Add(PrebuiltDeckType.AiLandAndArmy);
                    types.Add(PrebuiltDeckType.AiPolitics);
                    types.Add(PrebuiltDeckType.AiLord);
                    types.Add(PrebuiltDeckType.AiLordJousting);
                    types.Add(PrebuiltDeckType.AiEmissary);
                    types.Add(PrebuiltDeckType.AiEmissaryPolitics);
                    types.Add(PrebuiltDeckType.AiChampionJoustEmissaryKing);
                    types.Add(PrebuiltDeckType.AiMercenaryLandPolitics);
                    types.Add(PrebuiltDeckType.AiLandPoliticsDef);
                    types.Add(PrebuiltDeckType.AiPoliticsVassal);
                    types.Add(PrebuiltDeckType.AiMercPoliticsDef);
                    types.Add(PrebuiltDeckType.AiMercNoPoliticsDef);
                    types.Add(PrebuiltDeckType.AiJackOfAll);
                    types.Add(PrebuiltDeckType.AiVanillaChurch);
                    types.Add(PrebuiltDeckType.AiMercThief);
                    types.Add(PrebuiltDeckType.AiCastleLongGame);
                    types.Add(PrebuiltDeckType.AiCastleStriker);
                    types.Add(PrebuiltDeckType.AiCastleBanquet);
                    types.Add(PrebuiltDeckType.AiThiefSpecial);
                    types.Add(PrebuiltDeckType.AiTreacherySpecial);
                    types.Add(PrebuiltDeckType.AiFeast);
                    types.Add(PrebuiltDeckType.AiEmissaryLongGame);
                    types.Add(PrebuiltDeckType.AiEmissaryVassalCastle);
                    types.Add(PrebuiltDeckType.AiVassalCastleTreachery);
                    
                    return types;
                }
                // 14 decks: Default's first fourteen without AiPolitics, AiEmissaryPolitics,
                // AiPoliticsVassal and AiJackOfAll, followed by AiMercSpecial, AiMercThief,
                // AiCastleLongGame and AiCastleStriker.
                case AIType.Offensive:
                {
                    List<PrebuiltDeckType> types = new List<PrebuiltDeckType>();
                    types.Add(PrebuiltDeckType.AiBasicTraining);
                    types.Add(PrebuiltDeckType.AiLandAndArmy);
                    types.Add(PrebuiltDeckType.AiLord);
                    types.Add(PrebuiltDeckType.AiLordJousting);
                    types.Add(PrebuiltDeckType.AiEmissary);
                    types.Add(PrebuiltDeckType.AiChampionJoustEmissaryKing);
                    types.Add(PrebuiltDeckType.AiMercenaryLandPolitics);
                    types.Add(PrebuiltDeckType.AiLandPoliticsDef);
                    types.Add(PrebuiltDeckType.AiMercPoliticsDef);
                    types.Add(PrebuiltDeckType.AiMercNoPoliticsDef);
                    types.Add(PrebuiltDeckType.AiMercSpecial);
                    types.Add(PrebuiltDeckType.AiMercThief);
                    types.Add(PrebuiltDeckType.AiCastleLongGame);
                    types.Add(PrebuiltDeckType.AiCastleStriker);
                    
                    return types;
                }
                // 29 decks: the only pool with AiDuel decks and AiRushOne to AiRushThree (20
                // entries in all), followed by nine decks that also appear in Default.
                case AIType.Duel:
                {
                    List<PrebuiltDeckType> types = new List<PrebuiltDeckType>();
                    types.Add(PrebuiltDeckType.AiDuelChampLord);
                    types.Add(PrebuiltDeckType.AiDuelChampTreachery);
                    types.Add(PrebuiltDeckType.AiDuelLand);
                    types.Add(PrebuiltDeckType.AiDuelLandPoliticsDef);
                    types.Add(PrebuiltDeckType.AiDuelLordMix);
                    types.Add(PrebuiltDeckType.AiDuelLordMixPolitics);
                    types.Add(PrebuiltDeckType.AiDuelLordMixPoliticsDef);
                    types.Add(PrebuiltDeckType.AiDuelLordMercPoliticsDef);
                    types.Add(PrebuiltDeckType.AiDuelMercPolitics);
                    types.Add(PrebuiltDeckType.AiDuelLandPolitics);
                    types.Add(PrebuiltDeckType.AiDuelLandMercPolitics);
                    types.Add(PrebuiltDeckType.AiDuelJoustEmissary);
                    types.Add(PrebuiltDeckType.AiDuelJoustEmissaryPoliticsDef);
                    types.Add(PrebuiltDeckType.AiDuelJoustPoliticsDef);
                    types.Add(PrebuiltDeckType.AiDuelChampJoust);
                    types.Add(PrebuiltDeckType.AiDuelJackOfAllOne);
                    types.Add(PrebuiltDeckType.AiDuelJackOfAllTwo);
                    types.Add(PrebuiltDeckType.AiRushOne);
                    types.Add(PrebuiltDeckType.AiRushTwo);
                    types.Add(PrebuiltDeckType.AiRushThree);
                    types.Add(PrebuiltDeckType.AiMercSpecial);
                    types.Add(PrebuiltDeckType.AiMercThief);
                    types.Add(PrebuiltDeckType.AiCastleLongGame);
                    types.Add(PrebuiltDeckType.AiCastleStriker);
                    types.Add(PrebuiltDeckType.AiCastleBanquet);
                    types.Add(PrebuiltDeckType.AiTreacherySpecial);
                    types.Add(PrebuiltDeckType.AiFeast);
                    types.Add(PrebuiltDeckType.AiEmissaryLongGame);
                    types.Add(PrebuiltDeckType.AiVassalCastleTreachery);
                    
                    return types;
                }
                // A pool of one, so any pick for this AI type is AiSecondaryDuel.
                case AIType.SecondaryDuel:
                {
                    List<PrebuiltDeckType> types = new List<PrebuiltDeckType>();
                    types.Add(PrebuiltDeckType.AiSecondaryDuel);
                    return types;
                }
                // Likewise a single deck, AiRushDefense, which no other pool contains.
                case AIType.DuelRushDefense:
                {
                    List<PrebuiltDeckType> types = new List<PrebuiltDeckType>();
                    types.Add(PrebuiltDeckType.AiRushDefense);
                    return types;
                }
                // A non-AI player gets the four human decks, which are the only ones apart from
                // nine AI decks that Name labels.
                case AIType.NotAI:
                {
                    List<PrebuiltDeckType> types = new List<PrebuiltDeckType>();
                    types.Add(PrebuiltDeckType.LandArmy);
                    types.Add(PrebuiltDeckType.Lord);
                    types.Add(PrebuiltDeckType.EmissaryChurch);
                    types.Add(PrebuiltDeckType.Politics);
                    return types;
                }
                // Any AIType without a case yields an empty list rather than null.
                default:
                {
                    return new List<PrebuiltDeckType>();
                }
            }
        }
    }
}
