using System;
using CymeMex.Models.v1;

namespace Assets.Scripts.AI
{
	/// <summary>
	/// A single rule that the AI checks before it acts on an intent.
	/// </summary>
	public interface IAIDecision
	{
		bool AreRequirementsMet(PlayerGroup playerGroup, AIIntent intent, IMatch match);
	}

	/// <summary>
	/// A rule that counts a QuantifiableCategory for the players of a group and compares the count.
	/// CardType narrows property and card counts; its default, Palace, means any property.
	/// </summary>
	public class AIDecision : IAIDecision
	{
		public QuantityDecision QuantityDecision { get; set; }

		public QuantifiableCategory QuantifiableCategory { get; set; }

		public CardType CardType { get; set; }

		public int QuantityNumber { get; set; }

		public bool IsNot { get; set; }

		public bool AreRequirementsMet(PlayerGroup playerGroup, AIIntent intent, IMatch match)
		{
			return AIIntentRequirementExtensions.AreRequirementsMet(this, playerGroup, match);
		}
	}

	/// <summary>
	/// A rule written as a function of the intent.
	/// </summary>
	public class CustomAIDecision : IAIDecision
	{
		public Func<AIIntent, bool> CustomDecision { get; set; }

		public bool AreRequirementsMet(PlayerGroup playerGroup, AIIntent intent, IMatch match)
		{
			return CustomDecision(intent);
		}
	}

	public enum PlayerGroup
	{
		CurrentPlayer,
		OpponentPlayers
	}

	public enum QuantifiableCategory
	{
		ArmyPool,
		GarrisonedArmy,
		PotentialArmy,
		PotentialDamage,
		PotentialDefense,
		Fief,
		FiefWithLord,
		FiefWithPrinceLord,
		FiefWithChampionLord,
		FiefWithVassalLord,
		FiefWithNonPrinceLord,
		FiefWithNoLord,
		FiefWithProperty,
		FiefWithNoMarket,
		Tower,
		Property,
		CardsInHand,
		CardsInDeck,
		InPlayBanner,
		SpecificCardInHand,
		King,
		SlottedArmy,
		SpecificFieldedArmyLeader
	}

	/// <summary>
	/// The comparison an AI rule applies to a quantity from QuantifiableCategory.
	/// </summary>
	public enum QuantityDecision
	{
		None,
		Random,
		WithMost,
		WithFewest,
		WithAny,
		MoreThan,
		LessThan,
		Exactly,
		MoreThanAnyOpponent,
		LessThanAnyOpponent,
		MoreThanCurrentOpponent,
		LessThanCurrentOpponent,
		MoreThanCurrentPlayer,
		LessThanCurrentPlayer,
		LessThanVikings,
		Any
	}
}
