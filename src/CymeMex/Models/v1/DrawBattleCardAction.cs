/*
 * Handles the step of an attack where the attack's target player draws the top card of the shared
 * battle deck. The drawn card is stored on the parent attack as its battle card and is also placed
 * among the match's center cards. An instance is built fresh, copied into another match, or
 * decoded from an archive. A decoded instance holds a detached parent until LinkWithMatch swaps in
 * the match's own attack. The static CanPerformAction holds the legality rules, so callers can
 * test a move before building the action.
 */
using CymeMex.Utilities.Shared;
using System;
using UnityEngine;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class DrawBattleCardAction : OrtusAction, ISubAction
    {
        public IParentAction ParentAction { get; set; }

        /// <summary>
        /// The explicit cast throws InvalidCastException if ParentAction is not an IAttackAction,
        /// so a parent of any other kind fails on first use.
        /// </summary>
        public IAttackAction AttackAction { get { return (IAttackAction)ParentAction; } }

        public ICard DrawnCard { get; set; }
        public Boolean ChurchControllerExists { get; set; }

        public DrawBattleCardAction(IMatch match, IPlayer actor, IAttackAction parentAction)
            : base(match, actor, ActionType.AttackDrawBattleCard)
        {
            ParentAction = parentAction;
        }

        public DrawBattleCardAction(IMatch match, DrawBattleCardAction other)
            : base(match, other)
        {
            // The copy does not keep other's parent: it takes the current turn's action whose GUID
            // matches, so later writes reach the attack that lives in the target match.
            ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
            ChurchControllerExists = other.ChurchControllerExists;
        }

        public DrawBattleCardAction(ModelArchive archive) : base(archive)
        {
        }

        override public void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("a", ParentAction);
            archive.EncodeBoolForKey("cc", ChurchControllerExists);
        }

        override public void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
            ChurchControllerExists = archive.DecodeBoolForKey("cc");
        }

        override public void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            // The parent decoded under key "a" is a separate object; without this swap,
            // PerformAction would set BattleCard on a copy that the match never sees.
            ParentAction = (IParentAction)linker.FindAction(ParentAction);
        }

        override public Boolean CanPerformAction()
        {
            return CanPerformAction(Match, Actor, AttackAction);
        }

        override public void PerformAction()
        {
            // Setting BattleCard right after the pop also closes the action: once it is non-null,
            // CanPerformAction returns false, so a second draw for the same attack is refused.
            DrawnCard = Match.SharedBattleDeck.PopCard();
            AttackAction.BattleCard = DrawnCard;
            Match.AddCenterCard(DrawnCard);
        }

        static public Boolean CanPerformAction(IMatch match, IPlayer actor, IAttackAction parentAction)
        {
            // All three must hold: the turn is waiting for a battle card, the attack has none yet,
            // and the actor is the defending target player rather than the attacker.
            if (match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForBattleCard &&
                parentAction.BattleCard == null &&
                actor.Equals(parentAction.TargetPlayer))
            {
                return true;
            }
            return false;
        }
    }
}
