/*
 * Ends a player's participation by forfeit. Performing it kills the actor with DeathType.Forfeit
 * through a KillPlayersAction stored as the side effect, which also strips their cards and may
 * crown a new king. It then clears the actor's HasForfeitedThisTurn flag. It adds no fields of its
 * own, so encoding only writes the base data.
 */
using System;

namespace CymeMex.Models.v1
{
	[Serializable]
	[FinishingAction]
	public class PlayerForfeitAction : OrtusAction
	{
		public PlayerForfeitAction(IMatch match, IPlayer actor) : base(match, actor, ActionType.PlayerForfeit) {}

		public PlayerForfeitAction(IMatch match, PlayerForfeitAction other) : base(match, other) {}

		public PlayerForfeitAction(ModelArchive archive) : base(archive) {}

		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
		}

		public override bool CanPerformAction()
		{
			return CanPerformAction(Match, Actor);
		}

		public override void PerformAction()
		{
			SideEffectAction = new KillPlayersAction(Match, Actor, new System.Collections.Generic.List<IPlayer> { Actor }, DeathType.Forfeit);
			SideEffectAction.GUID = GUID + "_a";
			SideEffectAction.PerformAction();
			SideEffectAction.HasPerformedAction = true;
			Actor.HasForfeitedThisTurn = false;
		}

		/// <summary>
		/// Always true, so a forfeit is accepted regardless of turn state or whose turn it is.
		/// </summary>
		public static bool CanPerformAction(IMatch match, IPlayer actor)
		{
			return true;
		}
	}
}
