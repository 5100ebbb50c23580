/*
 * Runs a login panel that styles its widgets and enables the login button only while both fields
 * have text and no request is pending. SubmitLogin validates the input, queues an HTTP login
 * request and polls it until it finishes. On success it stores the auth token and user, updates
 * the Steam link state and tells the assigned Delegate that login completed. The back button tells
 * the Delegate that the flow was cancelled. The create-account and forgot-password handlers and
 * the static GoToLogInMenu pass the same delegate on to the panels they open. An optional Steam
 * checkbox decides whether the Steam identifier is sent and how the response is applied.
 */
using UnityEngine;
using System.Collections;
using System;
using DarkTonic.MasterAudio;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;

public class LogInMenuBehavior : PanelControllerBehavior {
	
	public UILabel headerLabel;
	
	public UIInput usernameInput;
	public UIInput passwordInput;
	
	public UIButton createNewAccountButton;
	public UIButton forgotPasswordButton;
	public UIButton backButton;
	
	public UIButton loginButton;
	
	
	
	/// <summary>
	/// Set around the server wait in SubmitLogin; while it is true, UpdateLoginButtonIsEnabled
	/// keeps the login button disabled, so a second tap can't queue another request.
	/// </summary>
	private bool isWaitingForServer = false;
	
	
	
	#region steam link stuff
	
	/// <summary>
	/// Set true by ShowSteamLinkButton and flipped by the check button; SubmitLogin reads it both
	/// when building the request and when applying the response.
	/// </summary>
	private bool isSteamLinkEnabled = false;
	
	public UILabel steamLabel;
	
	public UISprite steamCheckSprite;
	
	public UIButton steamInfoButton;
	
	public UIButton steamCheckButton;
	
	public UIWidget emailWidget;
	
	public UIWidget passwordWidget;
	
	public UIWidget steamWidget;
	
	/// <summary>
	/// Y positions used when the Steam row is visible: index 0 is for the email widget and index 1
	/// is for the password widget.
	/// </summary>
	private int[] steamWidgetPositions = { 150, 80 };
	
	#endregion
	
	
	
	public IAuthenticationFlowDelgate Delegate
	{
		get;
		set;
	}
	
	#region unity lifecycle
	
	// Use this for initialization
	void Start () {
		StyleLabels();
		StyleInput();
		StyleButtons();
		
		// Called once here so the button starts disabled for empty fields; after that, the
		// onChange delegates keep it in step.
		UpdateLoginButtonIsEnabled();
		
		AddInputEventDelegates();

        if (OrtusSteamManager.Instance.ShouldShowSteamLinkOnLogin)
        {
            ShowSteamLinkButton();
        }
	}
	
	private void AddInputEventDelegates()
	{
		// onChange fires on each edit, so the enabled state is recomputed on every keystroke in
		// either field.
		usernameInput.onChange.Add( new EventDelegate(UpdateLoginButtonIsEnabled) );
		passwordInput.onChange.Add( new EventDelegate(UpdateLoginButtonIsEnabled) );
	}
	
	#endregion
	
	
	
	#region styling
	
	private void StyleLabels () 
	{
		headerLabel.ApplyNewLabelStyle( NewLabelStyle.HeaderStyle() );
		steamLabel.ApplyNewLabelStyle( NewLabelStyle.SmallTextLabelStyle() );
	}
	
	public void StyleInput()
	{
		usernameInput.ApplyNewInputStyle( NewInputStyle.DefaultInputStyle() );
		passwordInput.ApplyNewInputStyle( NewInputStyle.DefaultInputStyle() );
	}
	
	private void StyleButtons()
	{
		createNewAccountButton.ApplyNewButtonStyle( NewButtonStyle.DefaultButtonStyle() );
		forgotPasswordButton.ApplyNewButtonStyle( NewButtonStyle.DefaultButtonStyle() );
		backButton.ApplyNewButtonStyle( NewButtonStyle.DefaultButtonStyle() );
		loginButton.ApplyNewButtonStyle( NewButtonStyle.DefaultButtonStyle() );
		
		
		steamInfoButton.ApplyNewButtonStyle( NewButtonStyle.DefaultButtonStyle() );
		steamCheckButton.ApplyNewButtonStyle( NewButtonStyle.DefaultButtonStyle() );
	}
	
