/*
 * Controls the confirm and cancel pair. It shows while the manager is in DoubleButtons and hides
 * and disables otherwise. Titles come from the manager's getters in Start and on each double-label
 * event, and enabled flags come from the event.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameDoubleButtonWidgetBehavior : BaseButtonWidgetBehavior
{
	public UIButton confirmButton;
	public UIButton cancelButton;

	#region Monobehavior Methods

	private void Awake()
	{
		allButtons = new List<UIButton> {confirmButton, cancelButton};

		//hide work
		DisableButtonsAndHide(0f);

		//Listener for state changes
		InGameControlManager.Instance.onStateChangeDelegate += new InGameControlManager.ButtonStateChanged(UpdateState);
		// The label event arrives after the state event, so isEnabled is set only after Show has
		// started.
		InGameControlManager.Instance.onDoubleLabelChangeDelegate += new InGameControlManager.ButtonDoubleLabelChanged(UpdateLabelsAndButtons);
	}

	private void Start()
	{
		// Reads the current labels, so a widget created after a setter call still shows them, or
		// "Confirm" and "Cancel" by default.
		confirmButton.SetButtonTitle(InGameControlManager.Instance.GetConfirmLabel());
		cancelButton.SetButtonTitle(InGameControlManager.Instance.GetCancelLabel());
	}

	protected void OnDestroy()
	{
		InGameControlManager.Instance.onStateChangeDelegate -= new InGameControlManager.ButtonStateChanged(UpdateState);
		InGameControlManager.Instance.onDoubleLabelChangeDelegate -= new InGameControlManager.ButtonDoubleLabelChanged(UpdateLabelsAndButtons);
	}

	#endregion

	private void UpdateState(InGameControlState state)
	{
		if(state == InGameControlState.DoubleButtons)
		{
			Show(showTime);
		}
		else
		{
			DisableButtonsAndHide(showTime);
		}
	}

	private void UpdateLabelsAndButtons(bool confirmEnabled, bool cancelEnabled)
	{
		// The event carries only the enabled flags, so the titles are read back from the manager.
		confirmButton.SetButtonTitle(InGameControlManager.Instance.GetConfirmLabel());
		cancelButton.SetButtonTitle(InGameControlManager.Instance.GetCancelLabel());

		confirmButton.isEnabled = confirmEnabled;
		cancelButton.isEnabled = cancelEnabled;
	}
}
