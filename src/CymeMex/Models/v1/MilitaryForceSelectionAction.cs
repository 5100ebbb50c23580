/*
 * Lets the attacker or defender of an attack choose the force they fight with, and musters it when
 * performed. The constructor gives the attack side of a viking attack a viking force prefilled
 * from the army hand, and every other case a dukedom force for the actor; the selection is filled
 * in on SelectedMilitaryForce before PerformAction calls MusterForces. The static CanPerformAction
 * ties each side to its own waiting turn state, and the copy constructor and LinkWithMatch rebind
 * the parent and the force to a target match.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	public class MilitaryForceSelectionAction : OrtusAction, IOrtusAction, ISubAction, IGloballyIdentifiable, IMatchLinkable, IMinimizable, IModelArchivable
	{
		/// <summary>
		/// The chosen force; its concrete type decides which constructor the copy constructor uses.
		/// </summary>
		public IMilitaryForce SelectedMilitaryForce;
		
		public MilitaryForceSelectionAction (IMatch match, IPlayer actor, IAttackAction parentAction, bool isAttackForce) : base(match, actor, ActionType.AttackForceSelection)
		{
			ParentAction = parentAction;
			IsAttackForce = isAttackForce;
			
			// For a viking attack the attacking force belongs to the vikings player rather than
			// the actor, and starts with the vikings' army hand cards.
			if (this.AttackAction.IsVikingAttack && isAttackForce) {
				VikingMilitaryForce force = new VikingMilitaryForce(match, match.VikingsPlayer);
				force.AddVikingCardsFromArmyHand();
				SelectedMilitaryForce = force;
			} else {
				SelectedMilitaryForce = new DukedomMilitaryForce(match, actor);
			}
		}
		
		public MilitaryForceSelectionAction (IMatch match, MilitaryForceSelectionAction other) : base(match, other)
		{
			// Resolves the parent by GUID among the target match's current-turn actions; null if
			// none matches.
			ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
			IsAttackForce = other.IsAttackForce;
			// Any force that is not a VikingMilitaryForce is cast to DukedomMilitaryForce for
			// copying.
			if (other.SelectedMilitaryForce is VikingMilitaryForce) {
				SelectedMilitaryForce = new VikingMilitaryForce(match, (VikingMilitaryForce)other.SelectedMilitaryForce);
			} else {
				SelectedMilitaryForce = new DukedomMilitaryForce(match, (DukedomMilitaryForce)other.SelectedMilitaryForce);
			}
		}
		
		public MilitaryForceSelectionAction (ModelArchive archive) : base(archive)
		{
		}
		
		#region state
		public IParentAction ParentAction { get; set; }
		public bool IsAttackForce { get; set; }
		
		public IAttackAction AttackAction {
			get {
				return (IAttackAction)ParentAction;
			}
		}
		#endregion
		
		#region Encodable
		public override void EncodeWithArchive (ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			archive.EncodeBoolForKey("i", IsAttackForce);
			// Keys "i", "f" and "a" must match the ones read in DecodeWithArchive.
			archive.EncodeEncodableModelForKey("f", SelectedMilitaryForce);
			archive.EncodeEncodableModelForKey("a", ParentAction);
		}
		
		public override void DecodeWithArchive (ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			IsAttackForce = archive.DecodeBoolForKey("i");
			SelectedMilitaryForce = (IMilitaryForce)archive.DecodeEncodableModelForKey("f");
			ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
		}
		#endregion
		
		#region IMatchLinkable
		public override void LinkWithMatch (MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			ParentAction = (IParentAction)linker.FindAction(this.ParentAction);
			// The force links its own card references to the match.
			SelectedMilitaryForce.LinkWithMatch(linker);
		}
		#endregion
		
		#region IOrtusAction impl
		public override bool CanPerformAction ()
		{
			return CanPerformAction(this.Match, this.Actor, this.AttackAction, this.IsAttackForce);
		}

		public override void PerformAction ()
		{
			// Mustering is the only effect, so the force's contents must be chosen before this
			// runs.
			SelectedMilitaryForce.MusterForces();
		}
		#endregion
		
		#region static
		/// <summary>
		/// Returns an empty list or a list holding one freshly built selection.
		/// </summary>
		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, IAttackAction parentAction, bool isAttackAction)
		{
			List<IOrtusAction> actions = new List<IOrtusAction>();

			if (CanPerformAction(match, actor, parentAction, isAttackAction)) {
				actions.Add(new MilitaryForceSelectionAction(match, actor, parentAction, isAttackAction));
			}
			
			return actions;
		}
		
		/// <summary>
		/// The attacker selects only while waiting for the attack force and the defender only while
		/// waiting for the defense force, and the flag must agree with which player the actor is.
		/// </summary>
		public static bool CanPerformAction(IMatch match, IPlayer actor, IAttackAction parentAction, bool isAttackForce)
		{
			if (match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackForceSelection && actor.Equals(parentAction.Actor) && isAttackForce) {
				return true;
			} else if (match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForDefenseForceSelection && actor.Equals(parentAction.TargetPlayer) && !isAttackForce) {
				return true;
			}
			return false;
		}
		#endregion
	}
}
