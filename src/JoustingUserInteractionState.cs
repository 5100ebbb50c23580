/*
 * Base for the joust states. It binds ParentAction to the current turn's main action and throws
 * during construction when that action is not a JoustParentAction.
 */
using System;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class JoustingUserInteractionState : BaseUserInteractionState {

	public IJoustParentAction ParentAction { get; set; }

	public JoustingUserInteractionState(UserInteractionBehaviour context) : base(context) {
		IOrtusAction action = context.Match.CurrentTurn().MainAction;
		if (!(action is JoustParentAction)) {
			throw new Exception("trying to set something other than a JoustParentAction as the parent action to a Jousting User Interaction State.");
		}
		ParentAction = (JoustParentAction) action;
	}

	public override void SetUp() {

	}

	public override void TearDown() {

	}
}
