/*
 * Asks for an email address and requests a temporary password for it. The SubmitEmail coroutine
 * validates the address, queues the reset request and polls it every 0.1 s. Meanwhile
 * isWaitingForServer keeps the email button disabled. On success an alert is shown with this
 * object as its delegate, and dismissing it pushes the change-password menu with the same email
 * and Delegate. A user-not-found reply gets its own alert, and any other failure uses the
 * request's default alert handling.
 */
using UnityEngine;
using System.Collections;

using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using CymeMex.Utilities.Shared;

public class ForgotPasswordMenuBehavior : PanelControllerBehavior, IAlertMenuBehaviorDelegate
{
	#region Public Properties

	public UILabel instructionsLabel;
	
	public UIInput enterEmailInput;
	
	public UIButton emailTempPasswordButton;
	public UIButton backButton;
	
	#endregion
	
	#region Private Properties

	/// <summary>
	/// True from queuing the reset request until it finishes; UpdateEmailButtonIsEnabled folds it
	/// into the button state.
	/// </summary>
	private bool isWaitingForServer;
	
	/// <summary>
	/// Set only when a request is sent; MoveToChangePasswordMenu reads its Email, and it is reached
	/// only after a successful reset.
	/// </summary>
	private User user;

	#endregion
	
	#region Delegate Properties
	
	/// <summary>
	/// Not used here except to pass it on to the change-password menu.
	/// </summary>
	public IAuthenticationFlowDelgate Delegate
	{
		get;
		set;
	}
	
	#endregion
	
	#region Unity Lifecycle
	
	private void Start () 
	{
		StyleLabels();
		StyleInput();
		StyleButtons();
		
		// Sets the state for the initial text, since onChange fires only on later edits.
		UpdateEmailButtonIsEnabled();
		enterEmailInput.onChange.Add(new EventDelegate(UpdateEmailButtonIsEnabled));
	}
	
	#endregion
	
	#region Styling
	
	private void StyleLabels()
	{
		instructionsLabel.ApplyNewLabelStyle(NewLabelStyle.SlightlyLargeTextLabelStyle());
	}
	
	private void StyleInput()
	{
		enterEmailInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
	}
	
	private void StyleButtons()
	{
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		emailTempPasswordButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}
	
	#endregion

	#region Controler Lifecylce

	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}
	
	#endregion
	
	#region Public Methods
	
	public void DidTapBackButton()
	{
		PlayButtonPressSound();
		
		RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
	}
	
	public void UpdateEmailButtonIsEnabled()
	{
		// Enabled only when the trimmed email is non-empty and no reset request is pending.
		emailTempPasswordButton.isEnabled = !string.IsNullOrEmpty(enterEmailInput.value.Trim()) && (!isWaitingForServer);
	}
	
	public void DidTapEmailButton()
	{
		PlayButtonPressSound();
		
		StartCoroutine(SubmitEmail());
	}
	
	private IEnumerator SubmitEmail()
	{
		// An empty or null result means the address is acceptable; any other text becomes the
		// alert body, and nothing is sent.
		string whyIsntValid = GetWhyInputIsntValid();

		if (!string.IsNullOrEmpty(whyIsntValid))
		{
			AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", whyIsntValid, "OK");
		}
		else
		{
			isWaitingForServer = true;
			
			OrtusProgressHUD.Instance.ShowProgressHUD("Resetting password");
			
			// The flag changed without an edit, so the button must be refreshed by hand here and
			// again after the wait.
			UpdateEmailButtonIsEnabled();

			user = new User();
			
			user.Email = enterEmailInput.value.Trim();
			
			ORHTTPRequest<LitJson.JsonData> request = HTTPRequestBuilder.ResetPasswordRequest(user);;

			InternetCheckerBehavior.Instance.QueueRequest(request);

			LogHelper.Log("Request sent, waiting for server.");

			// Polls for completion every 0.1 s instead of using callbacks, so the code below runs
			// only after the request has finished.
			while (!request.HasFinished)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			isWaitingForServer = false;
			
			OrtusProgressHUD.Instance.HideProgressHUD();
			
			UpdateEmailButtonIsEnabled();

			RequestOutcomeType requestOutcome = request.GetOutcomeType();

			if (requestOutcome == RequestOutcomeType.Success)
			{
				// Only this alert passes this object as its delegate, so only its dismissal
				// reaches DidDismissAlertWithButtonIndex.
				AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "A temporary password has been sent to your email address.", "OK", this);
			}
			else if (requestOutcome == RequestOutcomeType.OtherError && request.MappingResult.SubCode.Equals(ServiceReturnCodeMinor.UserDTOUserNotFound))
			{
				// Reached when the outcome is OtherError and the server's sub-code says no user
				// has that email.
				AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", "Could not find an account with that email address.", "OK");
			}
			else
			{
				// Every other outcome falls back to the request's general failure alerts.
				request.TryHandleFailureWithAlerts();
			}
		}
	}
	
	private string GetWhyInputIsntValid()
	{
		return LogInValidation.CheckEmail(enterEmailInput.value.Trim());
	}
	
	#endregion
	
	#region Navigation
	
	public void MoveToChangePasswordMenu()
	{
		GameObject menuObject = NGUIToolsExtras.AddChild(RootBehavior.AttachedObject, "MainMenuPrefabs/ChangePasswordMenuPanel");
		
		// The cast needs the prefab's PanelControllerBehavior to be a ChangePasswordMenuBehavior.
		ChangePasswordMenuBehavior menuBehavior = (ChangePasswordMenuBehavior)menuObject.GetComponent<PanelControllerBehavior>();
		
		menuBehavior.SetUp(user.Email, Delegate);
		
		RootBehavior.PushPanelController(menuBehavior);
	}
	
	#endregion
	
	#region IAlertMenuBehaviorDelegate Methods
	
	public void DidClickButtonAtIndex(AlertMenuBehavior alertBehavior, int index)
	{
	}
	
	public void WillPresentAlert(AlertMenuBehavior alertBehavior)
	{
	}
	
	public void DidPresentAlert(AlertMenuBehavior alertBehavior)
	{
	}
	
	public void WillDismissAlertWithButtonIndex(AlertMenuBehavior alertBehavior, int index)
	{
	}
	
	public void DidDismissAlertWithButtonIndex(AlertMenuBehavior alertBehavior, int index)
	{
		// Index 0 is the OK button, the only one the success alert has, so dismissing it moves on
		// to the change-password menu.
		if (index == 0)
		{
			MoveToChangePasswordMenu();
		}
	}
	
	#endregion
}
