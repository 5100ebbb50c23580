/*
 * Changes the logged-in user's username after confirming their password with a fresh login. It
 * needs an already logged-in user, because the login step takes its email from LoggedInUser. A tap
 * checks the username and password locally and queues the login. On success, a coroutine sends the
 * change-username request with the new username and the same password and polls until it finishes.
 * A successful change refreshes the stored user and shows an alert whose dismissal pops the panel.
 */
using System.Collections;

using UnityEngine;

using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;

public class ChangeUsernameMenuBehavior : PanelControllerBehavior, IAlertMenuBehaviorDelegate
{
    public UIInput usernameInput;
    public UIInput passwordInput;
    public UIButton backButton;
    public UIButton changeUsernameButton;

    /// <summary>
    /// Set only on a successful change, and read when the success alert is dismissed.
    /// </summary>
    bool succeededChangingUsername;

    bool isWaitingForServer;
    /// <summary>
    /// Setting this refreshes the button, so it stays disabled while a request is in flight.
    /// </summary>
    bool IsWaitingForServer
    {
        get { return isWaitingForServer; }
        set
        {
            isWaitingForServer = value;
            UpdateChangeUsernameButton();
        }
    }

    #region User Interface

    #region Button Callbacks

    public void DidTapChangeUsername()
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

        UpdateChangeUsernameButton();

        usernameInput.onChange.Add(new EventDelegate(UpdateChangeUsernameButton));
        passwordInput.onChange.Add(new EventDelegate(UpdateChangeUsernameButton));
    }

    #endregion

    #region Style/Layout Methods

    void StyleUI()
    {
        UIInputOrtusExtension.ApplyNewInputStyle(
            usernameInput, NewInputStyle.DefaultInputStyle());
        UIInputOrtusExtension.ApplyNewInputStyle(
            passwordInput, NewInputStyle.DefaultInputStyle());

        UIButtonOrtusExtension.ApplyNewButtonStyle(
            changeUsernameButton, NewButtonStyle.DefaultButtonStyle());
        UIButtonOrtusExtension.ApplyNewButtonStyle(
            backButton, NewButtonStyle.DefaultButtonStyle());
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Gets the local validation issues with user information.
    /// </summary>
    /// <returns>An error message about why the input cannot be submitted, <c>null</c> if it is submittable.</returns>
    string GetWhyInputIsntValid()
    {
        // The username is checked before the password, so a bad username is reported even when the
        // password is also invalid.
        string invalidReason = LogInValidation.CheckUsername(
            usernameInput.value);
        if (!string.IsNullOrEmpty(invalidReason))
            return invalidReason;

        invalidReason = LogInValidation.CheckPassword(
            passwordInput.value);
        if (!string.IsNullOrEmpty(invalidReason))
            return invalidReason;

        return invalidReason;
    }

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
            // Both fields are cleared after a local validation failure, so the user re-enters
            // everything.
            ResetMenu();
        }
        else
        {
            IsWaitingForServer = true;

            User fakeUser = new User();
            // The email comes from the stored user rather than from input, so the password is
            // checked against the account already logged in.
            fakeUser.Email = CymeMexSettings.Instance.LoggedInUser.Email;
            fakeUser.Password = passwordInput.value;

            var request = HTTPRequestBuilder.LoginRequest(
                fakeUser, HandleLogInSuccess, HandleLogInFailure);
            InternetCheckerBehavior.Instance.QueueRequest(request);
            LogHelper.Log("Login request sent, waiting for server.");

            OrtusProgressHUD.Instance.ShowProgressHUD("Changing username");
        }
    }

    void HandleLogInSuccess(ORHTTPRequest<User> request)
    {
        // Stores the token and user that SubmitChangeUsernameRequest then reads.
        CymeMexSettings.Instance.LogIn(request.AcquiredAuthToken, request.MappingResult.Payload);

        LogHelper.Log("Login request succeeded, calling SubmitChangePasswordRequest.");
        StartCoroutine(SubmitChangeUsernameRequest());
    }

    void HandleLogInFailure(ORHTTPRequest<User> request)
    {
        IsWaitingForServer = false;
        OrtusProgressHUD.Instance.HideProgressHUD();
        ResetMenu();

        if (request.MappingResult != null)
        {
            // A wrong password and an unknown user both show the same "Password is incorrect."
            // notice. Any other failure uses the generic alerts.
            bool wasBadPasswordException = request.MappingResult.SubCode ==
                ServiceReturnCodeMinor.UserDTOPasswordValidation ||
                request.MappingResult.SubCode == ServiceReturnCodeMinor.UserDTOUserNotFound;

            if (wasBadPasswordException)
            {
                AlertRootBehavior.Instance.PresentAlertPanel(
                    "NOTICE", "Password is incorrect.", "OK");
                return;
            }
        }

        request.TryHandleFailureWithAlerts();
    }

    /// <summary>
    /// Calls HTTPRequestBuilder's ChangeUsernameRequest.
    /// </summary>
    /// <returns>The coroutine enumerator.</returns>
    IEnumerator SubmitChangeUsernameRequest()
    {
        // The username and password are written onto the User returned by LoggedInUser, and that
        // same object goes to RefreshLoggedInUser on success.
        User user = CymeMexSettings.Instance.LoggedInUser;
        user.Username = usernameInput.value;
        user.Password = passwordInput.value;

        var request = HTTPRequestBuilder.ChangeUsernameRequest(
            user, CymeMexSettings.Instance.AuthToken);
        InternetCheckerBehavior.Instance.QueueRequest(request);
        LogHelper.Log("Change Username request sent, waiting for server.");

        // Polls every 0.1 seconds until the request has finished, then clears the waiting state
        // and the HUD whatever the outcome.
        while (!request.HasFinished)
        {
            yield return new WaitForSeconds(0.1f);
        }

        IsWaitingForServer = false;
        OrtusProgressHUD.Instance.HideProgressHUD();

        RequestOutcomeType requestOutcome;
        request.TryHandleFailureWithAlerts(out requestOutcome);
        // Only Success refreshes the stored user and shows the alert that calls back into this
        // menu. Any other outcome clears both fields.
        if (requestOutcome == RequestOutcomeType.Success)
        {
            succeededChangingUsername = true;
            CymeMexSettings.Instance.RefreshLoggedInUser(user);
            AlertRootBehavior.Instance.PresentAlertPanel(
                "NOTICE", "Your username has been changed.", "OK", this);
        }
        else
        {
            ResetMenu();
        }
    }

    #endregion

    void UpdateChangeUsernameButton()
    {
        // Both fields must hold text and no request may be pending. Content is checked only on
        // tap.
        changeUsernameButton.isEnabled = !string.IsNullOrEmpty(usernameInput.value) &&
            !string.IsNullOrEmpty(passwordInput.value) && !isWaitingForServer;
    }

    /// <summary>
    /// Resets and clears all data on this menu back to the initial state.
    /// </summary>
    void ResetMenu()
    {
        usernameInput.value = string.Empty;
        passwordInput.value = string.Empty;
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
        // Button index 0 after success pops back to the previous panel; otherwise the fields are
        // cleared.
        if (index == 0)
        {
            if (succeededChangingUsername)
            {
                RootBehavior.PopPanelController(PanelControllerTransitionType.Right);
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
