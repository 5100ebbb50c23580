/*
 * Shows a timed tutorial message for the first mandatory action and highlights its card focus
 * objects. It also turns on the occlusion sprite's collider, so a tap on the mask or the space key
 * commits that action. Committing then stops the countdown and turns the collider off again.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialSequentialUserInteractionState : BaseUserInteractionState
{
	public TutorialSequentialUserInteractionState(UserInteractionBehaviour context) : base(context)
	{
	}

	public override string TutorialText
	{
		get
		{
			return "Tutorial Sequential";
		}
	}

	public override void SetUp ()
	{
		TutorialSequentialAction action = MandatoryActions()[0] as TutorialSequentialAction;

		TutorialUIBehavior.Instance.SetSequentialInfo(TutorialStringValues.ParseTutorialText(action.Message));
		TutorialUIBehavior.Instance.SetSequentialInfoPosition(action.Position);
		TutorialUIBehavior.Instance.ShowSequentialInfo();
		TutorialUIBehavior.Instance.StartSequentialCountdown(action.WaitTime);

		SetHighlightObjects(action.FocusObjects);

		TutorialUIBehavior.Instance.occlusionSprite.GetComponent<Collider>().enabled = true;
	}

	void SetHighlightObjects (List<object> focusObjects)
	{
		List<object> realFocusObjects = new List<object>();
		// Only models that are ICard are mapped to their behaviours. Any other focus object is
		// dropped, so an empty or card-free list highlights nothing.
		foreach (object modelObject in focusObjects)
		{
			if (modelObject is ICard)
			{
				realFocusObjects.Add(ModelBehaviorMapper.Instance.GetBehaviorForModel(modelObject));
			}
		}
		TutorialUIBehavior.Instance.SetFocusObjects(realFocusObjects, false);
	}

	public override void TearDown ()
	{
	}

	public void Update ()
	{
		//Space bar
		if (Input.GetKeyDown(KeyCode.Space) == true)
		{
			DidTapTutorialMask();
		}
	}

	public void DidTapTutorialMask ()
	{
		CommitAction(MandatoryActions()[0]);

		TutorialUIBehavior.Instance.StopSequentialCountdown ();
		// Undoes the collider enabling done in SetUp, so the mask stops taking taps once the
		// action is committed.
		TutorialUIBehavior.Instance.occlusionSprite.GetComponent<Collider>().enabled = false;
	}
}