	#endregion
    
    
    #region steam link button

    /// <summary>
    /// Makes the Steam row visible and moves the email and password widgets to the fixed Y values,
    /// keeping their X. It also starts the checkbox ticked, so linking is on by default.
    /// </summary>
    private void ShowSteamLinkButton()
    {
        // unfade it in
        steamWidget.alpha = 1f;
		
		// position the other two widgets at the appropriate spot
		emailWidget.transform.localPosition = new Vector3( emailWidget.transform.localPosition.x, (float)steamWidgetPositions[0] );
		passwordWidget.transform.localPosition = new Vector3( passwordWidget.transform.localPosition.x, (float)steamWidgetPositions[1] );
		
        isSteamLinkEnabled = true;
		steamCheckSprite.alpha = 1f;
    }
    #endregion

	
	
	#region onClick buttons
	
	#region default panel controller behaviors

	/// <summary>
	/// Routed to the same handler as the on-screen back button, so it also plays the sound and
	/// cancels the flow.
	/// </summary>
	public override void DidPressAndroidBackButton()
	{
		DidTapBackButton();		
	}
	
	#endregion
	
	
	public void DidTapBackButton () 
	{
		PlayButtonPressSound();
		NotifyDelegateOfAuthenticationCancellation();
	}
	
	#region steam link stuff
	
	public void DidTapSteamInfoButton ()
	{
		PlayButtonPressSound();

		PopupPanelBehavior.Instance.ShowInformationalPopup( PopupPanelType.InfoSteamLink );
	}
	
	public void DidTapSteamCheckButton ()
	{
		PlayButtonPressSound();
		
		isSteamLinkEnabled = !isSteamLinkEnabled;
		// The sprite alpha mirrors the flag: 1 when linking is on, 0 when it is off.
		steamCheckSprite.alpha = (isSteamLinkEnabled ? 1f : 0f);
	}
	
	#endregion
	
	
	public void DidTapCreateAccountButton () 
	{
		PlayButtonPressSound();
		
		// Account creation goes through the age check panel when the birth date passes or the
		// cached one is stale; otherwise an alert blocks it. This panel is replaced, not pushed
		// over.
		if ( CymeMexSettings.Instance.IsBirthDateOldEnough() || CymeMexSettings.Instance.IsBirthDateCacheOld() )
		{
			GameObject ageCheckMenu = NGUIToolsExtras.AddChild (RootBehavior.AttachedObject, "MainMenuPrefabs/AgeCheckMenuPanel");
			AgeCheckMenuBehavior ageMenuBehavior = ageCheckMenu.GetComponent<PanelControllerBehavior> () as AgeCheckMenuBehavior;
			ageMenuBehavior.Delegate = this.Delegate;
			RootBehavior.ReplaceTopPanelController (ageMenuBehavior, PanelControllerTransitionType.Left);
		}
		else
		{
			AlertRootBehavior.Instance.PresentAlertPanel( "NOTICE", "Sorry, you can't create an account due to age restrictions.", "OK", (IAlertMenuBehaviorDelegate)null );
		}
	}
	
	public void DidTapLogInButton () 
	{
		// Taps are ignored while an alert is shown, for example the failure alert from the
		// previous attempt.
		if (AlertRootBehavior.Instance.IsShowingAlert) {
			return;
		}
		
		PlayButtonPressSound();
		
		StartCoroutine( this.SubmitLogin() );
	}
	
