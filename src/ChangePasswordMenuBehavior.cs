/*
 * Lets a user replace their password by first logging in again with the current or temporary
 * password and only then sending the change. SetUp has to run before use: it stores the email and
 * delegate and picks the prompt and error text by whether someone is already logged in. A tap
 * checks the three fields locally and queues a login request. On success, CymeMexSettings.LogIn
 * stores the token and user, and a coroutine sends the change-password request and polls until it
 * finishes. The success alert uses this menu as its delegate, and dismissing it either pops the
 * panel or hands control to the authentication delegate.
 */
using System;
using System.Collections;

using UnityEngine;

using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;

public class ChangePasswordMenuBehavior : PanelControllerBehavior, IAlertMenuBehaviorDelegate
{
    public UILabel instructionsLabel;
    public UIInput currentPasswordInput;
    public UIInput newPasswordInput;
    public UIInput confirmPasswordInput;
    public UIButton backButton;
    public UIButton changePasswordButton;

    /// <summary>
    /// Shown when the login step rejects the password. SetUp words it to match the current-password
    /// or temporary-password prompt.
    /// </summary>
    string badPasswordError;
    /// <summary>
    /// Captured before the login request, because a successful login makes IsLoggedIn true. It
    /// later decides whether the messenger is shown.
    /// </summary>
    bool wasAlreadyLoggedIn;

    string UserEmail { get; set; }
    /// <summary>
    /// A null Delegate means the panel simply pops itself after a successful change.
    /// </summary>
    IAuthenticationFlowDelgate Delegate { get; set; }

    bool isWaitingForServer;
    /// <summary>
    /// Writing this property also re-checks the submit button, so the button stays disabled through
    /// the whole login and change sequence and cannot queue a second request.
    /// </summary>
    bool IsWaitingForServer
    {
        get { return isWaitingForServer; }
        set
        {
            isWaitingForServer = value;
            UpdateChangePasswordButton();
        }
    }

    /// <summary>
    /// Set only when the change request reports Success. The alert dismissal handler reads it to
    /// decide whether to move on or clear the fields.
    /// </summary>
    bool succeededChangingPassword;

    #region User Interface

    #region Button Callbacks

    public void DidTapChangePassword()
    {
        PlayButtonPressSound();
        SubmitLogInRequest();
    }

    public void DidTapBack()
    {
        PlayButtonPressSound();
        RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
    }

    public override void DidPressAndroidBackButton()
    {
        DidTapBack();
    }

    #endregion

    #endregion

    #region Internal Logic

    #region Unity Convenience Methods

    void Start()
    {
        StyleUI();

        UpdateChangePasswordButton();

        currentPasswordInput.onChange.Add(new EventDelegate(UpdateChangePasswordButton));
        newPasswordInput.onChange.Add(new EventDelegate(UpdateChangePasswordButton));
        confirmPasswordInput.onChange.Add(new EventDelegate(UpdateChangePasswordButton));
    }

    #endregion

    #region Setup

    public void SetUp(string userEmail, IAuthenticationFlowDelgate authDelegate = null)
    {
        UserEmail = userEmail;
        Delegate = authDelegate;

        // A logged-out user arrives here with an emailed temporary password, so the field hint,
        // instructions and bad-password message all change with the login state.
        if (CymeMexSettings.Instance.IsLoggedIn)
        {
            currentPasswordInput.defaultText = "Current Password";
            instructionsLabel.text = "Please input your current password followed by your " +
                     "new password.";
            badPasswordError = "Incorrect current password, please try again.";
        }
        else
        {
            Delegate = authDelegate;
            currentPasswordInput.defaultText = "Temporary Password";
            instructionsLabel.text = "Please input the temporary password emailed to " +
                     "you followed by your new password.";
            badPasswordError = "Incorrect temporary password, " +
                     "please try again.";
        }
    }

    #region Style/Layout Methods

    void StyleUI()
    {
        UIInputOrtusExtension.ApplyNewInputStyle(
            currentPasswordInput, NewInputStyle.DefaultInputStyle());
        UIInputOrtusExtension.ApplyNewInputStyle(
            newPasswordInput, NewInputStyle.DefaultInputStyle());
        UIInputOrtusExtension.ApplyNewInputStyle(
            confirmPasswordInput, NewInputStyle.DefaultInputStyle());

        UIButtonOrtusExtension.ApplyNewButtonStyle(
            changePasswordButton, NewButtonStyle.DefaultButtonStyle());
        UIButtonOrtusExtension.ApplyNewButtonStyle(
            backButton, NewButtonStyle.DefaultButtonStyle());
    }

    #endregion

    #region WebService Communication

    /// <summary>
    /// Calls the HTTPRequestBuilder's LoginRequest.
    /// </summary>
    void SubmitLogInRequest()
    {
        string badInput = GetWhyInputIsntValid();
        if (!string.IsNullOrEmpty(badInput))
        {
            AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", badInput, "OK");
            ResetMenu();
        }
        else
        {
            IsWaitingForServer = true;
            wasAlreadyLoggedIn = CymeMexSettings.Instance.IsLoggedIn;

            // Only Email and Password are filled in, because this User only carries the login
            // credentials; the password comes from the current-password field.
            User fakeUser = new User();
            fakeUser.Email = UserEmail;
            fakeUser.Password = currentPasswordInput.value;

            var request = HTTPRequestBuilder.LoginRequest(
                fakeUser, HandleLogInSuccess, HandleLogInFailure);
            // The request is queued rather than sent directly. The two handlers given to
            // LoginRequest continue the flow when it completes.
            InternetCheckerBehavior.Instance.QueueRequest(request);
            LogHelper.Log("Login request sent, waiting for server.");

            OrtusProgressHUD.Instance.ShowProgressHUD("Changing password");
        }
    }

