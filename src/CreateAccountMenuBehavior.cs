/*
 * Runs the account-creation step of an authentication flow. The create button stays enabled only
 * while all four fields have text and no request is pending. A tap validates the input locally,
 * then sends a create-account request. SubmitUsername is a coroutine that polls the queued
 * request, and on success HandleCreateUserRequestFinished logs the user in and informs the
 * delegate. isWaitingForServer is the state shared between the coroutine and the button check. An
 * optional steam link row, shown at Start on request, moves the form widgets and adds an
 * identifier to the user that is sent.
 */
using UnityEngine;
using System.Collections;

using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;

/// @class CreateAccountMenuBehavior
public class CreateAccountMenuBehavior : PanelControllerBehavior
{
	/// <summary>
	/// True only from queuing the request until its result is handled. UpdateLoginButtonIsEnabled
	/// reads it to keep create disabled during that time.
	/// </summary>
	private bool isWaitingForServer;
	private User createdUser;

	public UILabel headerLabel;
	public UIInput enterEmailAddressInput;
	public UIInput enterUsernameInput;
	public UIInput enterPasswordInput;
	public UIInput confirmPasswordInput;
	public UIButton createAccountButton;
	public UIButton backButton;
	public UIButton loginButton;

	#region Steam Properties

	private bool isSteamLinkEnabled;
	public UILabel steamLabel;
	public UISprite steamCheckSprite;
	public UIButton steamInfoButton;
	public UIButton steamCheckButton;

	public UIWidget usernameWidget;
	public UIWidget emailWidget;
	public UIWidget passwordWidget;
	public UIWidget confirmWidget;
	public UIWidget steamWidget;

	/// <summary>
	/// Y positions for the email, username, password and confirm widgets, in that order. They are
	/// applied only when the link row is shown.
	/// </summary>
	private int[] steamWidgetPositions = { 130, 65, 0, -65 };

	#endregion

	#region Properties

	public IAuthenticationFlowDelgate Delegate { get; set; }

	#endregion

	#region MonoBehaviour Methods

	void Start ()
	{
		StyleLabels();
		StyleButtons();
		StyleInputs();
		UpdateLoginButtonIsEnabled();
		// The delegates are added after the first button check. From then on, every edit to any
		// field refreshes the button.
		AddInputDelegates();


		// When the row is shown, the link option also starts checked.
		if (OrtusSteamManager.Instance.ShouldShowSteamLinkOnLogin) 
		{
			ShowSteamLinkButton();
		}
	}

	#endregion

	private void AddInputDelegates()
	{
		enterEmailAddressInput.onChange.Add(new EventDelegate(UpdateLoginButtonIsEnabled));
		enterUsernameInput.onChange.Add(new EventDelegate(UpdateLoginButtonIsEnabled));
		enterPasswordInput.onChange.Add(new EventDelegate(UpdateLoginButtonIsEnabled));
		confirmPasswordInput.onChange.Add(new EventDelegate(UpdateLoginButtonIsEnabled));
	}

	private void StyleLabels()
	{
		headerLabel.ApplyNewLabelStyle(NewLabelStyle.HeaderStyle());
		steamLabel.ApplyNewLabelStyle(NewLabelStyle.SmallTextLabelStyle());
	}

	private void StyleButtons()
	{
		createAccountButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		loginButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		steamInfoButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
		steamCheckButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
	}

