/*
 * A lazily created singleton that holds the current in-game button mode and its labels. It
 * broadcasts changes through four delegate fields. Each public setter stores its values and calls
 * SetButtonState, which raises onStateChangeDelegate, and then raises its own specific delegate.
 * Listeners therefore see the mode change before the details. The getters let widgets read the
 * current values when they start.
 */
using UnityEngine;

public enum InGameControlState
{
	None,
	SingleButton,
	DoubleButtons,
	ActionButtons,
}

public class InGameControlManager
{
	#region Members

	private InGameControlState state;
	private ActionButtonType[] buttonTypes;

	private string singleLabel;
	private bool singleEnabled;

	private string confirmLabel;
	private bool confirmEnabled;
	private string cancelLabel;
	private bool cancelEnabled;

	#endregion

	public delegate void ButtonStateChanged(InGameControlState state);
	public delegate void ButtonSingleChanged(string label, bool labelEnabled);
	public delegate void ButtonDoubleLabelChanged(bool confirmEnabled, bool cancelEnabled);
	public delegate void ButtonActionsChanged(bool hideAttackButton, params ActionButtonType[] buttonTypes);

	public ButtonStateChanged onStateChangeDelegate;
	public ButtonSingleChanged onSingleButtonChangeDelegate;
	public ButtonDoubleLabelChanged onDoubleLabelChangeDelegate;
	public ButtonActionsChanged onButtonActionsChangeDelegate;

	#region Singleton Methods

	public InGameControlManager()
	{
		state = InGameControlState.None;
		// An empty array, so readers never get null before SetActionButtons is called.
		buttonTypes = new ActionButtonType[0];

		singleLabel = string.Empty;
		singleEnabled = false;

		// These default labels apply until SetButtonDoubleStates supplies others.
		confirmLabel = "Confirm";
		confirmEnabled = false;

		cancelLabel = "Cancel";
		cancelEnabled = false;
	}

	private static InGameControlManager instance;
	/// <summary>
	/// The instance is a static plain object created on first access, so it survives scene loads.
	/// Every subscriber has to unsubscribe itself.
	/// </summary>
	public static InGameControlManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new InGameControlManager();
			}
			return instance;
		}
	}

	#endregion

	#region MethodsCalledByMatchControlManager
    
    private void SetButtonState(InGameControlState state)
	{
		this.state = state;

		// With no subscribers the field is null, so it is checked before invoking.
		if (onStateChangeDelegate != null)
		{
			onStateChangeDelegate(this.state);
		}
	}

	public void SetButtonSingleLabelAndState(string label, bool singleEnabled)
	{
		this.singleLabel = label;
		this.singleEnabled = singleEnabled;
		// The state event fires before the single-button event, so listeners can show the widget
		// first and then update its label.
		SetButtonState(InGameControlState.SingleButton);

		if (onSingleButtonChangeDelegate != null)
		{
			onSingleButtonChangeDelegate(this.singleLabel, this.singleEnabled);
		}
	}

	public void SetButtonDoubleStates(bool confirmEnabled, bool cancelEnabled, string confirmText, string cancelText)
	{
		this.confirmEnabled = confirmEnabled;
		this.cancelEnabled = cancelEnabled;
		this.confirmLabel = confirmText;
		this.cancelLabel = cancelText;

		SetButtonState(InGameControlState.DoubleButtons);

		if (onDoubleLabelChangeDelegate != null)
		{
			onDoubleLabelChangeDelegate(this.confirmEnabled, this.cancelEnabled);
		}
	}

	public void SetActionButtons(bool shouldHideAttackButton, params ActionButtonType[] buttonTypes)
	{
		this.buttonTypes = buttonTypes;
		SetButtonState(InGameControlState.ActionButtons);

		if(onButtonActionsChangeDelegate != null)
		{
			onButtonActionsChangeDelegate(shouldHideAttackButton, this.buttonTypes);
		}
	}

	/// <summary>
	/// Only the mode changes, and stored labels and flags are kept for the next setter.
	/// </summary>
	public void HideAllButtons()
	{
		SetButtonState(InGameControlState.None);
	}

	#endregion

	#region Getters

	public InGameControlState GetButtonState()
	{
		return state;
	}

	public string GetSingleLabel()
	{
		return singleLabel;
	}

	public bool GetSingleEnabled()
	{
		return singleEnabled;
	}

	public string GetConfirmLabel()
	{
		return confirmLabel;
	}

	public bool GetConfirmEnabled()
	{
		return confirmEnabled;
	}

	public string GetCancelLabel()
	{
		return cancelLabel;
	}

	public bool GetCancelEnabled()
	{
		return cancelEnabled;
	}

	#endregion
}