	/// <summary>
	/// Builds a User from the fields, queues the request and checks it every 0.1 s. A version
	/// mismatch shows an update alert, other failures use the request's own alert handling, and
	/// success stores the login and notifies the delegate.
	/// </summary>
	private IEnumerator SubmitLogin ()
	{
		// really, if they press the button when it isn't enabled, something is wrong in the app... but just to be safe...
		var whyIsntValid = this.GetWhyInputIsntValid();
		// A non-empty message means the input is invalid; it is shown in an alert, and nothing is
		// sent.
		if ( !string.IsNullOrEmpty( whyIsntValid ) ) 
		{
			AlertRootBehavior.Instance.PresentAlertPanel( "NOTICE", whyIsntValid, "OK", (IAlertMenuBehaviorDelegate)null );
			yield break;
		}
		
        OrtusProgressHUD.Instance.ShowProgressHUD("Logging In");
		
		User user = new User ();
		if ( usernameInput.value.Contains("@") )
			user.Email = usernameInput.value.Trim ();
		else
			user.Username = usernameInput.value.Trim ();
		user.Password = passwordInput.value;
		if ( isSteamLinkEnabled )
			user.SteamIdentifier = OrtusSteamManager.Instance.SteamIdentifier;
		
        var request = HTTPRequestBuilder.LoginRequest(user);
        InternetCheckerBehavior.Instance.QueueRequest(request);
		
		isWaitingForServer = true;
        OrtusProgressHUD.Instance.ShowProgressHUD("Waiting for server");
		UpdateLoginButtonIsEnabled();
		
        // The coroutine polls instead of waiting for a callback; the HUD and the disabled button
        // stay up until HasFinished is true.
        while (!request.HasFinished)
        {
            yield return new WaitForSeconds(0.1f);
        }
		
		// Cleared before the outcome is inspected, so the button becomes enabled again on every
		// path.
		isWaitingForServer = false;
        OrtusProgressHUD.Instance.HideProgressHUD();
        UpdateLoginButtonIsEnabled();
		
        RequestOutcomeType requestOutcome = request.GetOutcomeType();
        if (requestOutcome != RequestOutcomeType.Success)
        {
            // something is wrong

            // client server version mismatch
            if (request.MappingResult != null && request.MappingResult.SubCode == ServiceReturnCodeMinor.ClientServerVersionMismatch)
            {
            	var alertMenuEvents = new AlertMenuEvents();
				var alertButtonLabel = "OK";
            	// Only desktop players get an UPDATE button that opens a download page when the
            	// alert is dismissed; other platforms get a plain OK.
            	var standalonePlatform = (Application.platform == RuntimePlatform.WindowsPlayer ||
					                       Application.platform == RuntimePlatform.LinuxPlayer ||
					                       Application.platform == RuntimePlatform.OSXPlayer);
            	if ( standalonePlatform )
				{
					alertMenuEvents.DidDismissWithIndex += (AlertMenuBehavior behavior, int index) => {
	                	Application.OpenURL("http://updates.example/software");
	            	};
					alertButtonLabel = "UPDATE";
				}
				
                AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", 
					"A new version of CymeMex is available. Please update to continue playing.", 
				alertButtonLabel, alertMenuEvents);
            }
            else
            {
                // Any other failure, including one with a null MappingResult, goes to the
                // request's own alert handling.
                request.TryHandleFailureWithAlerts();
            }
        }
        else
        {
            // This check is always true here, because the outer if already handled every
            // non-success outcome.
            if ( requestOutcome == RequestOutcomeType.Success )
            {
                // With linking on, the Steam manager is set up from the returned user. With it
                // off, an account that already carries a Steam identifier is still marked as
                // linked.
                if ( isSteamLinkEnabled )
				{
                    OrtusSteamManager.Instance.SetUpWithUser(request.MappingResult.Payload);
				}
				else if ( !string.IsNullOrEmpty(request.MappingResult.Payload.SteamIdentifier) )
				{
					// if they logged in using their username, we need to know if the account they're logging into has a steam link
					OrtusSteamManager.Instance.IsOrtusAccountLinked = true;
				}
                
                // The login is stored before the delegate is notified, so the delegate already
                // sees the logged-in state.
                CymeMexSettings.Instance.LogIn(request.AcquiredAuthToken, request.MappingResult.Payload);
                OrtusMessengerBehavior.Instance.ShowMessenger();
				
				NotifyDelegateOfAuthenticationLoginCompletion();
            }
        }
	}
	
	/// <summary>
	/// Returns null or empty when both fields pass. The username is checked first and its message
	/// wins, so the password message appears only once the username is fine.
	/// </summary>
	public string GetWhyInputIsntValid ()
	{
		// check username
		string whyUsernameIsntValid = null;
		// yes, it's ok for email addresses to contain '@'
		if ( usernameInput.value.Contains("@") )
			whyUsernameIsntValid = LogInValidation.CheckEmail( usernameInput.value.Trim () );
		else
			whyUsernameIsntValid = LogInValidation.CheckUsername( usernameInput.value.Trim () );
		if ( !string.IsNullOrEmpty (whyUsernameIsntValid) ) 
		{
			return whyUsernameIsntValid;
		}
		
		// check password
		string whyPasswordIsntValid = LogInValidation.CheckPassword ( passwordInput.value );
		return whyPasswordIsntValid;
	}
	
	public void DidTapForgotPasswordButton () 
	{
		PlayButtonPressSound();
		
		GameObject forgotPasswordMenu = NGUIToolsExtras.AddChild (RootBehavior.AttachedObject, "MainMenuPrefabs/ForgotPasswordPanel");
		ForgotPasswordMenuBehavior forgotPasswordMenuBehavior = forgotPasswordMenu.GetComponent<PanelControllerBehavior> () as ForgotPasswordMenuBehavior;
		forgotPasswordMenuBehavior.Delegate = this.Delegate;
		// Pushed instead of replaced, unlike the create-account path, so this panel stays
		// underneath.
		RootBehavior.PushPanelController (forgotPasswordMenuBehavior, PanelControllerTransitionType.Left);
	}
	
	#endregion
	
	private void UpdateLoginButtonIsEnabled()
	{
		// Only the username is trimmed, so a username of spaces counts as empty, but a password of
		// spaces still enables the button.
		bool buttonIsEnabled = !string.IsNullOrEmpty( usernameInput.value.Trim() ) &&
							   !string.IsNullOrEmpty( passwordInput.value ) &&
							   !isWaitingForServer;
		loginButton.isEnabled = buttonIsEnabled;
	}
	
	
	
	#region private helper methods
	
	/// <summary>
	/// Both notify helpers throw if Delegate was never assigned, so whoever creates this panel must
	/// set Delegate first.
	/// </summary>
	private void NotifyDelegateOfAuthenticationCancellation () {
		if (Delegate == null) 
			throw new Exception ("Attempting to complete authentication flow without a delegate");
		
		Delegate.OnAuthenticationCancellation (this);
	}
	
	private void NotifyDelegateOfAuthenticationLoginCompletion () {
		if (Delegate == null) 
			throw new Exception ("Attempting to complete authentication flow without a delegate");
		
		Delegate.OnLoginCompletion (this);
	}
	
	#endregion
	
	
	#region helper methods
	
	/// <summary>
	/// Opens the age check panel only for a user who hasn't logged in and passes the birth-date
	/// rule. Everyone else, including users who fail that rule, gets the login panel pushed
	/// directly.
	/// </summary>
	public static void GoToLogInMenu (IRootBehavior rootBehavior, IAuthenticationFlowDelgate authenticationFlowDelegate) 
	{
		// if we haven't logged in, do the age check
		if ( !CymeMexSettings.Instance.HasLoggedIn && ( CymeMexSettings.Instance.IsBirthDateOldEnough() || CymeMexSettings.Instance.IsBirthDateCacheOld() ) )
		{
			GameObject ageCheckMenu = NGUIToolsExtras.AddChild (rootBehavior.AttachedObject, "MainMenuPrefabs/AgeCheckMenuPanel");
			AgeCheckMenuBehavior ageMenuBehavior = ageCheckMenu.GetComponent<PanelControllerBehavior> () as AgeCheckMenuBehavior;
			ageMenuBehavior.Delegate = authenticationFlowDelegate;					
			rootBehavior.PushPanelController (ageMenuBehavior, PanelControllerTransitionType.Left);
		}
		else // otherwise go straight to the login menu
		{			
			GameObject logInMenu = NGUIToolsExtras.AddChild (rootBehavior.AttachedObject, "MainMenuPrefabs/LogInMenuPanel");
			LogInMenuBehavior logInMenuBehavior = logInMenu.GetComponent<PanelControllerBehavior> () as LogInMenuBehavior;
			logInMenuBehavior.Delegate = authenticationFlowDelegate;					
			rootBehavior.PushPanelController (logInMenuBehavior, PanelControllerTransitionType.Left);
		}
	}
	
	#endregion
}
