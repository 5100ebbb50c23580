/*
 * Declares an attack action on one player's fief with attacking and defending military forces. It
 * exposes each side's damage, the battle card and its outcome, and ransom spoils. The spoils lists
 * are read-only, so new spoils go through AddRansomSpoils.
 */
using System.Collections.ObjectModel;


namespace CymeMex.Models.v1
{
	public interface IAttackAction : IOrtusAction, ISpoilsPlacementParentAction
	{
		IPlayer TargetPlayer { get;}
		
		IFief TargetFief { get; }
		
		IMilitaryForce AttackForce { get; }
		
		IMilitaryForce DefenseForce { get; }
		
		IMilitaryForce MilitaryForceForPlayer(IPlayer player);
		
		bool AddsWhiteBead { get; }
		
		bool IsVikingAttack { get; set; }
		
		int AttackDamage();
		
		int DefenseDamage();
		
		ICard BattleCard { get; set; }
		
		ICard ChurchDecidedCard { get; }
		
		CardType BattleOutcome { get; }
		
		bool AllowsRansom();
		
		ReadOnlyCollection<ICard> RansomSpoils { get; }
		
		ReadOnlyCollection<ICard> PlacedRansomSpoils { get; }
		
		void AddRansomSpoils(ICard card);
	}
}
