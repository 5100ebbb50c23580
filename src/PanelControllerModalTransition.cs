/// <summary>
/// Data holder describing a modal panel transition: which panel is involved, which transition
/// animation to use, and whether the modal is being presented or dismissed.
/// </summary>
public class PanelControllerModalTransition
{
	public bool IsPresenting { get; set; }

	public PanelControllerTransitionType TransitionType { get; set; }

	public PanelControllerBehavior ModalController { get; set; }

	public PanelControllerModalTransition (PanelControllerTransitionType type, PanelControllerBehavior modal, bool isPresenting)
	{
		this.IsPresenting = isPresenting;
		this.TransitionType = type;
		this.ModalController = modal;
	}
}
