/*
 * Base for the politics states. It reads the current turn's main action as an IPoliticsAction, and
 * the cast throws if the action is of another kind.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public abstract class PoliticsBaseUserInteractionState : BaseUserInteractionState {
    protected IPoliticsAction politicsAction;

    public PoliticsBaseUserInteractionState(UserInteractionBehaviour context) : base(context) {
        Context = context;
        politicsAction = (IPoliticsAction)context.Match.CurrentTurn().MainAction;
    }
}
