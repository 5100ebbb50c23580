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
		LessThanVikings
	}
}
