/*
 * Slides a panel of in-game buttons sideways between a closed x position of 324 and open positions
 * of 158 for one button and 0 for two. Awake subscribes to the control manager's state and label
 * events, and Start computes the three positions from the current y and z and hooks pause to Hide
 * and resume to Show. Every move goes through MoveToPosition, which replaces any running tween
 * with a 0.4-second QuadOut slide. OnDestroy removes all subscriptions, including the static pause
 * and resume events, and stops any tween still running.
 */
using UnityEngine;

public class LeanMenuBehavior : MonoBehaviour
{
	public UIButton btnConfirm;
	public UIButton btnCancel;
	public UIButton btnMisc;

	private Vector3 posClose, posOpenSingle, posOpenDouble;

	private GoTween twnShowMenu;

	protected void Awake()
	{
		InGameControlManager.Instance.onStateChangeDelegate += UpdateState;
		InGameControlManager.Instance.onSingleButtonChangeDelegate += UpdateSingleButton;
		InGameControlManager.Instance.onDoubleLabelChangeDelegate += UpdateDoubleButton;
	}

	protected void Start()
	{
		// A state change raised before Start may have started a slide toward unset positions.
		bool hadEarlyTween = twnShowMenu != null;
		if (hadEarlyTween)
		{
			twnShowMenu.destroy();
			twnShowMenu = null;
		}

		Vector3 temp = transform.localPosition;
		posClose = new Vector3(324f, temp.y, temp.z);
		posOpenSingle = new Vector3(158f, temp.y, temp.z);
		posOpenDouble = new Vector3(0f, temp.y, temp.z);

		// Snaps to closed without a tween, so the panel starts out of view.
		transform.localPosition = posClose;

		MatchControllerBehavior.didPauseGame += Hide;
		MatchControllerBehavior.didResumeGame += Show;

		btnCancel.ApplyNewButtonStyle(NewButtonStyle.BigButtonStyle());
		btnConfirm.ApplyNewButtonStyle(NewButtonStyle.BigButtonStyle());
		btnMisc.ApplyNewButtonStyle(NewButtonStyle.BigButtonStyle());

		// Replays the current state now that the positions exist.
		if (hadEarlyTween)
		{
			Show();
		}
	}

	protected void OnDestroy()
	{
		InGameControlManager.Instance.onStateChangeDelegate -= UpdateState;
		InGameControlManager.Instance.onSingleButtonChangeDelegate -= UpdateSingleButton;
		InGameControlManager.Instance.onDoubleLabelChangeDelegate -= UpdateDoubleButton;

		MatchControllerBehavior.didPauseGame -= Hide;
		MatchControllerBehavior.didResumeGame -= Show;

		if (twnShowMenu != null)
		{
			twnShowMenu.destroy();
		}
	}

	public void Show()
	{
		// Re-evaluates the manager's current button state rather than always opening, so resuming
		// keeps the panel closed when no buttons apply.
		UpdateState(InGameControlManager.Instance.GetButtonState());
	}

	public void Hide()
	{
		MoveToPosition(posClose);
	}

	private void UpdateState(InGameControlState state)
	{
		// Opens only when the camera focuses on a player other than its own in PlayerFiefs mode, or
		// in AngleCenter mode; otherwise the menu closes.
		if ((CameraBehavior.Instance.PlayerWithFocus != CameraBehavior.Instance.PlayerWithPerspective && CameraBehavior.Instance.Mode == CameraZoomMode.PlayerFiefs)
		    || CameraBehavior.Instance.Mode == CameraZoomMode.AngleCenter)
		{
			if (state == InGameControlState.SingleButton)
			{
				MoveToPosition(posOpenSingle);
			}
			else if (state == InGameControlState.DoubleButtons)
			{
				MoveToPosition(posOpenDouble);
			}
			else
			{
				// Any state other than single or double buttons closes the menu.
				Hide();
			}
		}
		else
		{
			Hide();
		}
	}

	private void UpdateSingleButton(string label, bool labelEnabled)
	{
		// Single-button mode shows only btnMisc and hides the confirm and cancel pair.
		btnMisc.gameObject.SetActive(true);
		btnMisc.isEnabled = labelEnabled;
		btnMisc.SetButtonTitle(label);

		btnConfirm.gameObject.SetActive(false);
		btnCancel.gameObject.SetActive(false);
	}

	private void UpdateDoubleButton(bool confirmEnabled, bool cancelEnabled)
	{
		btnConfirm.gameObject.SetActive(true);
		btnCancel.gameObject.SetActive(true);

		btnConfirm.isEnabled = confirmEnabled;
		btnCancel.isEnabled = cancelEnabled;
		// The labels come from the manager, not from the event, which carries only the enabled
		// flags.
		btnConfirm.SetButtonTitle(InGameControlManager.Instance.GetConfirmLabel());
		btnCancel.SetButtonTitle(InGameControlManager.Instance.GetCancelLabel());

		// Double mode hides btnMisc, the reverse of UpdateSingleButton.
		btnMisc.gameObject.SetActive(false);
	}

	private void MoveToPosition(Vector3 position)
	{
		// Stops any slide in progress so two tweens never drive the transform at once.
		if (twnShowMenu != null)
		{
			twnShowMenu.destroy();
		}

		// When already at the target, no new tween starts and the alpha is left unchanged.
		if (transform.localPosition != position)
		{
			GoTweenConfig configLeanMenu = new GoTweenConfig();
			configLeanMenu.localPosition(position);
			configLeanMenu.setEaseType(GoEaseType.QuadOut);

			// Closing fades the widget out only when the slide finishes, so it stays visible while
			// moving away.
			if (position == posClose)
			{
				configLeanMenu.onComplete(
					(tween) =>
					{
						HideLeanMenu();
					});
			}
			else
			{
				// Opening makes the widget fully visible before the slide starts.
				ShowLeanMenu();
			}

			twnShowMenu = Go.to(transform, 0.4f, configLeanMenu);
		}
	}
	
	private void HideLeanMenu()
	{
		GetComponent<UIWidget>().alpha = 0f;
	}

	private void ShowLeanMenu()
	{
		GetComponent<UIWidget>().alpha = 1f;
	}
}
