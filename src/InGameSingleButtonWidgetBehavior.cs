/*
 * Widget that shows one button only while the control manager is in the SingleButton state, taking
 * its label and enabled flag from the manager's change events. It subscribes in Awake and
 * unsubscribes in OnDestroy, so the manager does not keep calling a destroyed widget.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameSingleButtonWidgetBehavior : BaseButtonWidgetBehavior
{
	public UIButton button;

	public void Awake()
	{
		allButtons = new List<UIButton> { button };
		// Starts hidden with 0 instead of the 0.2 used on later state changes.
		DisableButtonsAndHide(0f);
		InGameControlManager.Instance.onStateChangeDelegate += UpdateState;
		InGameControlManager.Instance.onSingleButtonChangeDelegate += UpdateLabelAndButton;
	}
	
	protected void OnDestroy()
	{
		InGameControlManager.Instance.onStateChangeDelegate -= UpdateState;
		InGameControlManager.Instance.onSingleButtonChangeDelegate -= UpdateLabelAndButton;
	}

	public void UpdateState(InGameControlState state)
	{
		if (state == InGameControlState.SingleButton)
		{
			Show(0.2f);
		}
		else
		{
			DisableButtonsAndHide(0.2f);
		}
	}

	private void UpdateLabelAndButton(string label, bool buttonEnabled)
	{
		button.isEnabled = buttonEnabled;
		button.SetButtonTitle(label);
	}
}
