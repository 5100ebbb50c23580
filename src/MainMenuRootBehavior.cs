/*
 * Keeps a stack of panel controllers under one UI panel and animates each change of the top entry
 * as a slide between an outgoing controller and an incoming one. Each stack operation builds a
 * PanelControllerStackTransition. PrepareForStackTransition then places both panels and sends the
 * will-appear and will-disappear calls, BeginStackTransition starts the position tweens, and
 * FinishStackTransition sends the did-calls, destroys a departing controller that is no longer
 * listed and clears the transition. While a transition exists, most operations return early, and
 * the Delayed variants poll until it clears. Colliders on the background and foreground objects
 * block touches, and Update routes the Escape key to whichever overlay is showing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanel))]
public class MainMenuRootBehavior : MonoBehaviour, IRootBehavior {
	// so nothing changes, should not use this to compare time, maybe use after an event happens.
	private const float menuSlidingTime = 0.5f;
	/// <summary>
	/// Alpha that ShowBackgroundPanel fades the background sprite to; HideBackgroundPanel fades it
	/// back to 0.
	/// </summary>
	private const float backgroundPanelAlpha = 0.6f;

	// position of panels off screen, remember these are centered
	private const float offscreenDimensionX = 1250;
	/// <summary>
	/// Used with the horizontal offset by NextStartingPosition and PreviousFinishingPosition; for
	/// example, a Left push starts the new panel at (1250, 0, 0) and sends the old one to (-1250,
	/// 0, 0).
	/// </summary>
	private const float offscreenDimensionY = 800;
	
	/// <summary>
	/// Non-null only while a slide is in progress: each stack operation sets it and the end of
	/// FinishStackTransition clears it. The stack methods and WaitForCurrentTransition treat it as
	/// a busy flag.
	/// </summary>
	private PanelControllerStackTransition currentStackTransition;

	private UIPanel cachedPanel;
	/// <summary>
	/// Assigned in the Inspector; Start reads a UIPanel and the first child Collider from each, and
	/// the background sprite that gets faded is the first UISprite under backgroundObject.
	/// </summary>
	public GameObject backgroundObject;
	public GameObject foregroundObject;
	private UIPanel cachedBackgroundPanel;
	private UIPanel cachedForegroundPanel;
	/// <summary>
	/// Their enabled state is what IsBlocking reports; after Start turns them off, only
	/// UpdateBlocking changes them.
	/// </summary>
	private Collider cachedBackgroundCollider;
	private Collider cachedForegroundCollider;
	/// <summary>
	/// Remembers that Escape is already held, so Update handles one press per hold instead of one
	/// per frame.
	/// </summary>
	private bool backButtonDown = false;

	#region IRootBehavior implementation
	/// <summary>
	/// The stack, with the bottom at index 0 and the top at the last index; Awake creates it so it
	/// exists before Start runs.
	/// </summary>
	public List<PanelControllerBehavior> PanelControllers
	{
		get;
		internal set;
	}
	
	public IRootBehaviorDelegate Delegate
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gives SetUpMainMenu and SetUpJalvelorMessenger this component's GameObject to add child
	/// prefabs under.
	/// </summary>
	public GameObject AttachedObject
	{
		get { return gameObject; }
	}

	public static MainMenuRootBehavior Instance {
		get {
			// Resolved through a tag-based lookup each time it is read, rather than cached in a
			// field.
			return MonoBehaviourExtension.GetSingletonInstanceWithTag<MainMenuRootBehavior>("MainMenuRootBehavior", false, false);
		}
	}

    public bool IsShowing
    {
     	get {
            // True while the first UISprite under backgroundObject has any alpha, including
            // partway through a fade, or while any controller is on the stack.
            return backgroundObject.GetComponentInChildren<UISprite>().alpha != 0 || PanelControllers.Count != 0;
        }
    }
 
 	public bool IsBlocking
    {
     	get {
			// A missing collider counts as not blocking; either enabled collider is enough to
			// block.
			if (cachedBackgroundCollider != null && cachedBackgroundCollider.enabled) {
				return true;
			}
			if (cachedForegroundCollider != null && cachedForegroundCollider.enabled) {
				return true;
			}
			
			return false;
        }
    }
	
	
	/// <summary>
	/// Sets both colliders and notifies the delegate only when the overall state flips, by
	/// comparing IsBlocking before and after. For example, moving from (true, false) to (false,
	/// true) keeps IsBlocking true, so no delegate call is made.
	/// </summary>
	private void UpdateBlocking(bool blockBackground, bool blockForeground)
	{
		bool isCurrentlyBlocking = IsBlocking;

		if (cachedBackgroundCollider != null) {
			cachedBackgroundCollider.enabled = blockBackground;
		}

		if (cachedForegroundCollider != null) {
			cachedForegroundCollider.enabled = blockForeground;
		}
		
		bool willBeBlocking = IsBlocking;
		if (isCurrentlyBlocking != willBeBlocking) {
			if (willBeBlocking) {
				if (Delegate != null)
					Delegate.RootBehaviorDidStartBlockingTouches(this);
			} else {
				if (Delegate != null)
					Delegate.RootBehaviorDidStopBlockingTouches(this);
			}
		}
	}

	#endregion
	void Awake() {
		PanelControllers = new List<PanelControllerBehavior>();
	}

	// Use this for initialization
	void Start () {
		// link to our panel so we can enable/disable it
		cachedPanel = GetComponent<UIPanel>();
		// Draw order puts the background panel (-1) below this panel (0) and the foreground panel
		// (999) above it.
		cachedPanel.depth = 0;
		
		cachedBackgroundPanel = backgroundObject.GetComponent<UIPanel>();
		cachedBackgroundPanel.depth = -1;
		cachedBackgroundCollider = backgroundObject.GetComponentInChildren<Collider>();
		// Both colliders start disabled, so touches pass through until a transition or
		// UpdateBlockingBackground turns them on.
		cachedBackgroundCollider.enabled = false;
		
		cachedForegroundPanel = foregroundObject.GetComponent<UIPanel>();
		cachedForegroundPanel.depth = 999;
		cachedForegroundCollider = foregroundObject.GetComponentInChildren<Collider>();
		cachedForegroundCollider.enabled = false;

		SetUpJalvelorMessenger ();
	}

	/// <summary>
	/// CampaignMap pushes a new campaign panel onto the stack. The lobby-type states instead keep
	/// the current bottom controller, which needs a non-empty stack, add a choose-opponents panel,
	/// and for every listed state except ChooseOpponent add one state-specific panel. The whole
	/// stack is then swapped in a single Left transition. Any other state does nothing.
	/// </summary>
	public void SetUpMainMenu(MainMenuState state){
		if (state == MainMenuState.CampaignMap) {			
			GameObject campaignPanel = AttachedObject.AddChild("MainMenuPrefabs/CampaignMenuPanel");
			
			// Pushed on top of whatever is already on the stack, not swapped in.
			PushPanelController(campaignPanel.GetComponent<PanelControllerBehavior>(), PanelControllerTransitionType.Left);
		}
		else if (state == MainMenuState.OfflineLobby || state == MainMenuState.OnlineLobby || state == MainMenuState.ChooseOpponent || state == MainMenuState.OfflineGameLobby || state == MainMenuState.Matchmaking) {
			List<PanelControllerBehavior> newPanelControllers = new List<PanelControllerBehavior>();
			
			newPanelControllers.Add(PanelControllers[0]);
			
			GameObject panelController = AttachedObject.AddChild("MainMenuPrefabs/ChooseOpponentsMenuPanel");
			newPanelControllers.Add(panelController.GetComponent<PanelControllerBehavior>());
			if (state == MainMenuState.OfflineLobby) {
				panelController = AttachedObject.AddChild("MainMenuPrefabs/SelectGameMenuPanel");
				newPanelControllers.Add(panelController.GetComponent<PanelControllerBehavior>());
			} else if (state == MainMenuState.OnlineLobby) {
				panelController = AttachedObject.AddChild("MainMenuPrefabs/PlayOnlineMenuPanel");
				newPanelControllers.Add(panelController.GetComponent<PanelControllerBehavior>());
			} else if (state == MainMenuState.OfflineGameLobby) {
				// The offline game lobby comes from its own factory, which is given this root, and
				// not from a prefab path.
				GameLobbyMenuBehavior gameLobbyMenuBehavior = GameLobbyMenuBehavior.CreateOfflineGameLobbyMenu(this);				
				newPanelControllers.Add(gameLobbyMenuBehavior);
			} else if (state == MainMenuState.Matchmaking) {
				panelController = AttachedObject.AddChild("MainMenuPrefabs/MatchmakingMenuPanel");
				newPanelControllers.Add(panelController.GetComponent<PanelControllerBehavior>());
			}

			
			// ReplacePanelControllers throws if a transition is running, so this branch has to run
			// while the stack is idle.
			ReplacePanelControllers(newPanelControllers, PanelControllerTransitionType.Left);
		}
	}

	/// <summary>
	/// Reuses an existing messenger by reparenting it under this object, or otherwise instantiates
	/// the prefab. It is shown only when the user is logged in and the upgraded-privilege flag is
	/// set.
	/// </summary>
	public void SetUpJalvelorMessenger(){
		if (OrtusMessengerBehavior.Instance == null) {
			AttachedObject.AddChild ("JalvelorMessengerPrefabs/JalvelorMessengerPrefab").GetComponent<OrtusMessengerBehavior> ();
		} else {
			OrtusMessengerBehavior.Instance.transform.SetParent (AttachedObject.transform);
		}

		if (CymeMexSettings.Instance.IsLoggedIn && CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled) {
			OrtusMessengerBehavior.Instance.ShowMessenger ();
		}
	}

	public void DidTapBackgroundPanel()
	{
		// A background tap is dropped when no delegate is set.
		if (Delegate != null) {
			Delegate.DidTapRootBehaviorBackground(this);
		}		
	}
	
	// manage the stack
	// CONTROL THROUGH THESE FUNCTIONS, DON'T SET THE PROPERTY
	#region Panel Controller stack manipulation
	
	public PanelControllerBehavior TopPanelController {
		// Null on an empty stack; PopToPanel, Update and the replace methods compare against this
		// value.
		get { return PanelControllers.Count > 0 ? PanelControllers[PanelControllers.Count - 1] : null;  }	
	}

	// swaps the top panel for the one given
	public void ReplaceTopPanelController(PanelControllerBehavior panelController, PanelControllerTransitionType transitionType) 
	{
		
		// Ignored during a transition. Removes the current top and appends the given controller,
		// then slides between the two. The old top is no longer listed, so FinishStackTransition
		// destroys it. Passing the current top removes it, re-adds it and starts no transition.
		if (currentStackTransition != null) {
			return;
		}
		PanelControllerBehavior oldTopPanelController = TopPanelController;
		PanelControllerBehavior newTopPanelController = panelController;
		
		// On an empty stack Remove(null) finds nothing, and the new controller becomes the only
		// entry.
		PanelControllers.Remove(oldTopPanelController);
		PanelControllers.Add(panelController);
		// set up transition
		
		if (oldTopPanelController != newTopPanelController) {
			if (oldTopPanelController != null || newTopPanelController != null) {	// not have null -> null transition
				currentStackTransition = new PanelControllerStackTransition(transitionType, 
			    	                                                        oldTopPanelController, 
			        	                                                    newTopPanelController);
			
				PrepareForStackTransition();
				BeginStackTransition();	
			}
		}
	}
	
	// Pop all the panels above a given one down to that panel, and replace the last with a new one
	// this may have an issue if you replace a stacked element with a new one and use this function
	public void ReplacePanelsAbovePanelController(PanelControllerBehavior replaceAbovePanelController, PanelControllerBehavior replacementPanelController, PanelControllerTransitionType transitionType)
	{
		// Copies the stack from the bottom up to and including the given controller, then appends
		// the replacement. For example, [A,B,C,D] with A given and E as the replacement becomes
		// [A,E]. If the given controller is absent, the loop never breaks and the result is
		// [A,B,C,D,E].
		List<PanelControllerBehavior> newStack = new List<PanelControllerBehavior>();
		foreach (PanelControllerBehavior panelController in PanelControllers) {
			newStack.Add(panelController);
			if (panelController == replaceAbovePanelController) {
				break;
			}
		}
		newStack.Add(replacementPanelController);
		ReplacePanelControllers(newStack, transitionType);
	}
	
	// replace the current list with an entirely new list
	public void ReplacePanelControllers(List<PanelControllerBehavior> replacementPanelControllers, PanelControllerTransitionType transitionType = PanelControllerTransitionType.Left)
	{
		// This throws during a transition, unlike the push and pop methods, which return quietly.
		if (currentStackTransition != null) {
			throw new System.Exception("Unable to replace stack when already transitioning.");
		}
		PanelControllerBehavior currentTopPanelController = TopPanelController;
		// The last element of the argument is the controller that slides in.
		PanelControllerBehavior newTopPanelController = replacementPanelControllers.GetLast ();
		
		
		// unhook all the current controllers
		for (int i = 0; i < PanelControllers.Count - 1; i++) {
			PanelControllerBehavior panelController = PanelControllers[i];
			if (!replacementPanelControllers.Contains(panelController) && panelController != currentTopPanelController) {
				NGUITools.Destroy(panelController.gameObject);
			}
		}
		
		// hook all the new controllers
		for (int i = 0; i < replacementPanelControllers.Count - 1; i++) {
			PanelControllerBehavior panelController = replacementPanelControllers[i];
			if (!PanelControllers.Contains(panelController) && !(panelController == currentTopPanelController) && !(panelController == newTopPanelController)) {
				panelController.transform.parent = this.transform;
				panelController.transform.localPosition = Vector3.zero;
				panelController.transform.localRotation = Quaternion.identity;
				panelController.gameObject.SetActive(false);
				panelController.RootBehavior = this;
			}
		}
		
		PanelControllers.Clear();
		PanelControllers.AddRange(replacementPanelControllers);
		
		// set up transition
		if (currentTopPanelController != newTopPanelController) { // not equal
			if (currentTopPanelController != null || newTopPanelController != null) {	// not have null -> null transition
				currentStackTransition = new PanelControllerStackTransition(transitionType, 
			    	                                                        currentTopPanelController, 
			        	                                                    newTopPanelController);
			
				PrepareForStackTransition();
				BeginStackTransition();	
			}
		}
	}

	/* --------------------- DELAYED ------------------- */
	public void DelayedPushPanelController(PanelControllerBehavior panelController, PanelControllerTransitionType transitionType, bool shouldReplace)
	{
		// Runs the push on a coroutine once the current slide ends; with shouldReplace the pushed
		// controller becomes the whole stack.
		StartCoroutine(WaitForCurrentTransition(panelController, transitionType, true, shouldReplace));
	}
			
	public void DelayedPopPanelController(PanelControllerTransitionType transitionType)
	{
		// Pop counterpart of DelayedPushPanelController; the null controller is never read because
		// isPush is false.
		StartCoroutine(WaitForCurrentTransition(null, transitionType, false, false));
	}
		
	private IEnumerator WaitForCurrentTransition(PanelControllerBehavior panelController, PanelControllerTransitionType transitionType, bool isPush, bool shouldReplace)
	{
		// Polls once per frame; with no transition running, the operation runs in the same frame
		// the coroutine starts.
		while (currentStackTransition != null) {
			yield return null;
		}
		
		if (isPush) {
			if (shouldReplace) {
				ReplacePanelControllers(new List<PanelControllerBehavior>{ panelController }, transitionType);
			} else {
				PushPanelController(panelController, transitionType);
			}
		} else {
			PopPanelController(transitionType);
		}
		

	}	
	
	
	/* --------------- IMMEDIATE ACTION --------------------- */

	// pushes a given panel controller
	public void PushPanelController(PanelControllerBehavior panelController, PanelControllerTransitionType transitionType)
	{
		// Ignored while a transition runs or when the controller is already listed; a null
		// controller throws. The old top stays in the stack, so FinishStackTransition only
		// deactivates it and does not destroy it. On an empty stack there is no outgoing panel.
		if (currentStackTransition != null) {
			return;		
		}
		if (panelController == null) {
			throw new Exception("You cannot push a null panelController");
		}
		if (PanelControllers.Contains(panelController)) {
			// hold up, don't allow a controller to be added twice
			return;
		}
		
		currentStackTransition = new PanelControllerStackTransition(transitionType, 
		                                                            null, 
		                                                            panelController);

		// the one we're pushing meets the description for the "next panel controller"
		if (PanelControllers.Count > 0) {
			currentStackTransition.PreviousController = PanelControllers[PanelControllers.Count - 1];
		}
		PanelControllers.Add(currentStackTransition.NextController);
		
		PrepareForStackTransition();
		BeginStackTransition();
		
	}
	
	// pop the stack all the way down to the first element
	public void PopToRootPanelController(PanelControllerTransitionType transitionType)
	{
		// With fewer than two entries there is nothing above the root. Otherwise this hands the
		// bottom entry to PopToPanel.
		if (currentStackTransition != null) {
			return;		
		}
		if (PanelControllers.Count < 2) {
			return;
		}
		PopToPanel(PanelControllers[0], transitionType);
	}
	
	// pop the stack, sliding off all panel controllers upwards
	public void PopPanelControllerStack(PanelControllerTransitionType transitionType)
	{
		// Empties the stack and slides only the top entry off, with no incoming panel.
		// FinishStackTransition destroys that panel and turns off both blockers because nothing
		// arrives.
		if (currentStackTransition != null) {
			return;		
		}
		if (PanelControllers.Count < 1) {
			return;
		}
		currentStackTransition = new PanelControllerStackTransition(transitionType, 
		                                                                 	PanelControllers[PanelControllers.Count - 1], 
		                                                                 	null);
		PanelControllers.Clear();
		PrepareForStackTransition();
		BeginStackTransition();
	}
	
	// pop the top element of the stack
	public void PopPanelController(PanelControllerTransitionType transitionType = PanelControllerTransitionType.Right)
	{
		// Slides off the top and reveals the entry below it, if there is one. For example, [A,B,C]
		// becomes [A,B] with C outgoing and B incoming, and C is destroyed at the end because it
		// is no longer listed. Popping the last entry leaves an empty stack.
		if (currentStackTransition != null) {
			return;		
		}
		if (PanelControllers.Count < 1) {
			return;
		}
		
		// used for next animation so that we can unhook the top one from the scene
		currentStackTransition = new PanelControllerStackTransition(transitionType, 
		                                                                 PanelControllers[PanelControllers.Count - 1], 
		                                                                 null);
		if (PanelControllers.Count > 1) {
			currentStackTransition.NextController = PanelControllers[PanelControllers.Count - 2];
		}
		PanelControllers.Remove(currentStackTransition.PreviousController);
		
		PrepareForStackTransition();
		BeginStackTransition();
		
	}
	
	// returns the topmost element in the stack of a given type
	// pops down all elements above it & itself
	// if the element doesn't exist, throw error, there should never be a case
	public void PopToPanel(Type destinationBehaviorType, PanelControllerTransitionType transitionType)
	{
		// The scan does not stop at the first match, so the last match, the one nearest the top,
		// wins. Types must match exactly by GetType, so a subclass does not match. Throws when
		// nothing matches.
		PanelControllerBehavior destinationBehavior = null;
		bool foundPanel = false;
		
		foreach (PanelControllerBehavior panelController in PanelControllers) {
			if (panelController.GetType() == destinationBehaviorType) {
				foundPanel = true;
				destinationBehavior = panelController;
			}
		}
		
		if (!foundPanel) {
			throw new System.Exception("tried to pop to a panel type that doesn't exist in stack!");
		}
		
		PopToPanel(destinationBehavior, transitionType);
	}
	
	// pops down to the given panel, throws if it is not in the stack
	// destroy the objects as they are removed - pop model cleanup is important
	public void PopToPanel(PanelControllerBehavior destinationBehavior, PanelControllerTransitionType transitionType) 
	{
		// Throws if the controller is not listed and does nothing if it is already the top.
		// Otherwise every entry between the top and the destination is destroyed without
		// animation, and the top is then popped so it slides off to reveal the destination. For
		// example, popping [A,B,C,D] to B destroys C, leaving [A,B,D], and the pop ends at [A,B].
		bool foundPanel = false;
		foreach (PanelControllerBehavior panelController in PanelControllers) {
			if (panelController == destinationBehavior) {
				foundPanel = true;
			}
		} // if we didn't find it...
		
		if (!foundPanel) {
			throw new System.Exception("tried to pop to a panel type that doesn't exist in stack!");
		}
		
		if (destinationBehavior == TopPanelController) {
			return;
		}
		
		List<PanelControllerBehavior> tempStack = new List<PanelControllerBehavior>(PanelControllers);
		tempStack.RemoveAt(tempStack.Count - 1);
		tempStack.Reverse();
		
		foreach (PanelControllerBehavior panelController in tempStack) {
			// done popping elements
			if (panelController == destinationBehavior) {
				break;	
			}
			// otherwise remove and pop from stack
			PanelControllers.Remove(panelController);
			Destroy(panelController.gameObject);
		}
		
		PopPanelController(transitionType);
	}
	
	
	#endregion
	
	// transitions 
	#region Panel Transitions
	// reset the panels positions
	private void PrepareForStackTransition()
	{
		// Every transition type except None is animated.
		bool animated = !(currentStackTransition.TransitionType == PanelControllerTransitionType.None);
		if (currentStackTransition.PreviousController != null) {
			// we have to call these first since the setup methods we use require the attached object to be here
			currentStackTransition.PreviousController.panelWillDisappear(animated);
			currentStackTransition.PreviousController.transform.localPosition = 
				PreviousStartingPosition(currentStackTransition.TransitionType);
		}
		
		// The incoming panel gets the delegate notice, is parented under this object, activated
		// and handed this root, and receives panelWillAppear before it is moved offscreen to its
		// starting point.
		if (currentStackTransition.NextController != null) {
			// tell the delegate what is coming
			if (Delegate != null)
				Delegate.RootBehaviorWillShowPanelController(this, 
				    										 currentStackTransition.NextController, 
				                                             currentStackTransition.TransitionType);
			currentStackTransition.NextController.transform.parent = transform;
			currentStackTransition.NextController.transform.localRotation = Quaternion.identity;
			currentStackTransition.NextController.gameObject.SetActive(true);
			
			currentStackTransition.NextController.RootBehavior = this;
			currentStackTransition.NextController.panelWillAppear(animated);	
			currentStackTransition.NextController.transform.localPosition = 
				NextStartingPosition(currentStackTransition.TransitionType);
		}
	}
	
	private void BeginStackTransition()
	{
		// Both colliders are switched on for the slide. Each present panel tweens over
		// menuSlidingTime on an ease-in-out curve, and FinishStackTransition is hooked to the
		// incoming panel's tween, or to the outgoing one's when nothing arrives. With None,
		// FinishStackTransition runs at once inside this call.
		bool animated = !(currentStackTransition.TransitionType == PanelControllerTransitionType.None);
		
		// block touches while the panels are moving
		UpdateBlocking(true, true);
		
		if (animated) {
			TweenPosition previousPositionTween = null;
			if (currentStackTransition.PreviousController != null) {
				previousPositionTween = TweenPosition.Begin(
					           				 currentStackTransition.PreviousController.gameObject,
					                         menuSlidingTime,
					                         PreviousFinishingPosition(currentStackTransition.TransitionType));
				previousPositionTween.animationCurve = AnimationCurve.EaseInOut(0,0,1,1);
			}
			
			TweenPosition nextPositionTween = null;
			if (currentStackTransition.NextController != null) {
				nextPositionTween = TweenPosition.Begin(
				                        currentStackTransition.NextController.gameObject,
				                        menuSlidingTime,
				                        NextFinishingPosition(currentStackTransition.TransitionType));
				nextPositionTween.animationCurve = AnimationCurve.EaseInOut(0,0,1,1);
			}
		
			if (nextPositionTween != null) {
				EventDelegate.Add (nextPositionTween.onFinished, new EventDelegate.Callback(FinishStackTransition), true);
			} else if (previousPositionTween != null) {
				EventDelegate.Add (previousPositionTween.onFinished, new EventDelegate.Callback(FinishStackTransition), true);
			}
		} else {
			if (currentStackTransition.NextController != null) {
				currentStackTransition.NextController.transform.localPosition =
					NextFinishingPosition(currentStackTransition.TransitionType);
				currentStackTransition.NextController.transform.localPosition =
						PreviousFinishingPosition(currentStackTransition.TransitionType);
			}
			FinishStackTransition();	
		}
	}
	
	private void FinishStackTransition() 
	{
		// Deactivates the outgoing panel and destroys it only if it has left the stack, so a panel
		// that was pushed over survives while a popped or replaced one goes away. Clearing
		// currentStackTransition last is what lets waiting Delayed calls proceed.
		bool animated = !(currentStackTransition.TransitionType == PanelControllerTransitionType.None);
		if (currentStackTransition.PreviousController != null) {
			currentStackTransition.PreviousController.panelDidDisappear(animated);
			currentStackTransition.PreviousController.gameObject.SetActive(false);
			if (!PanelControllers.Contains(currentStackTransition.PreviousController)) {
				NGUITools.Destroy(currentStackTransition.PreviousController.gameObject);
				
			}
		}
		
		if (currentStackTransition.NextController != null) {
			if (Delegate != null) {
				Delegate.RootBehaviorDidShowPanelController(this, 
				                                            currentStackTransition.NextController, 
				                                            currentStackTransition.TransitionType);
			}
			currentStackTransition.NextController.panelDidAppear(animated);
			// The arriving panel decides whether the background keeps blocking; the foreground
			// collider is always released here.
			UpdateBlocking(currentStackTransition.NextController.ShouldBlockTouchesToBackground(),
				           false);
		} else {
			UpdateBlocking(false, false);
		}
		
		// end transition
		currentStackTransition = null;
	}
	
	/// <summary>
	/// Incoming panels start one offscreen span away, on the side opposite their travel: Left
	/// starts at +1250 x, Right at -1250 x, Up at -800 y and Down at +800 y. Any other type starts
	/// at the origin.
	/// </summary>
	private Vector3 NextStartingPosition(PanelControllerTransitionType transitionType) {
		float x = offscreenDimensionX;
		float y = offscreenDimensionY;
		if (transitionType == PanelControllerTransitionType.Left) {
			return new Vector3(x, 0, 0);
		} else if (transitionType == PanelControllerTransitionType.Right) {
			return new Vector3(-x, 0, 0);
		} else if (transitionType == PanelControllerTransitionType.Up) {
			return new Vector3(0, -y, 0);
		} else if (transitionType == PanelControllerTransitionType.Down) {
			return new Vector3(0, y, 0);
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// The incoming panel's end and the outgoing panel's start are both the origin, so every slide
	/// runs between the centre and offscreen.
	/// </summary>
	private Vector3 NextFinishingPosition(PanelControllerTransitionType transitionType) {
		return Vector3.zero;
	}
	
	private Vector3 PreviousStartingPosition(PanelControllerTransitionType transitionType) {
		return Vector3.zero;
	}
	
	/// <summary>
	/// Outgoing panels leave in the direction of travel, mirroring NextStartingPosition: Left ends
	/// at -1250 x and Up at +800 y.
	/// </summary>
	private Vector3 PreviousFinishingPosition(PanelControllerTransitionType transitionType) {
		float x = offscreenDimensionX;
		float y =  offscreenDimensionY;
		if (transitionType == PanelControllerTransitionType.Left) {
			return new Vector3(-x, 0, 0);
		} else if (transitionType == PanelControllerTransitionType.Right) {
			return new Vector3(x, 0, 0);
		} else if (transitionType == PanelControllerTransitionType.Up) {
			return new Vector3(0, y, 0);
		} else if (transitionType == PanelControllerTransitionType.Down) {
			return new Vector3(0, -y, 0);
		}
		return Vector3.zero;
	}
	#endregion
	
	#region Background Manipulation
	public void UpdateBlockingBackground(bool shouldBlock)
	{
		// This also releases the foreground collider.
		UpdateBlocking(shouldBlock, false);
	}

	public void ShowBackgroundPanel()
	{
		// Only the first UISprite under backgroundObject is faded; without one nothing happens.
		UISprite sprite = backgroundObject.GetComponentInChildren<UISprite>();		
		
		if (sprite != null) {
			TweenAlpha.Begin(sprite.gameObject, menuSlidingTime, backgroundPanelAlpha);	
		}		
	}
	
	public void HideBackgroundPanel()
	{
		UISprite sprite = backgroundObject.GetComponentInChildren<UISprite>();		
		
		if (sprite != null) {                                   
			// IsShowing stays true until this fade reaches exactly zero, even when the stack is
			// empty.
			TweenAlpha.Begin(sprite.gameObject, menuSlidingTime, 0f);
		}
	}
	#endregion

	//update for Android back button support
	public void Update() 
	{
		// Acts on the frame Escape is first held. Nothing is routed while the foreground collider
		// is on, which only happens during a transition, or while a progress HUD shows. Otherwise
		// only the first matching receiver gets the press, in this order: alert, popup, deck
		// preview, messenger, informational panel, top panel controller, match controller.
		if (Input.GetKey (KeyCode.Escape) && !backButtonDown) {
			if (!cachedForegroundCollider.enabled && !OrtusProgressHUD.Instance.IsShowingHUD) {
				if (AlertRootBehavior.Instance.IsShowingAlert)
					AlertRootBehavior.Instance.DidPressAndroidBackButton();
				else if (PopupPanelBehavior.Instance != null && PopupPanelBehavior.Instance.IsShowing)
					PopupPanelBehavior.Instance.DidPressAndroidBackButton();
				else if (FindObjectOfType<DeckPreviewPanelBehavior>() != null)
					FindObjectOfType<DeckPreviewPanelBehavior>().Hide();
				else if (OrtusMessengerBehavior.Instance.IsOpen)
					OrtusMessengerBehavior.Instance.DidPressAndroidBackButton();
				else if (InformationalPanelBehavior.Instance.IsShowing)
					InformationalPanelBehavior.Instance.DidPressAndroidBackButton();
				else if (TopPanelController != null){
					TopPanelController.DidPressAndroidBackButton();
				}
				else if (MatchControllerBehavior.Instance != null)
					MatchControllerBehavior.Instance.DidPressAndroidBackButton();
			}
			// Set even when the press was not routed, so an Escape held through a transition does
			// not fire when the transition ends.
			backButtonDown = true;
		}
		else if (!Input.GetKey (KeyCode.Escape) && backButtonDown)
			backButtonDown = false;
	}
}
