/*
 * Slides in an alert about a user's direct message, friend request, coming online or game invite,
 * and slides it out again. SetUpAndShow fills the labels and starts the slide in; dismiss, reply
 * or a timed cooldown start the slide out. IsAnimating stays set until AlertWidgetAnimation
 * finishes, and while it is set new alerts and both buttons are ignored.
 */
using UnityEngine;
using System.Collections;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;

public class AlertWidgetBehavior : MonoBehaviour
{
	public UIButton rowButton;
	public UIButton replyButton;
	public UILabel nameLabel;
	public UILabel messageLabel;

	private AlertContentType contentType;
	private User alertSender;

	private float hideCooldown = 5f;

	public bool IsAnimating {
		get;
		set;
	}

	public bool IsShowing {
		get;
		set;
	}
		
	public void Start()
	{
		StyleUI();
	}

	void StyleUI()
	{
		rowButton.ApplyNewButtonStyle(NewButtonStyle.DefaultMessengerButtonStyle());
		replyButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());

		nameLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
		messageLabel.ApplyNewLabelStyle(NewLabelStyle.RegularTextLabelStyle());
	}

	/// <summary>
	/// customMessage is shown only for direct messages; the type and sender are kept so
	/// DidPressReply can pass them on.
	/// </summary>
	void SetUpContent(AlertContentType alertType, User sender, string customMessage) {
		contentType = alertType;
		alertSender = sender;
		nameLabel.text = alertSender.Username;
		if (alertType == AlertContentType.DirectMessage) {
			messageLabel.text = customMessage;
		} else if (alertType == AlertContentType.FriendRequest) {
			messageLabel.text = StringValues.AlertFriendRequest;
		} else if (alertType == AlertContentType.HasComeOnline) { 
			messageLabel.text = StringValues.AlertComeOnline;
		} else if (alertType == AlertContentType.GameInvite) {
			messageLabel.text = StringValues.AlertGameInvite;
		}
	}

	public void SetUpAndShow(AlertContentType alertType, User sender, string customMessage = "")
	{
		// An alert that arrives while another is shown or sliding is dropped, not queued.
		if (!IsShowing && !IsAnimating && ShouldShowAlerts()) {
			
			SetUpContent(alertType, sender, customMessage);
			ShowAlertWidget();

			if (alertType == AlertContentType.FriendRequest || alertType == AlertContentType.HasComeOnline) {
				DarkTonic.MasterAudio.MasterAudio.PlaySound("messageTone3");
			}
		}
	}

	bool ShouldShowAlerts() {
		bool result = true;

		// With no match running, alerts always show; in a match they are held back for tutorials,
		// timed games and until the player with perspective has mulliganed.
		if (MatchControllerBehavior.Instance != null) {
			if (MatchControllerBehavior.Instance is TutorialMatchControllerBehavior) {
				result = false;
			} else if (MatchControllerBehavior.Instance.IsGameTimed()) {
				result = false;
			} else if (!MatchControllerBehavior.Instance.HasPlayerWithPerspectiveMulliganed()) {
				result = false;
			}
		}

		return result;
	}
	
	public void DidPressDismiss()
	{
		if (!IsAnimating) {
			HideAlertWidget();
		}
	}

	public void DidPressReply()
	{
		if (!IsAnimating) {
			OrtusMessengerBehavior.Instance.DidPressAlertReply(contentType, alertSender);
			HideAlertWidget();
		}
	}
	
	public void ShowAlertWidget()
	{
		IsAnimating = true;
		IsShowing = true;

		// StopCoroutine with a name only reaches coroutines started by that name; stopping first
		// keeps two slides from moving the widget at once.
		StopCoroutine("AlertWidgetAnimation");
		StartCoroutine("AlertWidgetAnimation", true);
		StartCoroutine("AlertWidgetCooldown");
	}
	
	public void HideAlertWidget()
	{
		IsAnimating = true;
		IsShowing = false;

		StopCoroutine("AlertWidgetAnimation");
		StartCoroutine("AlertWidgetAnimation", false);
		// Cancels the pending auto-hide so a manual dismiss is not followed by a second hide.
		StopCoroutine("AlertWidgetCooldown");
	}
			
	IEnumerator AlertWidgetAnimation(bool shouldShow)
	{
		float factor = 0f;
		float animationFactor = 0f;

		float duration = .5f;

		Vector3 startPos = transform.localPosition;
		Vector3 endPos = shouldShow ? Vector3.zero : Vector3.down * 80f;

		while(factor < 1f)
		{
			// With the 0.5 second duration, a 0.1 second frame adds 0.2 to factor; Clamp01 keeps
			// the last step from passing 1.
			factor += Time.deltaTime / duration;
			factor = Mathf.Clamp01(factor);
			
			animationFactor = OrtusMath.QuadEaseOut(factor);
			
			transform.localPosition = Vector3.Lerp(startPos, endPos, animationFactor);
			
			yield return null;
		}
		
		IsAnimating = false;
	}
	
	IEnumerator AlertWidgetCooldown()
	{
		yield return new WaitForSeconds(hideCooldown);
		HideAlertWidget();
	}
}
