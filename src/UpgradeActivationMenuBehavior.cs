/*
 * Lets a logged-in user enter an activation code and submit it to the web service with their auth
 * token. The submit button stays disabled while the trimmed input is empty. On success, the stored
 * user permissions are updated and the congratulations animation plays; on failure, the request's
 * own alert handling takes over. The progress HUD is shown for the length of the request.
 */
using System;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;

public class UpgradeActivationMenuBehavior : PanelControllerBehavior
{

	public string EntryLocationString {get; set;}

	public UILabel instructionsLabel;
	public UIInput activationInput;
	public UIButton submitButton;
	public UIButton backButton;


	void Start()
	{
		StyleUI();
		UpdateSubmitButtonIsEnabled();
	}
	
	private void StyleUI() {
		instructionsLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
		activationInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		submitButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	public override void DidPressAndroidBackButton()
	{		
		DidPressBackButton();
	}
	
	public void DidPressBackButton()
	{
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}
	
	public void DidUpdateInputField()
	{
		// Trims the input on every edit before re-checking the submit button.
		activationInput.value = activationInput.value.Trim();
		UpdateSubmitButtonIsEnabled();
	}
	
	public void UpdateSubmitButtonIsEnabled()
	{
		if (string.IsNullOrEmpty (activationInput.value.Trim())) {
			submitButton.isEnabled = false;
		}
		else {
			submitButton.isEnabled = true;
		}
	}
	
	public void DidPressSubmitButton()
	{
		SubmitActivationCode();
	}
	
	private void SubmitActivationCode()
	{
		ActivationCode code = new ActivationCode();
		// The code is read from the input's label text, not from activationInput.value, and is
		// trimmed again.
		code.PayPalCode = activationInput.label.text.Trim();
		OrtusProgressHUD.Instance.ShowProgressHUD("Submitting Code");
		var request = HTTPRequestBuilder.SubmitActivationCode (code, CymeMexSettings.Instance.AuthToken, SubmitCodeSuccess, SubmitCodeFailure);
		InternetCheckerBehavior.Instance.QueueRequest (request);
	}
	
	private void SubmitCodeSuccess(ORHTTPRequest<UserPermissions> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		UserPermissions perm = request.MappingResult.Payload;
		CymeMexSettings.Instance.UpdateLoggedInUserPermissions(perm);
		PopupPanelBehavior.Instance.RunCongratulationsAnimation();
	}
	
	private void SubmitCodeFailure(ORHTTPRequest<UserPermissions> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		request.TryHandleFailureWithAlerts();
	}
}
