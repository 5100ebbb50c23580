/*
 * Offers the player who is the target of an attack the choice to resign the battle while the turn
 * waits for the defense force to be selected. PossibleActions adds the action only when the static
 * CanPerformAction passes. The copy, archive, encode, decode and link members keep ParentAction
 * pointing at the attack action of the match in use.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class ResignMilitaryBattleAction : OrtusAction, ISubAction
    {
        /// <summary>
        /// The constructor does not validate anything. The attack action is stored through the
        /// IParentAction-typed property.
        /// </summary>
        public ResignMilitaryBattleAction (IMatch match, IPlayer actor, IAttackAction parentAction) 
            : base(match, actor, ActionType.AttackResignBattle)
        {
            ParentAction = parentAction;
        }

        public ResignMilitaryBattleAction (IMatch match, ResignMilitaryBattleAction other)
            : base(match, other)
        {
            // The parent is resolved by GUID among the target match's current-turn actions, and
            // becomes null if it is not found there.
            ParentAction = match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID)) as IParentAction;
        }

        public ResignMilitaryBattleAction(ModelArchive archive)
            : base(archive)
        { }

        #region Public Propeties
        public IParentAction ParentAction { get; set; }
        #endregion

        public override void EncodeWithArchive (ModelArchive archive)
        {
            base.EncodeWithArchive(archive);

            // The key "a" must match DecodeWithArchive.
            archive.EncodeEncodableModelForKey("a", ParentAction);
        }

        public override void DecodeWithArchive (ModelArchive archive)
        {
            base.DecodeWithArchive(archive);

            ParentAction =  archive.DecodeEncodableModelForKey("a") as IParentAction;
        }

        public override void LinkWithMatch (MatchLinker linker)
        {
            base.LinkWithMatch(linker);

            // Replaces the decoded parent copy with the match's own action instance.
            ParentAction = linker.FindAction(ParentAction) as IParentAction;
        }

        public override bool CanPerformAction ()
        {
            return true;
        }

        public override void PerformAction()
        {
        }

        /// <summary>
        /// Returns a list with zero or one action.
        /// </summary>
        public static List<IOrtusAction> PossibleActions (IMatch match, IPlayer actor, IAttackAction parentAction)
        {
            List<IOrtusAction> actions = new List<IOrtusAction>();

            if (CanPerformAction(match, actor, parentAction))
            {
                actions.Add(new ResignMilitaryBattleAction(match, actor, parentAction));
            }

            return actions;
        }

        /// <summary>
        /// Only the attack's TargetPlayer, the defender, may resign, and only in
        /// BattleWaitingForDefenseForceSelection. Unlike the politics resign, this does not check
        /// whether the actor is the current player. A null parentAction throws.
        /// </summary>
        public static bool CanPerformAction (IMatch match, IPlayer actor, IAttackAction parentAction)
        {
            if (!parentAction.TargetPlayer.Equals(actor))
            {
                return false;
            }

            if (match.CurrentTurn().CurrentTurnState != TurnState.BattleWaitingForDefenseForceSelection)
            {
                return false;
            }

            return true;
        }
    }
}
