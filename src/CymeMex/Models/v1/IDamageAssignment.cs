using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace CymeMex.Models.v1
{
	/// <summary>
	/// How damage on one side of a battle is split across cards.
	/// </summary>
	public interface IDamageAssignment : IMatchLinkable, IModelArchivable
	{
		// The total amount of damage required to be assigned on a side
		int IncomingDamage();
		
		// The amount damage assigned by the player in this instance of the damage assignment action
		int AssignedDamage();
		
		// The enemy militaryforce you're blocking with
		IMilitaryForce BlockingForce();
		
		// Complex data structure that provides the contents of the damage assignment as a collection of card-to-amount of damage assigned key-value pairs
		ReadOnlyCollection<KeyValuePair<ICard, int>> AssignmentPairs { get; }

		// Tests to see if the card can be assigned more damage in damage against the incoming damage
		int MaxAssignableDamageForCard(ICard card);
		
		// Queries for the total amount of damage assigned, expressed as card-independent nonnegative integer damage points. 
		// Note: Damage is not allowed to be applied to cards that would cause the total amount of damage assigned to 
		// fulfill the card-specific queryMaxAssignableDamageForCard condition
		int MaxAssignableDamage();
		
		// Test to see if incremental damage can be assigned, or if the result will lead to the assignment of more damage assigned
		// than the called parameter maxAssignableDamageForCard.
		bool CanAssignDamage(ICard card, int damage);
	
		// Damage is not allowed to be applied to cards that would cause the total amount of damage assigned to 
		// fulfill the card-specific queryMaxAssignableDamageForCard condition
		void AssignDamage(ICard card, int damage);
		
		/// <summary>
		/// Resets every assignment so damage can be assigned again from zero.
		/// </summary>
		void ClearAssignedDamage();
		
		int DamageForCard(ICard card);

        /// <summary>
        /// With forceFullDamage true, assigns the full incoming damage instead of only the required
        /// amount.
        /// </summary>
        void AutoAssignRequiredDamage(bool forceFullDamage = false);
		
		void ForceVikingDamageAssignment();
		
		bool IsAllPossibleDamageAssigned();
		
		bool AreForcesAllTheSame();
		
		bool IsDamagePredetermined();
	}
}
