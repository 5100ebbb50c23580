/*
 * Builds tutorial actions from a live match: the delegate type describes a parameterless builder
 * of an AuthoritativeMatch, and the step context keeps the human and AI players that its methods
 * act for. Each damage method reads the current turn's main action as an attack, auto-fills the
 * required damage for one side and wraps it in a damage assignment action.
 */
using CymeMex.Models;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;

namespace CymeMex.Models.v1
{
    public partial class TutorialScriptFactory
    {
        public delegate AuthoritativeMatch CustomCreation();

        private sealed partial class ScriptedStepContext
        {
            internal IPlayer humanPlayer;
            internal IPlayer aiPlayer;

            internal IOrtusAction AssignHumanPlayerDamage(IMatch match)
            {
                // The as cast yields null when the current main action is not an AttackAction, and
                // that null is passed on unchanged.
                AttackAction attack = match.CurrentTurn().MainAction as AttackAction;
                DamageAssignment assignment = new DamageAssignment(humanPlayer, attack, true);
                assignment.AutoAssignRequiredDamage(false);
                return new MilitaryDamageAssignmentAction(match, humanPlayer, attack, true)
                {
                    DamageAssignment = assignment
                };
            }

            internal IOrtusAction AssignAiPlayerDamage(IMatch match)
            {
                AttackAction attack = match.CurrentTurn().MainAction as AttackAction;
                // The flag is false here and true for the human, so the two methods always fill
                // opposite sides of the same attack.
                DamageAssignment assignment = new DamageAssignment(aiPlayer, attack, false);
                assignment.AutoAssignRequiredDamage(false);
                return new MilitaryDamageAssignmentAction(match, aiPlayer, attack, false)
                {
                    DamageAssignment = assignment
                };
            }

            internal IOrtusAction ShowVictory(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "Victory!", "You have secured your Earldom from the pretender! You may yet become King of all the Angles and Saxons!", false);
            }
        }
    }
}
