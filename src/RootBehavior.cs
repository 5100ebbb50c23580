/*
 * Two interfaces describe a stack of panel controllers and the listener it reports to.
 * IRootBehavior exposes the stack as a list with a top element. It offers push, pop, replace and
 * pop-to operations, each taking a transition type. IsBlocking reports touch blocking, and the
 * delegate hears when blocking starts and stops, before and after a panel is shown, and when the
 * background is tapped.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IRootBehavior
{
	IRootBehaviorDelegate Delegate { get; set; }
	GameObject AttachedObject { get; }
	bool IsBlocking { get; }
	List<PanelControllerBehavior> PanelControllers { get; }
	PanelControllerBehavior TopPanelController { get; }

	/// <summary>
	/// Replaces only the topmost controller, unlike ReplacePanelControllers, which takes a whole
	/// replacement list.
	/// </summary>
	void ReplaceTopPanelController(
		PanelControllerBehavior replacementPanelController,
		PanelControllerTransitionType transitionType);

	/// <summary>
	/// The first argument names the controller above which panels are replaced; the second is the
	/// controller put in their place.
	/// </summary>
	void ReplacePanelsAbovePanelController(
		PanelControllerBehavior replaceAbovePanelController,
		PanelControllerBehavior replacementPanelController,
		PanelControllerTransitionType transitionType);

	void ReplacePanelControllers(
		List<PanelControllerBehavior> replacementPanelControllers,
		PanelControllerTransitionType transitionType);

	/// <summary>
	/// This is the only operation with a default transition, Left.
	/// </summary>
	void PushPanelController(
		PanelControllerBehavior panelController,
		PanelControllerTransitionType transitionType = PanelControllerTransitionType.Left);

	void PopToRootPanelController(
		PanelControllerTransitionType transitionType);

	void PopPanelController(
		PanelControllerTransitionType transitionType);

	/// <summary>
	/// shouldReplace chooses between pushing and replacing within this single delayed method;
	/// popping has its own delayed variant.
	/// </summary>
	void DelayedPushPanelController(
		PanelControllerBehavior panelController,
		PanelControllerTransitionType transitionType,
		bool shouldReplace);

	void DelayedPopPanelController(PanelControllerTransitionType transitionType);

	/// <summary>
	/// PopToPanel is overloaded to target either a controller instance or a controller type.
	/// </summary>
	void PopToPanel(
		PanelControllerBehavior destinationBehavior,
		PanelControllerTransitionType transitionType);

	void PopToPanel(
		System.Type destinationBehaviorType,
		PanelControllerTransitionType transitionType);
}

public interface IRootBehaviorDelegate {
	/// <summary>
	/// The Will and Did calls bracket the showing of one controller and receive the same transition
	/// type.
	/// </summary>
	void RootBehaviorWillShowPanelController(
		IRootBehavior rootBehavior,
		PanelControllerBehavior controller,
		PanelControllerTransitionType transitionType);

	void RootBehaviorDidShowPanelController(
		IRootBehavior rootBehavior,
		PanelControllerBehavior controller,
		PanelControllerTransitionType transitionType);

	/// <summary>
	/// The start and stop calls pair up around the period while the root behavior reports
	/// IsBlocking.
	/// </summary>
	void RootBehaviorDidStartBlockingTouches(IRootBehavior rootBehavior);

	void RootBehaviorDidStopBlockingTouches(IRootBehavior rootBehavior);

	void DidTapRootBehaviorBackground(IRootBehavior rootBehavior);
}
