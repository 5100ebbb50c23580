/*
 * Kills one or more players and strips each of every card they hold: fiefs, army leaders, towers,
 * banners, army pool, hand, and their emissary cards in the Vikings discard pile. Each move is
 * recorded in a CleanUpManifest as a card transfer, and each emptied container is recorded as
 * well. Cards go to the discard pile of the player whose deck they came from. Kings anchored to
 * army leaders and all army cards are killed instead. Only after every listed player is dissolved
 * does it look for a living player who can now become king. If one qualifies, that player is
 * crowned through a BecomeKingAction stored as the side effect.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;
namespace CymeMex.Models.v1
{
	[Serializable]
	[SideEffectAction]
	public class KillPlayersAction : OrtusAction
	{
		public List<IPlayer> KilledPlayers { get; set; }
		public CleanUpManifest Manifest { get; set; }
		/// <summary>
		/// Stored in the archive as the enum member's name and read back with Enum.Parse, so
		/// renaming a DeathType member breaks decoding of saved actions.
		/// </summary>
		public DeathType deathType;

		public KillPlayersAction(IMatch match, IPlayer actor, List<IPlayer> killedPlayers, DeathType deathType) : base(match, actor, ActionType.KillPlayer) {
			this.deathType = deathType;
			Manifest = new CleanUpManifest();
			KilledPlayers = new List<IPlayer>(killedPlayers);
		}

		/// <summary>
		/// Kills the actor themselves, as PlayerForfeitAction needs.
		/// </summary>
		public KillPlayersAction(IMatch match, IPlayer actor, DeathType deathType) : this(match, actor, new List<IPlayer> { actor }, deathType) {}

		/// <summary>
		/// Each killed player is remapped by GUID into the target match. The manifest starts empty
		/// and is refilled when the copy is performed.
		/// </summary>
		public KillPlayersAction(IMatch match, KillPlayersAction other) : base(match, other) {
			this.deathType = other.deathType;
			Manifest = new CleanUpManifest();
			KilledPlayers = new List<IPlayer>();
			foreach(IPlayer player in other.KilledPlayers) {
				KilledPlayers.Add(match.Players.FirstOrDefault(x=>x.GUID.Equals(player.GUID)));
			}
		}

		public KillPlayersAction(ModelArchive archive) : base(archive) {}

		public override void EncodeWithArchive(ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			archive.EncodeListForKey("p", KilledPlayers);
			archive.EncodeEncodableModelForKey("m", Manifest);
			archive.EncodeStringForKey("dy", deathType.ToString());
		}

		public override void DecodeWithArchive(ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			KilledPlayers = archive.DecodeListForKey<IPlayer>("p");
			deathType = (DeathType)Enum.Parse(typeof(DeathType), archive.DecodeStringForKey("dy"));
			Manifest = (CleanUpManifest)archive.DecodeEncodableModelForKey("m");
		}

		public override void LinkWithMatch(MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			List<IPlayer> ls = new List<IPlayer>();
			foreach(IPlayer p in KilledPlayers){
				ls.Add(linker.FindPlayer(p));
			}
			KilledPlayers = ls;
			// Runs after the per-player FindPlayer loop above, so the list is resolved through the
			// linker twice before the manifest is linked.
			KilledPlayers = linker.FindPlayers(KilledPlayers);
			Manifest.LinkWithMatch (linker);
		}

		public override bool IsSideEffectAction()
		{
			return true;
		}

		public override bool CanPerformAction()
		{
			return true;
		}

		public override void PerformAction()
		{
			foreach(IPlayer player in KilledPlayers) {
				DissolvePlayer(Match, player, Manifest, deathType);
			}

			// Runs once, after all killed players are dissolved, so the king check sees the final
			// board. The loop breaks at the first living player who qualifies, so at most one king
			// is crowned. Its GUID is this action's GUID plus "_a", e.g. "x1" becomes "x1_a".
			foreach (IPlayer player in Match.LivingPlayers) {
				if (BecomeKingAction.CanPerformAction(Match, player)) {
					SideEffectAction = new BecomeKingAction(Match, player);
					SideEffectAction.GUID = GUID + "_a";
					SideEffectAction.PerformAction();
					SideEffectAction.HasPerformedAction = true;
					break;
				}
			}
		}

		/// <summary>
		/// KillPlayer is called before any cards move. Each collection is copied into a new list
		/// before iterating, because the Remove calls inside the Dissolve helpers change the
		/// player's own collections while they are being walked.
		/// </summary>
		private static void DissolvePlayer(IMatch match, IPlayer player, CleanUpManifest manifest, DeathType deathType)
		{
			match.KillPlayer(player, deathType);
			manifest.AddKilledPlayer(player);

			foreach(IFief fief in new List<IFief>(player.Fiefs)) {
				DissolveFief(match, player, fief, manifest);
			}

			foreach(IArmyLeader leader in new List<IArmyLeader>(player.ArmyLeaders)) {
				DissolveArmyLeader(match, player, leader, manifest);
			}

			foreach(ICard tower in new List<ICard>(player.Towers)) {
				DissolveTower(match, player, tower, manifest);
			}

			foreach(ICard banner in new List<ICard>(player.BannersContainer.BannerCards)) {
				DissolveBanner(match, player, banner, manifest);
			}

			foreach(ICard army in new List<ICard>(player.ArmyHand)) {
				DissolveArmyPoolCard(match, player, army, manifest);
			}

			foreach(ICard card in new List<ICard>(player.Hand)) {
				DissolvePlayerHandCard(match, player, card, manifest);
			}

			match.Vikings.ClearTokensForPlayer(player);

			// Emissary cards belong to the killed player when their deck maps to that player. They
			// move from the Vikings discard pile back to their owner's discard, and the owner here
			// is the killed player.
			foreach(ICard emissary in new List<ICard>(match.VikingsPlayer.DiscardPile)) {
				var p = match.PlayerWithDeck(emissary.Deck);
				if (p != null && p.Equals(player)) {
					DissolveEmissaryCard(match, emissary, manifest);
				}
			}
		}

		/// <summary>
		/// The anchor, the lord and every property each go to the discard pile of their deck's
		/// owner, which may be a different player from the fief holder. Only then is the fief
		/// recorded as dissolved and removed.
		/// </summary>
		private static void DissolveFief(IMatch match, IPlayer player, IFief fief, CleanUpManifest manifest)
		{
			if (fief.Anchor != null) {
				var owner = match.PlayerWithDeck(fief.Anchor.Deck);
				manifest.AddCardTransfer(fief.Anchor, player, fief, owner, GameLocation.Discard);
				owner.AddDiscardedCard(fief.Anchor);
				fief.SetAnchor(null);
			}

			if (fief.Lord != null) {
				var owner = match.PlayerWithDeck(fief.Lord.Deck);
				manifest.AddCardTransfer(fief.Lord, player, fief, owner, GameLocation.Discard);
				owner.AddDiscardedCard(fief.Lord);
				fief.SetLord(null);
			}

			foreach(var property in new List<ICard>(fief.Properties)) {
				var owner = match.PlayerWithDeck(property.Deck);
				manifest.AddCardTransfer(property, player, fief, owner, GameLocation.Discard);
				owner.AddDiscardedCard(property);
				fief.RemoveProperty(property);
			}

			manifest.AddDissolvedContainers(player, fief);
			player.RemoveFief(fief);
		}

		private static void DissolveArmyLeader(IMatch match, IPlayer player, IArmyLeader leader, CleanUpManifest manifest)
		{
			if (leader.Anchor != null) {
				// A King anchor is killed with no receiving player. Any other anchor is discarded
				// to its deck owner, the same way fief cards are.
				if (leader.Anchor.Type == CardType.King) {
					manifest.AddCardTransfer(leader.Anchor, player, leader, null, GameLocation.Kill);
					leader.SetAnchor(null);
				} else {
					var owner = match.PlayerWithDeck(leader.Anchor.Deck);
					manifest.AddCardTransfer(leader.Anchor, player, leader, owner, GameLocation.Discard);
					owner.AddDiscardedCard(leader.Anchor);
					leader.SetAnchor(null);
				}
			}

			// Slotted armies are always killed, never discarded, matching DissolveArmyPoolCard.
			foreach(var army in new List<ICard>(leader.SlottedArmies)) {
				manifest.AddCardTransfer(army, player, leader, null, GameLocation.Kill);
				leader.RemoveArmy(army);
			}

			manifest.AddDissolvedContainers(player, leader);
			player.RemoveArmyLeader(leader);
		}

		private static void DissolveTower(IMatch match, IPlayer player, ICard tower, CleanUpManifest manifest)
		{
			var owner = match.PlayerWithDeck(tower.Deck);
			manifest.AddCardTransfer(tower, player, GameLocation.Towers, owner, GameLocation.Discard);
			owner.AddDiscardedCard(tower);
			player.RemoveTowerCard(tower);
		}

		private static void DissolveBanner(IMatch match, IPlayer player, ICard banner, CleanUpManifest manifest)
		{
			var owner = match.PlayerWithDeck(banner.Deck);
			manifest.AddCardTransfer(banner, player, player.BannersContainer, owner, GameLocation.Discard);
			owner.AddDiscardedCard(banner);
			player.BannersContainer.RemoveBanner(banner);
		}

		private static void DissolveArmyPoolCard(IMatch match, IPlayer player, ICard army, CleanUpManifest manifest)
		{
			manifest.AddCardTransfer(army, player, GameLocation.ArmyPool, null, GameLocation.Kill);
			player.RemoveArmyCard(army);
		}

		private static void DissolvePlayerHandCard(IMatch match, IPlayer player, ICard card, CleanUpManifest manifest)
		{
			var owner = match.PlayerWithDeck(card.Deck);
			manifest.AddCardTransfer(card, player, GameLocation.Hand, owner, GameLocation.Discard);
			owner.AddDiscardedCard(card);
			player.RemoveCard(card);
		}

		/// <summary>
		/// The recorded source is the Vikings player's discard pile rather than the killed player,
		/// because that is where the card lay.
		/// </summary>
		private static void DissolveEmissaryCard(IMatch match, ICard card, CleanUpManifest manifest)
		{
			var owner = match.PlayerWithDeck(card.Deck);
			manifest.AddCardTransfer(card, match.VikingsPlayer, GameLocation.Discard, owner, GameLocation.Discard);
			owner.AddDiscardedCard(card);
			match.VikingsPlayer.RemoveDiscardedCard(card);
		}
	}
}
