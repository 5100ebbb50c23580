/// <summary>
/// Data holder describing one panel stack transition, pairing the outgoing panel and the incoming
/// panel with the transition type used between them.
/// </summary>
public class PanelControllerStackTransition
{
	public PanelControllerTransitionType TransitionType {get;set;}

	public PanelControllerBehavior PreviousController { get; set; }

	public PanelControllerBehavior NextController { get; set; }

	public PanelControllerStackTransition (PanelControllerTransitionType type, PanelControllerBehavior previous, PanelControllerBehavior next)
	{
		this.TransitionType = type;
		this.PreviousController = previous;
		this.NextController = next;
	}
}
