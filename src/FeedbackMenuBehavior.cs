/*
 * Feedback form shown as a panel controller. The submit button is enabled only while the trimmed
 * topic is non-empty. Submitting builds a FeedbackMessage, queues it through the internet checker
 * and shows a progress HUD. On success the inputs are cleared and the panel pops to the right. On
 * failure the HUD is hidden and the request shows its own alerts. The back button and the Android
 * back button both pop the panel without sending.
 */
using UnityEngine;

using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;

public class FeedbackMenuBehavior : PanelControllerBehavior 
{
	#region Public Properties

	public UILabel headerLabel;
	public UILabel infoLabel;
	
	public UIInput topicInput; 
	public UIInput feedbackInput;

	public UIButton backButton;
	public UIButton submitButton;

	#endregion
	
	#region Unity Lifecycle
	
	private void Start () 
	{
		StyleUI();
	}
	
	#endregion
	
	#region UI
	
	private void StyleUI()
	{	
		infoLabel.ApplyNewLabelStyle(NewLabelStyle.LargeTextLabelStyle());
		infoLabel.text = "Tell us about your experience or suggest how we could make it even better.";
		
		submitButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		
		topicInput.ApplyNewInputStyle(NewInputStyle.SlightlyLargeInputStyle());
		feedbackInput.ApplyNewInputStyle(NewInputStyle.SmallInputStyle());
		
		// Re-checks after each topic edit; the call below sets the button state for the starting
		// text.
		topicInput.onChange.Add(new EventDelegate(UpdateSubmitButton));
		
		UpdateSubmitButton();
	}
	
	private void UpdateSubmitButton()
	{
		string topicText = topicInput.value.Trim();
		
		submitButton.isEnabled = !string.IsNullOrEmpty(topicText);
	}
	
	#endregion

	#region Public Methods

	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}
	
	public void DidTapBackButton()
	{
		PlayButtonPressSound();
		
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}
	
	public void DidTapSubmit()
	{
		PlayButtonPressSound();
		
		// Repeats the button's rule here, so a topic made only of whitespace never gets sent.
		if (topicInput.value.Trim() == string.Empty)
		{
			return;
		}
		
		SubmitFeedback();
	}
	
	#endregion
	
	#region Submit Feedback
	
	private void SubmitFeedback()
	{
		FeedbackMessage message = new FeedbackMessage();
		
		// The topic is sent untrimmed; trimming is used only for the emptiness test, and the
		// message body may be empty.
		message.Topic = topicInput.value;
		message.Message = feedbackInput.value;
		
		// Without a logged-in user the message carries no user identifier.
		if (CymeMexSettings.Instance.IsLoggedIn)
		{
			message.UserServiceIdentifier = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
		}
		
		ORHTTPRequest<FeedbackMessage> request = HTTPRequestBuilder.SendFeedbackMessage(
		                                                         		message,
		                                                         		CymeMexSettings.Instance.AuthToken,
		                                                         		SubmitFeedbackSuccess,
		                                                         		SubmitFeedbackFailure
		                                                         	);
		
		// The request is queued rather than sent directly; one of the two callbacks runs once it
		// completes.
		InternetCheckerBehavior.Instance.QueueRequest(request);
		
		OrtusProgressHUD.Instance.ShowProgressHUD("Submitting Feedback");
	}
	
	private void SubmitFeedbackSuccess(ORHTTPRequest<FeedbackMessage> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		
		// Clearing both inputs means the form starts empty if it is opened again.
		topicInput.value = string.Empty;
		feedbackInput.value = string.Empty;
		
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}
	
	private void SubmitFeedbackFailure(ORHTTPRequest<FeedbackMessage> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		
		// The HUD is hidden first so it does not stay on screen over the failure alerts.
		request.TryHandleFailureWithAlerts();
	}
	
	#endregion
}
