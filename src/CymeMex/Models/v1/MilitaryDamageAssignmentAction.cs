/*
 * Resolves one side's casualties after a battle: for the attacker or the defender, PerformAction
 * sends each card of that side's force out of the attack center, settles towers and fief contents,
 * clears the battle cards, and kills the actor if no fiefs remain. Each move is recorded in
 * Manifest next to the real change on the match or a player. Damage comes from DamageAssignment,
 * while ransom spoils and spoils live on the parent attack action, so ransom choices must already
 * be applied before PerformAction runs. The copy constructor finds the parent by GUID in the
 * target match's current turn; decoded copies need LinkWithMatch afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;
using UnityEngine;

namespace CymeMex.Models.v1
{
	[Serializable]
	public partial class MilitaryDamageAssignmentAction : OrtusAction, IOrtusAction, ISubAction, IGloballyIdentifiable, IMatchLinkable, IMinimizable, IModelArchivable
	{
		/// <summary>
		/// Starts a fresh damage assignment for this side of the parent attack and an empty
		/// manifest.
		/// </summary>
		public MilitaryDamageAssignmentAction (IMatch match, IPlayer actor, IAttackAction parentAction, bool isAttacker) : base(match, actor, ActionType.AttackDamageAssignment)
		{
			ParentAction = parentAction;
			IsAttackerDamageAssignment = isAttacker;
			DamageAssignment = new DamageAssignment(actor, parentAction, isAttacker);
			Manifest = new CleanUpManifest();
		}
		
		/// <summary>
		/// A copy keeps the side flag and copies the damage assignment into the target match, but
		/// starts with an empty manifest.
		/// </summary>
		public MilitaryDamageAssignmentAction (IMatch match, MilitaryDamageAssignmentAction other) : base(match, other)
		{
			ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
			IsAttackerDamageAssignment = other.IsAttackerDamageAssignment;
			DamageAssignment = new DamageAssignment(match, (DamageAssignment)other.DamageAssignment);
			Manifest = new CleanUpManifest();
		}
		
		public MilitaryDamageAssignmentAction (ModelArchive archive) : base(archive)
		{
		}
		
		#region state
		public IParentAction ParentAction { get; set; }
		public bool IsAttackerDamageAssignment { get; set; }
		public IDamageAssignment DamageAssignment { get; set; }
		/// <summary>
		/// Log of card transfers and dissolved containers produced by PerformAction; it is encoded
		/// with the action.
		/// </summary>
		public CleanUpManifest Manifest { get; set; }
		
		public IAttackAction AttackAction {
			get {
				// Throws InvalidCastException if the parent is not an IAttackAction.
				return (IAttackAction)ParentAction;
			}
		}
		#endregion
		
		#region encodable
		public override void EncodeWithArchive (ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			archive.EncodeBoolForKey("i", IsAttackerDamageAssignment);
			archive.EncodeEncodableModelForKey("a", ParentAction);
			archive.EncodeEncodableModelForKey("d", DamageAssignment);
			archive.EncodeEncodableModelForKey("m", Manifest);
		}
		
		public override void DecodeWithArchive (ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			IsAttackerDamageAssignment = archive.DecodeBoolForKey("i");
			ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
			DamageAssignment = (IDamageAssignment)archive.DecodeEncodableModelForKey("d");
			Manifest = (CleanUpManifest)archive.DecodeEncodableModelForKey("m");
		}
		#endregion
		
		#region IMatchLinkable
		public override void LinkWithMatch (MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			ParentAction = (IParentAction)linker.FindAction(this.ParentAction);
			DamageAssignment.LinkWithMatch(linker);
			Manifest.LinkWithMatch(linker);
		}
		#endregion
		
		/// <summary>
		/// Returns the force of this assignment's own side: the attack force for the attacker pass,
		/// the defense force for the defender pass.
		/// </summary>
		public IMilitaryForce BlockingForce()
		{
			if (IsAttackerDamageAssignment == true) {
				return AttackAction.AttackForce;
			}
			
			return AttackAction.DefenseForce;
		}
		
		/// <summary>
		/// A missing force yields an empty collection, so loops over it do nothing.
		/// </summary>
		private ReadOnlyCollection<CardOriginPair> BlockingForceCardOriginPairs ()
		{
			IMilitaryForce force = BlockingForce();
			
			if (force == null) {
				return new List<CardOriginPair>().AsReadOnly();
			}
			
			return force.CardOriginPairs;
		}
		
		public IPlayer BlockingPlayer()
		{
			if (IsAttackerDamageAssignment == true) {
				return AttackAction.Actor;
			}
			
			return AttackAction.TargetPlayer;
		}
		
		#region IOrtusAction impl
		public override bool CanPerformAction ()
		{
			return CanPerformAction(this.Match, this.Actor, this.AttackAction, this.IsAttackerDamageAssignment);
		}
		
		/// <summary>
		/// KillPlayerIfNecessary must come last, since it reads the fief count left after
		/// PerformActionWithStructuresAndProperty has removed dissolved fiefs.
		/// </summary>
		public override void PerformAction ()
		{
			PerformActionWithForces();
			PerformActionWithTowers();
			PerformActionWithStructuresAndProperty();
			RemoveBattleCardFromCenter();
			
			KillPlayerIfNecessary();
		}
		
		/// <summary>
		/// Only the defender's pass clears the battle card and the church-decided card, each sent
		/// to the kill location; the attacker's pass leaves them in the center.
		/// </summary>
		private void RemoveBattleCardFromCenter ()
		{
			if (!this.IsAttackerDamageAssignment) {
				ICard battleCard = this.AttackAction.BattleCard;
				if (battleCard != null) {
					Match.RemoveCenterCard(battleCard);
					this.Manifest.AddCardTransfer(battleCard, null, GameLocation.AttackCenter, null, GameLocation.Kill);
				}
				
				ICard churchCard = this.AttackAction.ChurchDecidedCard;
				if (churchCard != null) {
					Match.RemoveCenterCard(churchCard);
					this.Manifest.AddCardTransfer(churchCard, null, GameLocation.AttackCenter, null, GameLocation.Kill);
				}
			}
		}
		
		private void PerformActionWithForces()
		{
			foreach (CardOriginPair pair in BlockingForceCardOriginPairs()) {
				ICard card = pair.Card;
				OrtusLocation origin = pair.Origin;
				// Any positive damage counts as killed, whatever the card's hit points.
				bool killedCard = (DamageAssignment.DamageForCard(card) > 0);
				
				// Lords from hand go to the actor's discard; a lord also goes there when the
				// battle card went against this side and DidPlayerRansomLord is false, or when its
				// origin fief is dissolved by damage or ransom; otherwise it is set back as lord
				// of its origin fief.
				if (card.Type.IsLordCardType()) {
					if (origin.Matches(GameLocation.Hand)) {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, this.Actor, GameLocation.Discard);
						Match.RemoveCenterCard(card);
						Actor.AddDiscardedCard(card);
					} else if (IsBattleCardAgainstActor() && !DidPlayerRansomLord(card)) {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, this.Actor, GameLocation.Discard);
						Match.RemoveCenterCard(card);
						Actor.AddDiscardedCard(card);
					} else if (DoesAttackDissolveFief((IFief)origin.WrappedLocation) || DoesRansomDissolveFief((IFief)origin.WrappedLocation)) {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, this.Actor, GameLocation.Discard);
						Match.RemoveCenterCard(card);
						Actor.AddDiscardedCard(card);
					} else {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, this.Actor, origin);
						Match.RemoveCenterCard(card);
						((IFief)origin.WrappedLocation).SetLord(card);
					}
				} else if (card.Type.IsArmyLeaderAnchorType()) {
					// A damaged leader other than the King goes to the discard of the player
					// owning its deck, its slotted armies are recorded as killed, and its
					// container is dissolved and removed from the actor; an undamaged leader, or
					// any King, is set back as its container's anchor.
					if (killedCard && card.Type != CardType.King) {
						IPlayer player = this.Match.PlayerWithDeck(card.Deck);
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, player, GameLocation.Discard);
						Match.RemoveCenterCard(card);
						player.AddDiscardedCard(card);
						foreach (ICard tmpCard in new List<ICard>(((IArmyLeader)origin.WrappedLocation).SlottedArmies)) {
							this.Manifest.AddCardTransfer(tmpCard, this.Actor, origin.WrappedLocation, null, GameLocation.Kill);
						}
						this.Manifest.AddDissolvedContainers(this.Actor, origin.WrappedLocation);
						Actor.RemoveArmyLeader((IArmyLeader)origin.WrappedLocation);
					} else {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, Actor, origin.WrappedLocation);
						Match.RemoveCenterCard(card);
						((IArmyLeader)origin.WrappedLocation).SetAnchor(card);
					}
				} else if (card.Type.IsArmyCardType()) {
					// Killed armies go to the kill location; survivors return to the army pool or
					// their leader, except that when that leader's mercenary took damage the army
					// is killed as well.
					if (killedCard) {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, GameLocation.Kill);
						Match.RemoveCenterCard(card);
					} else if (origin.Matches(GameLocation.ArmyPool)) {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, this.Actor, GameLocation.ArmyPool);
						Match.RemoveCenterCard(card);
						Actor.AddArmyCard(card);
					} else if (DoesAttackDissolveArmyLeader((IArmyLeader)origin.WrappedLocation)) {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, GameLocation.Kill);
						Match.RemoveCenterCard(card);
					} else {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, this.Actor, origin.WrappedLocation);
						Match.RemoveCenterCard(card);
						((IArmyLeader)origin.WrappedLocation).SlotArmy(card);
					}
				} else if (card.Type.IsVikingCardType()) {
					// Surviving vikings go to the vikings player's army pool, whichever side they
					// fought on.
					if (killedCard) {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, GameLocation.Kill);
						Match.RemoveCenterCard(card);
					} else {
						this.Manifest.AddCardTransfer(card, null, GameLocation.AttackCenter, Match.VikingsPlayer, GameLocation.ArmyPool);
						Match.RemoveCenterCard(card);
						Match.VikingsPlayer.AddArmyCard(card);
					}
				}
			}
		}
		
		private void PerformActionWithTowers ()
		{		
			// Only the defender of a tower attack loses towers, and each tower with positive
			// damage is discarded.
			if (!IsAttackerDamageAssignment && this.AttackAction.Type == ActionType.AttackTowers) {
				// Iterates over a copy because RemoveTowerCard is called inside the loop.
				foreach (ICard card in new List<ICard>(Actor.Towers)) {
					bool killedCard = (DamageAssignment.DamageForCard(card) > 0);
					if (killedCard) {
						this.Manifest.AddCardTransfer(card, this.Actor, GameLocation.Towers, GameLocation.Discard);
						Actor.RemoveTowerCard(card);
						Actor.AddDiscardedCard(card);
					}
				}
			}
		}
		
		private void PerformActionWithStructuresAndProperty ()
		{
			// Computed once, before any fief is changed, so every fief in this pass sees the same
			// answer.
			bool canClaimSpoils = CanOpponentClaimSpoils();
			// Iterates over a copy since RemoveFief is called inside the loop; a removed fief's
			// anchor, properties and lord are still processed below.
			foreach (IFief fief in new List<IFief>(Actor.Fiefs)) {
				bool attackDissolved = DoesAttackDissolveFief(fief);
				bool ransomDissolved = DoesRansomDissolveFief(fief);
				if (attackDissolved || ransomDissolved) {
					this.Manifest.AddDissolvedContainers(Actor, fief);
					Actor.RemoveFief(fief);
				}
				if (fief.Anchor != null) {
					// A ransomed anchor always goes to the center; an anchor destroyed by damage
					// goes to the center as spoils when spoils can be claimed, otherwise to its
					// deck owner's discard; any other anchor stays put.
					if (AttackAction.RansomSpoils.Contains(fief.Anchor)) {
						this.Manifest.AddCardTransfer(fief.Anchor, Actor, fief, null, GameLocation.AttackCenter);
						Match.AddCenterCard(fief.Anchor);
					} else if (attackDissolved) {
						if (canClaimSpoils) {
							this.Manifest.AddCardTransfer(fief.Anchor, Actor, fief, null, GameLocation.AttackCenter);
							Match.AddCenterCard(fief.Anchor);
							AttackAction.AddSpoils(fief.Anchor);
						} else {
							IPlayer player = this.Match.PlayerWithDeck(fief.Anchor.Deck);
							this.Manifest.AddCardTransfer(fief.Anchor, Actor, fief, player, GameLocation.Discard);
							player.AddDiscardedCard(fief.Anchor);
						}
					}
				}
				// Ransomed properties go to the center; a damaged property, or any property of a
				// dissolved fief, becomes spoils only when spoils can be claimed and the loss came
				// from damage or attack dissolution, so a property lost to ransom dissolution
				// alone goes to its owner's discard.
				foreach (ICard card in new List<ICard>(fief.Properties)) {
					if (AttackAction.RansomSpoils.Contains(card)) {
						this.Manifest.AddCardTransfer(card, Actor, fief, null, GameLocation.AttackCenter);
						Match.AddCenterCard(card);
						fief.RemoveProperty(card);
					} else if (DamageAssignment.DamageForCard(card) > 0 || attackDissolved || ransomDissolved) {
						if (canClaimSpoils && (DamageAssignment.DamageForCard(card) > 0 || attackDissolved)) {
							this.Manifest.AddCardTransfer(card, Actor, fief, null, GameLocation.AttackCenter);
							Match.AddCenterCard(card);
							AttackAction.AddSpoils(card);
						} else {
							IPlayer player = this.Match.PlayerWithDeck(card.Deck);
							this.Manifest.AddCardTransfer(card, Actor, fief, player, GameLocation.Discard);
							player.AddDiscardedCard(card);
						}
						fief.RemoveProperty(card);
					}
				}
				// The lord of a dissolved fief is added to the actor's discard.
				if (fief.Lord != null) {
					if (attackDissolved || ransomDissolved) {
						this.Manifest.AddCardTransfer(fief.Lord, Actor, fief, GameLocation.Discard);
						Actor.AddDiscardedCard(fief.Lord);
					}
				}
			}
		}
		
		/// <summary>
		/// True when the battle outcome favours the other side: a defender win on the attacker's
		/// pass, or an attack win on the defender's pass.
		/// </summary>
		private bool IsBattleCardAgainstActor()
		{
			if (this.IsAttackerDamageAssignment && this.AttackAction.BattleOutcome == CardType.BattleDefenderWins) {
				return true;
			} else if (!this.IsAttackerDamageAssignment && this.AttackAction.BattleOutcome == CardType.BattleAttackWins) {
				return true;
			}			
			return false;
		}
		
		/// <summary>
		/// Spoils are possible only on the defender's pass, only when there was no battle card or
		/// the defender did not win it, and only if the attack force can steal at least one
		/// property.
		/// </summary>
		private bool CanOpponentClaimSpoils ()
		{
			if (IsAttackerDamageAssignment == false) {
				if (this.AttackAction.BattleCard == null || this.AttackAction.BattleOutcome != CardType.BattleDefenderWins) {
					return (this.AttackAction.AttackForce.NumberOfPropertiesForceCanSteal() > 0);
				}
			}
			return false;
		}
		
		private bool DoesAttackDissolveFief (IFief fief)
		{
			// Compares the anchor's damage to its type's hit points: with 2 hit points, 2 damage
			// dissolves the fief and 1 does not; a fief with no anchor throws here.
			return (DamageAssignment.DamageForCard(fief.Anchor) >= fief.Anchor.Type.TypeHitPoints());
		}
		
		private bool DoesRansomDissolveFief (IFief fief)
		{
			// A fief is dissolved by ransom when its anchor is among the parent attack's ransom
			// spoils.
			return (fief != null && fief.Anchor != null && AttackAction.RansomSpoils.Contains(fief.Anchor));
		}
		
		/// <summary>
		/// The leader dissolves when the first mercenary from it in this side's force took at least
		/// one damage; a null leader or no such mercenary means it stays.
		/// </summary>
		private bool DoesAttackDissolveArmyLeader (IArmyLeader armyLeader)
		{
			if (armyLeader == null) {
				return false;
			}
			
			foreach (CardOriginPair pair in BlockingForceCardOriginPairs()) {
				if (armyLeader.Equals(pair.Origin.WrappedLocation) && pair.Card.Type == CardType.Mercenary) {
					return (DamageAssignment.DamageForCard(pair.Card) >= 1);
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// With no fiefs left, a kill action is created and performed at once as this action's side
		/// effect; its GUID is this action's GUID with "_k" appended, and it is marked performed.
		/// </summary>
		private void KillPlayerIfNecessary ()
		{
			if(this.Actor.Fiefs.Count == 0) {
				SideEffectAction = new KillPlayersAction(this.Match, this.Actor, DeathType.LostFiefs);
				((OrtusAction)SideEffectAction).GUID = this.GUID + "_k";
				
				SideEffectAction.PerformAction();
				SideEffectAction.HasPerformedAction = true;
			}
		}
		#endregion
		
		#region static
		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, IAttackAction parentAction, bool isAttacker)
		{
			List<IOrtusAction> actions = new List<IOrtusAction>();

			if (CanPerformAction(match, actor, parentAction, isAttacker)) {
				actions.Add(new MilitaryDamageAssignmentAction(match, actor, parentAction, isAttacker));
			}
			
			return actions;
		}
		
		/// <summary>
		/// The attacker may resolve only in the attack damage state and the defender only in the
		/// defense damage state, and the actor must be the parent's attacker or target to match the
		/// flag.
		/// </summary>
		public static bool CanPerformAction(IMatch match, IPlayer actor, IAttackAction parentAction, bool isAttacker)
		{
			if (match.CurrentTurn().CurrentTurnState == TurnState.BattleAttackDamageResolution && actor.Equals(parentAction.Actor) && isAttacker) {
				return true;
			} else if (match.CurrentTurn().CurrentTurnState == TurnState.BattleDefenseDamageResolution && actor.Equals(parentAction.TargetPlayer) && !isAttacker) {
				return true;
			}
			return false;
		}
		#endregion
		
		/// <summary>
		/// Lists towers destroyed in a tower attack, taken from DamageAssignment's blocking force
		/// pairs whose origin is Towers and whose damage is positive; empty on the attacker's pass
		/// or for other attack types.
		/// </summary>
		public List<ICard> DestroyedTowers ()
		{
			List<ICard> destroyedTowers = new List<ICard>();
			
			if (AttackAction.Type != ActionType.AttackTowers || IsAttackerDamageAssignment) {
				return destroyedTowers;
			}
			
			if (DamageAssignment.BlockingForce() != null) {
				foreach (CardOriginPair pair in DamageAssignment.BlockingForce().CardOriginPairs) {
					if (pair.Origin.Matches(GameLocation.Towers) && DamageAssignment.DamageForCard(pair.Card) > 0) {
						destroyedTowers.Add(pair.Card);
					}
				}
			}
			
			return destroyedTowers;
		}
	}
}
