/*
 * Shows the tower, train and attack buttons only while the shared InGameControlManager is in
 * ActionButtons, and hides and disables them otherwise. Which buttons are enabled comes from the
 * action list the manager broadcasts.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameActionButtonWidgetBehavior : BaseButtonWidgetBehavior
{
	public UIButton towerButton;
	public UIButton trainButton;
	public UIButton attackButton;

	#region Monobehavior Methods

	public void Awake()
	{
		// The list is built here because the base methods iterate it. The three buttons must be
		// assigned in the inspector before Awake.
		allButtons = new List<UIButton>{towerButton, trainButton, attackButton};

		//hide work
		DisableButtonsAndHide(0f);

		//Listener for state changes
		InGameControlManager.Instance.onStateChangeDelegate += UpdateState;
		InGameControlManager.Instance.onButtonActionsChangeDelegate += UpdateButtons;
	}

	protected void OnDestroy()
	{
		// The manager is a static singleton that outlives this object, so the handlers must be
		// removed here.
		InGameControlManager.Instance.onStateChangeDelegate -= UpdateState;
		InGameControlManager.Instance.onButtonActionsChangeDelegate -= UpdateButtons;
	}

	#endregion

	private void UpdateState(InGameControlState state)
	{
		if(state == InGameControlState.ActionButtons)
		{
			// Show does not re-enable the buttons. SetActionButtons raises the button event right
			// after the state change, and UpdateButtons sets each isEnabled.
			Show(showTime);
		}
		else
		{
			DisableButtonsAndHide(showTime);
		}
	}

	private void UpdateButtons(bool hideAttackButton, params ActionButtonType[] buttonTypes)
	{
		bool containsAttack = false;
		bool containsTower = false;
		bool containsTrain = false;

		// Duplicate types are harmless, and any type not listed leaves its button disabled.
		foreach (ActionButtonType type in buttonTypes)
		{
			if (type == ActionButtonType.Attack)
			{
				containsAttack = true;
			}
			else if (type == ActionButtonType.Tower)
			{
				containsTower = true;
			}
			else if (type == ActionButtonType.Train)
			{
				containsTrain = true;
			}
		}

		attackButton.isEnabled = containsAttack;
		towerButton.isEnabled = containsTower;
		trainButton.isEnabled = containsTrain;
        
        // The attack button's isEnabled is still set above, even when it is hidden here.
        attackButton.gameObject.SetActive (!hideAttackButton);
	}
}
