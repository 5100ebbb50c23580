/*
 * Builds the two ordered intent lists an AI of a given AIType works from: one for its main action
 * and one for after it. The constructor passes type and difficulty to AIIntentListCreator, then
 * fills each list by handing it to a series of Add calls on the inherited factory. The shown Add
 * methods append, so the call order becomes the list order. AIType picks which main-list builder
 * runs, and the Duel, DuelRushDefense and SecondaryDuel builders cast factory to a specialised
 * type to reach methods the base lacks.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

namespace Assets.Scripts.AI
{
    public class IdleIntents : AIIntentListCreator
    {
        /// <summary>
        /// The builders use the inherited factory, so it must be ready when the base constructor
        /// returns. An unhandled AIType throws from here, and no instance is created.
        /// </summary>
        public IdleIntents(AIType type, AIDifficultyMode difficulty)
            : base(type, difficulty)
        {
			CreateMainActionIntents(type);
			CreateAfterMainActionIntents(type);
        }

		/// <summary>
		/// Set only by the constructor; the private setter stops callers from replacing the list,
		/// but its contents stay mutable through the reference.
		/// </summary>
		public List<AIIntent> MainActionIntents { get; private set; }

		public List<AIIntent> AfterMainActionIntents { get; private set; }

		private void CreateMainActionIntents(AIType type)
		{
			MainActionIntents = new List<AIIntent>();
			var intents = MainActionIntents;
			
			// Default, Defensive, Revenge and Balance share one main list. NotAI and any unlisted
			// value throw, after MainActionIntents has already been set to an empty list.
			switch(type)
			{
				case AIType.Default:
				case AIType.Defensive:
				case AIType.Revenge:
				case AIType.Balance:
					CreateDefaultMainActionIntents(intents);
					break;
				case AIType.Duel:
					CreateDuelMainActionIntents(intents);
					break;
				case AIType.DuelRushDefense:
					CreateRushDefenseMainActionIntents(intents);
					break;
				case AIType.Offensive:
					CreateOffensiveMainActionIntents(intents);
					break;
				case AIType.SecondaryDuel:
					CreateSecondaryDuelMainActionIntents(intents);
					break;
				case AIType.NotAI:
				default:
					throw new Exception("unhandled AIType");
			}
		}

		/// <summary>
		/// Follows the default layout, but AddSiegeFief and AddRaidProperty take their default
		/// arguments instead of (true, false), and there is no AddPlayTower.
		/// CreateAfterMainActionIntents also skips the tower intent for Offensive, so neither list
		/// holds one for this type.
		/// </summary>
		private void CreateOffensiveMainActionIntents(List<AIIntent> intents)
		{
			// Every main list opens with these three entries and then the six LowDeckPanic
			// entries, placing them ahead of all ordinary play.
			factory.AddSlotArmyIntoFloatingLord(intents, CardType.King);
			factory.AddSlotArmyIntoFloatingLord(intents, CardType.Mercenary);
			factory.AddReshuffleDeck(intents);

			factory.AddPlayChurchLowDeckPanic(intents);
			factory.AddTreacheryCathedralLowDeckPanic(intents);
			factory.AddIntrigueCathedralLowDeckPanic(intents);
			factory.AddSiegeCathedralLowDeckPanic(intents);
			factory.AddRaidCathedralLowDeckPanic(intents);
			factory.AddAttackCathedralTowersLowDeckPanic(intents);

			// Low-deck concern entries follow the panic block; every list except SecondaryDuel has
			// all three.
			factory.AddSlotPrinceLowDeckConcern(intents);
			factory.AddBuildFiefLowDeckConcern(intents);
			factory.AddReplaceLordWithPrinceLowDeckPanic(intents);

			factory.AddTreacheryOnFiefWithNoPrince(intents);
			factory.AddTreacheryOnFiefWithPrinceIfLowOnCards(intents);

			factory.AddSiegeFief(intents);
			factory.AddRaidProperty(intents);

			factory.AddSlotPrince(intents);
			factory.AddSlotLord(intents, CardType.Champion);
			factory.AddSlotLord(intents, CardType.Vassal);
            factory.AddPlayMercenary(intents);
            factory.AddPlayMarketplace(intents);
			factory.AddPlayLand(intents);

			factory.AddTrainTroops(intents);

			// These second-pass entries repeat earlier intents with false, so they sit behind the
			// first versions in the list.
			factory.AddPlayMercenary (intents, false);
			factory.AddPlayBannerToBecomeKing (intents);
			factory.AddBannerCardToPreventKing (intents);
			factory.AddBuildFief(intents, 4);

			factory.AddPlayIntrigueOnFief(intents);

			factory.AddStartJoust(intents);
            factory.AddPlayIntrigueOnMercenary(intents);
			factory.AddSendMonkEmissary(intents);
			factory.AddSendVassalEmissary(intents);
			factory.AddPlayIntrigueOnFief(intents, false);
			factory.AddPlayCathedral(intents);

			factory.AddPlayChurch(intents);
			factory.AddSlotMonkOnChurch(intents);

			factory.AddPlayBanquet(intents);

			factory.AddAttackTowers(intents, false);
			factory.AddSendVassalEmissary(intents, false);

			factory.AddTrainTroops(intents, false);

			factory.AddEndTurn(intents);
		}

		/// <summary>
		/// Shorter list centred on treachery, fiefs and vassal emissaries. It omits the
		/// fief-building and lord-replacing low-deck entries and adds two intents that only
		/// SecondaryDuelAIIntentFactory provides.
		/// </summary>
		private void CreateSecondaryDuelMainActionIntents(List<AIIntent> intents)
		{
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.King);
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.Mercenary);
			factory.AddReshuffleDeck(intents);

			factory.AddPlayChurchLowDeckPanic(intents);
			factory.AddTreacheryCathedralLowDeckPanic(intents);
			factory.AddIntrigueCathedralLowDeckPanic(intents);
			factory.AddSiegeCathedralLowDeckPanic(intents);
			factory.AddRaidCathedralLowDeckPanic(intents);
			factory.AddAttackCathedralTowersLowDeckPanic(intents);

			factory.AddSlotPrinceLowDeckConcern(intents);

			// The next line casts factory to SecondaryDuelAIIntentFactory, so this list needs
			// factory to be that type; any other type makes the cast throw InvalidCastException.
			factory.AddTreacheryOnFiefWithNoPrince(intents, false);
			((SecondaryDuelAIIntentFactory)factory).AddTreacheryOnMercenaryIfTheyHaveMultiple(intents);
			factory.AddTreacheryOnPlayerHand(intents, true, false);
			factory.AddTreacheryOnMercenary(intents, false);
			factory.AddTreacheryOnFiefWithPrince(intents, false);
			factory.AddTreacheryOnPlayerHand(intents, true, false);

			factory.AddBuildFief(intents, 2); //build a fief if we have less than two
			((SecondaryDuelAIIntentFactory)factory).AddSendVassalEmissaryWithSpecialRequirements(intents);
			factory.AddSlotLord(intents, CardType.Vassal, false);
			factory.AddBuildFief(intents, int.MaxValue); // build as many fiefs as possible
			factory.AddSiegeFief(intents, true, false);
			factory.AddRaidProperty(intents, true, false);
			factory.AddSendVassalEmissary(intents, true);

			factory.AddSendVassalEmissary(intents, false);

			factory.AddTrainTroops(intents, false);

			// The tower entry sits just before EndTurn, behind every other option.
			factory.AddPlayTower(intents);
			factory.AddEndTurn(intents);
		}

		/// <summary>
		/// Same shape as the default list, with treachery and mercenary-intrigue entries placed
		/// ahead of sieges and raids, plus AddSingularTower after lord slotting.
		/// </summary>
		private void CreateDuelMainActionIntents(List<AIIntent> intents)
		{
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.King);
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.Mercenary);
			factory.AddReshuffleDeck(intents);

			factory.AddPlayChurchLowDeckPanic(intents);
			factory.AddTreacheryCathedralLowDeckPanic(intents);
			factory.AddIntrigueCathedralLowDeckPanic(intents);
			factory.AddSiegeCathedralLowDeckPanic(intents);
			factory.AddRaidCathedralLowDeckPanic(intents);
			factory.AddAttackCathedralTowersLowDeckPanic(intents);

			factory.AddSlotPrinceLowDeckConcern(intents);
			factory.AddBuildFiefLowDeckConcern(intents);
			factory.AddReplaceLordWithPrinceLowDeckPanic(intents);

			factory.AddTreacheryOnFiefWithPrinceIfLowOnCards(intents);

			factory.AddTreacheryOnFiefWithNoPrince(intents);
			factory.AddTreacheryOnPlayerHand(intents, true, true);
			factory.AddPlayIntrigueOnMercenary(intents, true);
			factory.AddTreacheryOnMercenary(intents);

			factory.AddSiegeFief(intents, true, false);
			factory.AddRaidProperty(intents, true, false);

			factory.AddSlotPrince(intents);
			factory.AddSlotLord(intents, CardType.Champion, true);
			// AddSingularTower follows through a cast to DuelAIIntentFactory, which throws
			// InvalidCastException if factory is any other type; that intent stops applying once
			// the player owns one tower.
			factory.AddSlotLord(intents, CardType.Vassal, true);
			((DuelAIIntentFactory)factory).AddSingularTower(intents);
			
			factory.AddPlayMercenary(intents);
            factory.AddPlayMarketplace(intents);
			factory.AddPlayLand(intents);

			factory.AddTrainTroops(intents);

			factory.AddPlayMercenary (intents, false);
			factory.AddPlayBannerToBecomeKing (intents);
			factory.AddBannerCardToPreventKing (intents);
			factory.AddBuildFief(intents, 4);

			factory.AddPlayIntrigueOnFief(intents);

			factory.AddStartJoust(intents);

			factory.AddSendMonkEmissary(intents);
			factory.AddSendVassalEmissary(intents);
			factory.AddPlayIntrigueOnFief(intents, false);
			factory.AddPlayCathedral(intents);

			factory.AddPlayChurch(intents);
			factory.AddSlotMonkOnChurch(intents);

			factory.AddAttackTowers(intents, false);

			factory.AddPlayBanquet(intents);
			factory.AddSendVassalEmissary(intents, false);

			factory.AddTrainTroops(intents, false);

			factory.AddPlayTower(intents);
			factory.AddEndTurn(intents);
		}

		/// <summary>
		/// Shared by the Default, Defensive, Revenge and Balance types; any difference between them
		/// comes from the factory, not from this list.
		/// </summary>
		private void CreateDefaultMainActionIntents(List<AIIntent> intents)
		{
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.King);
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.Mercenary);
			factory.AddReshuffleDeck(intents);

			factory.AddPlayChurchLowDeckPanic(intents);
			factory.AddTreacheryCathedralLowDeckPanic(intents);
			factory.AddIntrigueCathedralLowDeckPanic(intents);
			factory.AddSiegeCathedralLowDeckPanic(intents);
			factory.AddRaidCathedralLowDeckPanic(intents);
			factory.AddAttackCathedralTowersLowDeckPanic(intents);

			factory.AddSlotPrinceLowDeckConcern(intents);
			factory.AddBuildFiefLowDeckConcern(intents);
			factory.AddReplaceLordWithPrinceLowDeckPanic(intents);

			factory.AddTreacheryOnFiefWithNoPrince(intents);
			factory.AddTreacheryOnFiefWithPrinceIfLowOnCards(intents);

			factory.AddSiegeFief(intents, true, false);
			factory.AddRaidProperty(intents, true, false);

			factory.AddSlotPrince(intents);
			factory.AddSlotLord(intents, CardType.Champion);
			factory.AddSlotLord(intents, CardType.Vassal);
            factory.AddPlayMercenary(intents);
            factory.AddPlayMarketplace(intents);
			factory.AddPlayLand(intents);

			factory.AddTrainTroops(intents);

			factory.AddPlayMercenary (intents, false);
			factory.AddPlayBannerToBecomeKing (intents);
			factory.AddBannerCardToPreventKing (intents);
			factory.AddBuildFief(intents, 4);

			factory.AddPlayIntrigueOnFief(intents);

			factory.AddStartJoust(intents);

            factory.AddPlayIntrigueOnMercenary(intents);
			factory.AddSendMonkEmissary(intents);
			factory.AddSendVassalEmissary(intents);
			factory.AddPlayIntrigueOnFief(intents, false);
			factory.AddPlayCathedral(intents);

			factory.AddPlayChurch(intents);
			factory.AddSlotMonkOnChurch(intents);

			factory.AddPlayBanquet(intents);
			
			factory.AddAttackTowers(intents, false);
			factory.AddSendVassalEmissary(intents, false);

			factory.AddTrainTroops(intents, false);

			factory.AddPlayTower(intents);
			factory.AddEndTurn(intents);
		}

		/// <summary>
		/// Puts a fief build with limit 3 and four first-turn intents ahead of every treachery
		/// entry. The main list has no tower entry, but CreateAfterMainActionIntents still adds one
		/// for this type.
		/// </summary>
		private void CreateRushDefenseMainActionIntents(List<AIIntent> intents)
		{
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.King);
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.Mercenary);
			factory.AddReshuffleDeck(intents);

			factory.AddPlayChurchLowDeckPanic(intents);
			factory.AddTreacheryCathedralLowDeckPanic(intents);
			factory.AddIntrigueCathedralLowDeckPanic(intents);
			factory.AddSiegeCathedralLowDeckPanic(intents);
			factory.AddRaidCathedralLowDeckPanic(intents);
			factory.AddAttackCathedralTowersLowDeckPanic(intents);

			factory.AddSlotPrinceLowDeckConcern(intents);
			factory.AddBuildFiefLowDeckConcern(intents);
			factory.AddReplaceLordWithPrinceLowDeckPanic(intents);
            // The four first-turn calls that follow cast factory to RushDefenseAIIntentFactory, so
            // factory must be that type or the casts throw InvalidCastException.
            factory.AddBuildFief(intents, 3);

			((RushDefenseAIIntentFactory)factory).AddTreacheryOnPlayerHandFirstTurn(intents);
            ((RushDefenseAIIntentFactory)factory).AddSlotPrinceFirstTurn(intents);
            ((RushDefenseAIIntentFactory)factory).AddPlayMercenaryFirstTurn(intents);
			((RushDefenseAIIntentFactory)factory).AddPlayLandFirstTurn (intents);

			factory.AddTreacheryOnFiefWithPrinceIfLowOnCards(intents, false);
			factory.AddTreacheryOnFiefWithNoPrince(intents, false);
			factory.AddTreacheryOnPlayerHand(intents, true, false);
			factory.AddTreacheryOnMercenary(intents, false);
			factory.AddTreacheryOnFiefWithPrince(intents, false);
			factory.AddTreacheryOnPlayerHand(intents, false, false);

			// Play-mercenary appears here only in its false form, after the first-turn entries.
			factory.AddPlayMercenary(intents, false);
			factory.AddPlayMarketplace(intents);
			factory.AddPlayLand (intents);
			factory.AddPlayIntrigueOnMercenary(intents, false);
			factory.AddPlayIntrigueOnFief(intents, false, false, false);
            factory.AddSlotPrince(intents);
			factory.AddSendMonkEmissary(intents);
			factory.AddSendVassalEmissary(intents);
			factory.AddSiegeFief(intents, true, false);
			factory.AddRaidProperty(intents, true, false);
			factory.AddSlotLord(intents, CardType.Champion, true);
			factory.AddSlotLord(intents, CardType.Vassal, true);
			factory.AddTrainTroops(intents, true);
			factory.AddPlayBannerToBecomeKing(intents);
			factory.AddBannerCardToPreventKing(intents);

			factory.AddStartJoust(intents);

			factory.AddPlayCathedral(intents);

			factory.AddPlayChurch(intents);
			factory.AddSlotMonkOnChurch(intents);

			factory.AddAttackTowers(intents, false);

			factory.AddPlayBanquet(intents);
			factory.AddSendVassalEmissary(intents, false);

			factory.AddTrainTroops(intents, false);

			factory.AddEndTurn(intents);
		}

		/// <summary>
		/// After-main list: every type except Offensive gets AddPlayTower, and Duel also gets the
		/// first-turn duel towers ahead of it.
		/// </summary>
		private void CreateAfterMainActionIntents(AIType type)
		{
			AfterMainActionIntents = new List<AIIntent>();
			var intents = AfterMainActionIntents;

			if(type == AIType.Duel)
			{
				// Placed first, so in a duel the first-turn tower intent sits ahead of the general
				// one.
				factory.AddPlayFirstTurnTowersInADuel(intents);
			}

			if(type != AIType.Offensive)
			{
				factory.AddPlayTower(intents);
			}

			//If the AI has a mercenary and a king, but is not in a duel, it should use
			//the mercenary to slot the king. This is done last, however, as the AI should
			//first attempt to use the mercenary as loot.
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.Mercenary);
			// Mercenary comes before King here, the reverse of the order at the top of every main
			// list.
			factory.AddSlotArmyIntoFloatingLord (intents, CardType.King);

			// EndTurn closes this list, as it closes every main list built here.
			factory.AddEndTurn(intents);
		}
    }
}