    void HandleLogInSuccess(ORHTTPRequest<User> request)
    {
        // Stores the token and returned user so that SubmitChangePasswordRequest can read
        // LoggedInUser and AuthToken.
        CymeMexSettings.Instance.LogIn(request.AcquiredAuthToken, request.MappingResult.Payload);

        LogHelper.Log("Login request succeeded, calling SubmitChangePasswordRequest.");
        StartCoroutine(SubmitChangePasswordRequest());
    }

    void HandleLogInFailure(ORHTTPRequest<User> request)
    {
        IsWaitingForServer = false;
        OrtusProgressHUD.Instance.HideProgressHUD();
        ResetMenu();

        if (request.MappingResult != null)
        {
            // A password validation failure and an unknown user both get the same bad-password
            // message. Any other failure, or one with no MappingResult, falls through to the
            // generic alerts.
            bool wasBadPasswordException = request.MappingResult.SubCode ==
                ServiceReturnCodeMinor.UserDTOPasswordValidation ||
                request.MappingResult.SubCode == ServiceReturnCodeMinor.UserDTOUserNotFound;

            if (wasBadPasswordException)
            {
                AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", badPasswordError, "OK");
                return;
            }
        }

        request.TryHandleFailureWithAlerts();
    }

    /// <summary>
    /// Calls HTTPRequestBuilder's ChangePasswordRequest.
    /// </summary>
    /// <returns>The coroutine enumerator.</returns>
    IEnumerator SubmitChangePasswordRequest()
    {
        User user = CymeMexSettings.Instance.LoggedInUser;
        // The new password is set on the User returned by LoggedInUser and sent with the auth
        // token just stored by the login step.
        user.Password = newPasswordInput.value;

        var request = HTTPRequestBuilder.ChangePasswordRequest(
            user, CymeMexSettings.Instance.AuthToken);
        InternetCheckerBehavior.Instance.QueueRequest(request);
        LogHelper.Log("Change Password request sent, waiting for server.");

        // Polls every 0.1 seconds, so the code after the loop runs only once the request has
        // finished, whatever its outcome.
        while (!request.HasFinished)
        {
            yield return new WaitForSeconds(0.1f);
        }

        IsWaitingForServer = false;
        OrtusProgressHUD.Instance.HideProgressHUD();

        RequestOutcomeType requestOutcome;
        // Failure alerts come from TryHandleFailureWithAlerts. Only an outcome of Success counts
        // as a completed change.
        request.TryHandleFailureWithAlerts(out requestOutcome);
        if (requestOutcome == RequestOutcomeType.Success)
        {
            succeededChangingPassword = true;
            AlertRootBehavior.Instance.PresentAlertPanel(
                "NOTICE", "Your password has been changed.", "OK", this);
            // The messenger appears only when the user was logged out before this flow, that is,
            // when they logged in here with a temporary password.
            if (!wasAlreadyLoggedIn)
                OrtusMessengerBehavior.Instance.ShowMessenger();
        }
        else
        {
            ResetMenu();
        }
    }

    #endregion

    #endregion

    #region Helper Methods

    /// <summary>
    /// Gets the local validation issues with user information.
    /// </summary>
    /// <returns>An error message about why the input cannot be submitted, <c>null</c> or empty if it is submittable.</returns>
    string GetWhyInputIsntValid()
    {
        string invalidReason = LogInValidation.CheckPassword(currentPasswordInput.value);
        if (!string.IsNullOrEmpty(invalidReason))
            return invalidReason;

        invalidReason = LogInValidation.CheckPassword(newPasswordInput.value);
        if (!string.IsNullOrEmpty(invalidReason))
            return invalidReason;

        // Checks run in a fixed order and the first failure wins. Example: if both passwords pass
        // CheckPassword and current, new and confirm are all the same text, the match test yields
        // empty and the next test returns "Passwords must be different."
        invalidReason = (newPasswordInput.value == confirmPasswordInput.value) ? string.Empty : "Passwords do not match.";
        if (string.IsNullOrEmpty(invalidReason))
            invalidReason = (currentPasswordInput.value != newPasswordInput.value) ? string.Empty : "Passwords must be different.";

        return invalidReason;
    }

    /// <summary>
    /// Updates whether the change password button is enabled.
    /// </summary>
    void UpdateChangePasswordButton()
    {
        // Enabled only when all three fields hold text and no request is pending. Content is not
        // checked here; GetWhyInputIsntValid does that on tap.
        changePasswordButton.isEnabled = !string.IsNullOrEmpty(currentPasswordInput.value) &&
            !string.IsNullOrEmpty(newPasswordInput.value) &&
            !string.IsNullOrEmpty(confirmPasswordInput.value) &&
            !isWaitingForServer;

    }

    void MoveToNextMenuAfterChangingPassword()
    {
        // With no delegate the panel pops itself. With one, the delegate is told login completed
        // and takes over navigation.
        if (Delegate == null)
        {
            RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
        }
        else
        {
            Delegate.OnLoginCompletion(this);
        }
    }

    /// <summary>
    /// Resets and clears all data on this menu back to the initial state.
    /// </summary>
    void ResetMenu()
    {
        LogHelper.Log("Resetting Menu");
        currentPasswordInput.value = string.Empty;
        newPasswordInput.value = string.Empty;
        confirmPasswordInput.value = string.Empty;
    }

    #region IAlertMenuBehaviorDelegate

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
        // Button index 0 after a successful change leaves the menu; otherwise the fields are
        // cleared.
        if (index == 0)
        {
            if (succeededChangingPassword)
            {
                MoveToNextMenuAfterChangingPassword();
            }
            else
            {
                ResetMenu();
            }
        }
    }

    #endregion

    #endregion

    #endregion
}