	private void StyleInputs()
	{
		enterEmailAddressInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
		enterUsernameInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
		enterPasswordInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
		confirmPasswordInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());
	}

	private void ShowSteamLinkButton()
	{
		steamWidget.alpha = 1f;
		// Only y is replaced. The two-argument Vector3 constructor sets z to 0.
		emailWidget.transform.localPosition = new Vector3(emailWidget.transform.localPosition.x, steamWidgetPositions[0]);
		usernameWidget.transform.localPosition = new Vector3(usernameWidget.transform.localPosition.x, steamWidgetPositions[1]);
		passwordWidget.transform.localPosition = new Vector3(passwordWidget.transform.localPosition.x, steamWidgetPositions[2]);
		confirmWidget.transform.localPosition = new Vector3(confirmWidget.transform.localPosition.x, steamWidgetPositions[3]);
		isSteamLinkEnabled = true;
		steamCheckSprite.alpha = 1f;
	}

	#region IAuthenticationFlowBehavior

	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();
	}

	#endregion

	#region Button Callbacks

	public void DidTapBackButton()
	{
		// Throws before the sound plays when no delegate is set.
		if(Delegate == null)
		{
			throw new System.Exception("Attempting to complete authentication flow without a delegate");
		}
		
		PlayButtonPressSound();
		Delegate.OnAuthenticationCancellation(this);
	}

	public void DidTapSteamInfoButton()
	{
		PlayButtonPressSound();
		PopupPanelBehavior.Instance.ShowInformationalPopup(PopupPanelType.InfoSteamLink);
	}

	public void DidTapSteamCheckButton()
	{
		PlayButtonPressSound();
		// CreateUserFromUi and HandleCreateUserRequestFinished read this flag later, so its value
		// at submit time decides both whether the identifier is sent and whether the link is set
		// up.
		isSteamLinkEnabled = !isSteamLinkEnabled;
		steamCheckSprite.alpha = isSteamLinkEnabled ? 1f : 0f;
	}

	public void DidTapCreateAccountButton()
	{
		PlayButtonPressSound();
		// Validation happens inside the coroutine, not here.
		StartCoroutine(SubmitUsername());
	}

	public void DidTapLogInButton()
	{
		PlayButtonPressSound();

		GameObject loginPanel = RootBehavior.AttachedObject.AddChild("MainMenuPrefabs/LogInMenuPanel");
		LogInMenuBehavior logInBehavior = (LogInMenuBehavior)loginPanel.GetComponent<PanelControllerBehavior>();
		// Passing the same delegate lets the flow's completion still reach it after this panel is
		// replaced.
		logInBehavior.Delegate = Delegate;
		RootBehavior.ReplaceTopPanelController(logInBehavior, PanelControllerTransitionType.Left);
	}

	#endregion

	private IEnumerator SubmitUsername()
	{
		string errorMessege = GetWhyInputIsntValid();

		// A failed validation only shows an alert. The HUD and the button state are left
		// untouched.
		if(!string.IsNullOrEmpty(errorMessege))
		{
			AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", errorMessege, "OK");
		}
		else
		{
			isWaitingForServer = true;

			OrtusProgressHUD.Instance.ShowProgressHUD("Creating account");

			UpdateLoginButtonIsEnabled();

			User userToCreate = CreateUserFromUi();
			ORHTTPRequest<User> request = HTTPRequestBuilder.CreateAccountRequest(userToCreate);
			InternetCheckerBehavior.Instance.QueueRequest(request);

			// The first check runs at once, then every 0.1 s. For example, a reply at 0.35 s is
			// noticed at the check near 0.4 s.
			while(!request.HasFinished)
			{
				yield return new WaitForSeconds(0.1f);
			}

			// This runs before the flag is cleared and the HUD is hidden, so a delegate call on
			// success happens while the HUD is still up.
			HandleCreateUserRequestFinished(request, userToCreate);

			isWaitingForServer = false;

			OrtusProgressHUD.Instance.HideProgressHUD();

			UpdateLoginButtonIsEnabled();
		}
	}

	private void HandleCreateUserRequestFinished(ORHTTPRequest<User> request, User user)
	{
		RequestOutcomeType requestOutcome;

		// Only a Success outcome continues past this point.
		request.TryHandleFailureWithAlerts(out requestOutcome);
		
		if(requestOutcome == RequestOutcomeType.Success)
		{
			OrtusAnalytics.AccountCreated ();
			if (isSteamLinkEnabled) {
				OrtusSteamManager.Instance.SetUpWithUser (request.MappingResult.Payload);
			}
			// Logs in with the token and the user returned by the server, not the locally built
			// userToCreate.
			CymeMexSettings.Instance.LogIn(request.AcquiredAuthToken, request.MappingResult.Payload);
			if (CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled) {
				OrtusMessengerBehavior.Instance.ShowMessenger ();
			}
			NotifyDelegateOfAuthenticationCreateCompletion();
		}
	}

	#region User Logic

	/// <summary>
	/// Checks email, then username, then password, then the match, and returns the first non-empty
	/// message; null means valid. Email and username are trimmed, but passwords are compared
	/// exactly as typed.
	/// </summary>
	private string GetWhyInputIsntValid()
	{
		string errorMessage = null;
		
		errorMessage = LogInValidation.CheckEmail(enterEmailAddressInput.value.Trim());

		if(!string.IsNullOrEmpty(errorMessage)) { return errorMessage; }
		
		errorMessage = LogInValidation.CheckUsername(enterUsernameInput.value.Trim());
		
		if(!string.IsNullOrEmpty(errorMessage)) { return errorMessage; }
		
		errorMessage = LogInValidation.CheckPassword(enterPasswordInput.value);
		
		if(!string.IsNullOrEmpty(errorMessage)) { return errorMessage; }
		
		if(enterPasswordInput.value != confirmPasswordInput.value) { return "Passwords do not match."; }
		
		return null;
	}

	private User CreateUserFromUi()
	{
		User userToCreate = new User();
		// Trimming here matches what GetWhyInputIsntValid checked.
		userToCreate.Email = enterEmailAddressInput.value.Trim();
		userToCreate.Password = enterPasswordInput.value;
		userToCreate.Username = enterUsernameInput.value.Trim();
		if (isSteamLinkEnabled) {
			userToCreate.SteamIdentifier = OrtusSteamManager.Instance.SteamIdentifier;
		}

		return userToCreate;
	}

	#endregion

	#region Logic Methods

	private void UpdateLoginButtonIsEnabled()
	{
		// Tests only for emptiness after trimming. For example, an email of three spaces keeps the
		// button disabled, while format checks wait until the tap.
		createAccountButton.isEnabled = !isWaitingForServer
			&& !string.IsNullOrEmpty(enterEmailAddressInput.value.Trim())
			&& !string.IsNullOrEmpty(enterUsernameInput.value.Trim())
			&& !string.IsNullOrEmpty(enterPasswordInput.value)
			&& !string.IsNullOrEmpty(confirmPasswordInput.value);
	}

	private void NotifyDelegateOfAuthenticationCreateCompletion()
	{
		if(Delegate == null)
		{
			throw new System.Exception("Attempting to complete authentication flow without a delegate");
		}

		// Reached only after a successful request.
		Delegate.OnCreateAccountCompletion(this);
	}

	#endregion
}
