/*
 * Runs the introductory tutorial over a tutorial deck builder. When the panel appears, it reuses
 * an existing IntroductionTutorialBehavior or instantiates the prefab. It turns that builder to
 * the main menu camera's heading, registers itself as its delegate and starts the tutorial
 * coroutine. The coroutine shows a text box for each card group, calls ShowStacks every frame for
 * 4 seconds, then waits up to 5 seconds or until the player taps. Tap callbacks end the current
 * wait by clearing IsWaiting. At the end a fade runs, and the panel is popped when the fade
 * finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CymeMex.Models.v1;

using UnityEngine;

public class IntroductionPanelControllerBehavior : PanelControllerBehavior
{
	private GameObject deckBuilderObject;
	
	private TutorialUIBehavior tutorialUI;
	private IntroductionTutorialBehavior tutorialDeckBuilder;

	/// <summary>
	/// Searches the scene on each access and returns null when no such object exists.
	/// </summary>
	public static IntroductionPanelControllerBehavior Instance
	{
		get { return FindObjectOfType<IntroductionPanelControllerBehavior>(); }
	}

	private bool IsWaiting { get; set; }

	private void ShowDeckBuilderAndSetInitialRotation ()
	{
		MainMenuCameraBehavior camera = MainMenuCameraBehavior.Instance;

		// Only the yaw is copied: a camera at Euler angles (30, 120, 0) turns the deck builder to
		// (0, 120, 0).
		float headingDegrees = camera.transform.rotation.eulerAngles.y;
		
		deckBuilderObject.transform.rotation = Quaternion.Euler(0, headingDegrees,0);
	}

	public override void panelWillAppear (bool animated)
	{	
		tutorialDeckBuilder = IntroductionTutorialBehavior.Instance;
		if (tutorialDeckBuilder == null)
		{
			deckBuilderObject = Instantiate(Resources.Load ("Prefabs/TutorialDeckBuilderPrefab"), Vector3.zero, Quaternion.identity) as GameObject;
			tutorialDeckBuilder = deckBuilderObject.GetComponent<IntroductionTutorialBehavior>();
		}
		else
		{
			deckBuilderObject = tutorialDeckBuilder.gameObject;
		}

		ShowDeckBuilderAndSetInitialRotation();

		tutorialDeckBuilder.Delegate = this;
		TutorialCameraBehavior.Instance.SetupCamera();

		StartCoroutine (IntroductoryTutorial());
	}
	
	public override void panelWillDisappear (bool animated)
	{
	}
	
	public override void panelDidDisappear (bool animated)
	{
	}
	
	/// <summary>
	/// Returns false so that touches still reach objects behind this panel.
	/// </summary>
	public override bool ShouldBlockTouchesToBackground ()
	{
		return false;
	}
	
	/// <summary>
	/// Either tap ends the current WaitForInput. Taps during the 4-second showing loops do nothing,
	/// because WaitForInput sets IsWaiting to true again when it starts.
	/// </summary>
	public void DidTapTutorialUIBackground ()
	{
		IsWaiting = false;
	}
	
	public void DidTapSelectedCard ()
	{
		IsWaiting = false;
	}

	private IEnumerator IntroductoryTutorial ()
	{
		tutorialUI = uSequencerCanvas.Instance.GetComponentInChildren<TutorialUIBehavior>();
		
		// Welcome
		tutorialUI.SetTutorialBoxText(" Welcome! Stacks of cards are shown down below. The red arrow should always be pointing to the set of cards you are currently viewing. "); 
		tutorialUI.SetPromptTapToContinue(true);

		yield return StartCoroutine(WaitForInput(5f));
		
		// Show properties
		tutorialUI.SetTutorialBoxText("Properties");
		
		float time = 0;
		float waitTime = 4f;
		// ShowStacks is called every frame with a freshly filtered list, so at 60 fps it runs
		// about 240 times in 4 seconds.
		while(time < waitTime) {
			time += Time.deltaTime;
			
			tutorialDeckBuilder.ShowStacks(tutorialDeckBuilder.allStacks.Filter(x => x.cardType.IsPropertyType()
			                         || x.cardType.IsFiefAnchorCardType()
			                         ));
			yield return null;
		}
		
		yield return StartCoroutine(WaitForInput(5f));

		// Show lords
		tutorialUI.SetTutorialBoxText("Lords");
		
		time = 0;
		while(time < waitTime) {
			time += Time.deltaTime;
			
			tutorialDeckBuilder.ShowStacks(tutorialDeckBuilder.allStacks.Filter(x => x.cardType.IsLordCardType()
			                         || x.cardType.Equals(CardType.Mercenary)
			                         ));
			yield return null;
		}
		
		yield return StartCoroutine(WaitForInput(5f));

		// Show political
		tutorialUI.SetTutorialBoxText("Political");
		
		time = 0;
		while(time < waitTime) {
			time += Time.deltaTime;
			
			tutorialDeckBuilder.ShowStacks(tutorialDeckBuilder.allStacks.Filter(x => x.cardType.IsPoliticalCardType()));
			yield return null;
		}
		
		yield return StartCoroutine(WaitForInput(5f));

		// Show banner
		tutorialUI.SetTutorialBoxText("Banner");
		time = 0;
		while(time < waitTime) {
			time += Time.deltaTime;
			
			tutorialDeckBuilder.ShowStacks(tutorialDeckBuilder.allStacks.Filter(x => x.cardType.Equals(CardType.Banner)));
			yield return null;
		}
		
		yield return StartCoroutine(WaitForInput(5f));

		// End
		UpdateConstants.fadeFromWhite(UpdateConstants.FadeDuration, 
		                             delegate() {
			// The panel is popped only from the fade's completion callback.
			MainMenuRootBehavior.Instance.PopPanelController(PanelControllerTransitionType.Up);
		});
	}

	private IEnumerator WaitForInput (float timeOverride)
	{
		IsWaiting = true;

		float time = 0;
		float waitTime = timeOverride;
		// The wait ends at whichever comes first: a tap after 2 seconds ends it then, and with no
		// tap it ends at 5 seconds.
		while(time < waitTime && IsWaiting) {
			time += Time.deltaTime;

			yield return null;
		}
	}
}
