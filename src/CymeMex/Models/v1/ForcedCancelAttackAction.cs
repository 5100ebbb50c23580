/*
 * Lets the attacker cancel an attack. Performing it changes no state. It is legal only when the
 * parent is a concrete AttackAction, the actor is the one who started it, and no force-selection
 * step has yet been recorded under that attack.
 */
using CymeMex.Utilities.Shared;
using System;
using UnityEngine;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class ForcedCancelAttackAction : OrtusAction, ISubAction
    {
        public IParentAction ParentAction { get; set; }

        public ForcedCancelAttackAction(IMatch match, IPlayer actor, IAttackAction parentAction)
            : base(match, actor, ActionType.AttackCancel)
        {
            ParentAction = parentAction;
        }

        public ForcedCancelAttackAction(IMatch match, ForcedCancelAttackAction other)
            : base(match, other)
        {
            // The copy resolves its parent by GUID among the current turn's actions in the new
            // match rather than keeping other's reference.
            ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
        }

        public ForcedCancelAttackAction(ModelArchive archive) : base(archive)
        {
        }

        override public void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("a", ParentAction);
        }

        override public void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
        }

        override public Boolean CanPerformAction()
        {
            return CanPerformAction(Match, Actor, ParentAction);
        }

        static public Boolean CanPerformAction(IMatch match, IPlayer actor, IParentAction parentAction)
        {
            // This tests for the concrete AttackAction class, not the IAttackAction interface the
            // constructor accepts.
            if (!(parentAction is AttackAction))
                return false;
            if (!parentAction.Actor.Equals(actor))
                return false;
            // Once any sub-action of type AttackForceSelection has been added to the parent, the
            // attack can no longer be cancelled this way.
            if ((parentAction.SubActions.Any(x => x.Type.Equals(ActionType.AttackForceSelection))))
                return false;
            return true;
        }

        /// <summary>
        /// There is no state change here; the action's effect is limited to being accepted by
        /// CanPerformAction.
        /// </summary>
        override public void PerformAction()
        {
        }
    }
}
