/*
 * Lets the current player, while holding the church, pick the battle's outcome by tapping one of
 * the target areas built from the possible ChurchDecidesAction choices. SetUp computes and shows
 * those targets, a tap on one commits that action, and TearDown hides the same list, so SetUp must
 * run before TearDown.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;

public class AttackChurchDecidesUserInteractionState : AttackBaseUserInteractionState
{
    /// <summary>
    /// Kept from SetUp so that TearDown hides exactly the targets that were shown. It is null until
    /// SetUp runs.
    /// </summary>
    protected List<IOrtusAction> possibleActions;

    public AttackChurchDecidesUserInteractionState(UserInteractionBehaviour context) : base(context)
    {
    }

    public override string TutorialText
    {
        get { return "You control the church! The fate of this battle lies in your hands. To side with the defender, resulting in a [990000][i]Defender Wins Battle Card[/i][-], tap the highlighted area around the defender's forces. If you have sworn allegiance to the attacker, tap the highlighted area around the attacker's forces, and the result of the battle will be [990000][i]Attacker Wins[/i][-]. If you wish to remain impartial, tap the center area and a [990000][i]Normal Battle[/i][-] will occur."; }
    }

    public override void SetUp()
    {
        // The choices are computed for the current player against the attack action held by the
        // base state.
        possibleActions = ChurchDecidesAction.PossibleActions(Context.Match, Context.Match.CurrentPlayer(), attackAction);
        GameBehavior.Instance.ShowTargetsForActions(possibleActions, 1f);
        SetStateLabelText("Select Victor", InGameFlourishState.Attack);
    }

    public override void TearDown()
    {
        GameBehavior.Instance.HideTargetsForActions(possibleActions, 1f);
        ClearStateLabelText();
    }

    /// <summary>
    /// Only a tap whose context is a ChurchDecidesAction commits anything. A tap on any other
    /// target, or one with no behavior or context, throws instead of being ignored.
    /// </summary>
    public override void DidTapTargetAreaBehavior(ITargetAreaBehavior behavior)
    {
        if (behavior != null && behavior.Context != null)
        {
            if (behavior.Context is ChurchDecidesAction)
            {
                ChurchDecidesAction action = (ChurchDecidesAction)behavior.Context;
                CommitAction(action);
            }
            else
            {
                throw new Exception("Unable to perform action with behavior: " + behavior.Context);
            }
        }
        else
        {
            throw new Exception("Unable to perform action with behavior: " + behavior);
        }
    }
}
