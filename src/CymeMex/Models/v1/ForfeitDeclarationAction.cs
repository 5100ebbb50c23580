/*
 * Records that a player has forfeited this turn, with the ActionType chosen by the caller. A
 * player can declare at most once per turn, because the check reads the same flag that
 * PerformAction sets.
 */
using System;

namespace CymeMex.Models.v1
{
	[Serializable]
	public class ForfeitDeclarationAction : OrtusAction
	{
		public ForfeitDeclarationAction(IMatch match, IPlayer actor, ActionType type) : base(match, actor, type)
		{
			// Throws for a null actor, since both performing and checking read the actor's flag.
			if (actor == null)
			{
				throw new ArgumentNullException("Unable to create ForfeitDeclarationAction without an actor");
			}
		}
		
		public ForfeitDeclarationAction(IMatch match, ForfeitDeclarationAction other) : base(match, other)
		{
		}

		public ForfeitDeclarationAction(ModelArchive archive) : base(archive)
		{
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor);
		}

		public override void PerformAction()
		{
			Actor.HasForfeitedThisTurn = true;
		}

		// MARK: - Check-able
		public static bool CanPerformAction(IMatch match, IPlayer actor)
		{
			if (actor.HasForfeitedThisTurn) return false;
				
			return true; 
		}
	}
}
