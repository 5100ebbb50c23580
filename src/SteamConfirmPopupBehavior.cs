/*
 * Asks for the account password before linking or unlinking the Steam account. SetUp styles the
 * controls, disables submit, records the mode and sets the texts, and DidChangePasswordInput
 * enables submit only while the password is not empty. Submit checks the password locally, then
 * sets fields on the logged-in user and queues a link or unlink request with the auth token,
 * showing a progress HUD. On success the Steam manager is updated, the popup hidden and the
 * account menu on top of the panel stack reloaded; on failure the HUD is hidden and the request
 * shows its own alerts.
 */
using System;
using CymeMex.Models.DTO.v1;
using UnityEngine;
using CymeMex.Webservice;
using DarkTonic.MasterAudio;

public class SteamConfirmPopupBehavior : MonoBehaviour
{
    public UIWidget widget;
    public UIInput passwordInput;
    public UIButton closeButton;
    public UIButton submitButton;
    public UILabel headerLabel;
    public UILabel contentLabel;
    /// <summary>
    /// Chosen in SetUp and read on submit to pick the link or unlink request.
    /// </summary>
    bool shouldCreateLink;

    public void SetUp(bool isCreateLink)
    {
        closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        submitButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        passwordInput.ApplyNewInputStyle(NewInputStyle.DefaultInputStyle());

        // Submit stays disabled until DidChangePasswordInput sees a non-empty value.
        submitButton.isEnabled = false;

        shouldCreateLink = isCreateLink;
        if (isCreateLink) {
            headerLabel.text = "Link Steam Account";
            contentLabel.text = "Linking your Steam Account will allow you to automatically log in," +
                                " earn achievements and find your Steam friends already in Ortus. " +
                                "Your Steam account can only be linked to one Ortus account.";
        } else {
            headerLabel.text = "Unlink Steam Account";
            contentLabel.text = "Unlinking your Ortus Account will remove your ability to automatically " +
                                "log in and earn achievements. But, it will allow you to link a new Steam account.";
        }
    }

    public void DidChangePasswordInput()
    {
        bool emptyPassword = String.IsNullOrEmpty(passwordInput.value);

        submitButton.isEnabled = !emptyPassword;
    }

    public void DidPressCancelButton()
    {
        MasterAudio.PlaySound("confirmation");
        PopupPanelBehavior.Instance.HidePopup();
    }

    public void DidPressSubmitButton()
    {
        // An empty password does nothing, not even the sound.
        if (!String.IsNullOrEmpty(passwordInput.value))
        {
            MasterAudio.PlaySound("confirmation");
            string warning = LogInValidation.CheckPassword(passwordInput.value);
            // A non-empty warning means the password failed the local check; it is shown as an
            // alert and no request is sent.
            if (!String.IsNullOrEmpty(warning))
            {
                AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", warning, "OK");
            }
            else
            {
                if (shouldCreateLink)
                {
                    // The Steam identifier and password are set on the user object returned by
                    // LoggedInUser before it is sent.
                    User userToLink = CymeMexSettings.Instance.LoggedInUser;
                    userToLink.SteamIdentifier = OrtusSteamManager.Instance.SteamIdentifier;
                    userToLink.Password = passwordInput.value;

                    ORHTTPRequest<User> linkRequest = HTTPRequestBuilder.LinkSteamRequest(userToLink,
                                                      CymeMexSettings.Instance.AuthToken,
                                                      HandleSteamLinkSuccess,
                                                      HandleSteamLinkFailure);
                    InternetCheckerBehavior.Instance.QueueRequest(linkRequest);
                    // The HUD is shown right after queueing; each callback hides it.
                    OrtusProgressHUD.Instance.ShowProgressHUD("Linking Steam Account");
                }
                else
                {
                    User userToUnlink = CymeMexSettings.Instance.LoggedInUser;
                    userToUnlink.Password = passwordInput.value;

                    ORHTTPRequest<User> unlinkRequest = HTTPRequestBuilder.UnlinkSteamRequest(userToUnlink,
                                                        CymeMexSettings.Instance.AuthToken,
                                                        HandleSteamUnlinkSuccess,
                                                        HandleSteamUnlinkFailure);
                    InternetCheckerBehavior.Instance.QueueRequest(unlinkRequest);
                    OrtusProgressHUD.Instance.ShowProgressHUD("Unlinking Steam Account");
                }
            }
        }
    }

    void HandleSteamLinkSuccess(ORHTTPRequest<User> request)
    {
        OrtusProgressHUD.Instance.HideProgressHUD();

        User linkedUser = request.MappingResult.Payload;

        // The Steam manager is set up from the user the server returned.
        OrtusSteamManager.Instance.SetUpWithUser(linkedUser);
        PopupPanelBehavior.Instance.HidePopup();

        // Expects the account menu to be the top panel; the as cast yields null otherwise.
        AccountMenuBehavior accountMenu = MainMenuRootBehavior.Instance.TopPanelController as AccountMenuBehavior;
        accountMenu.ReloadContent();
    }

    void HandleSteamLinkFailure(ORHTTPRequest<User> request)
    {
        OrtusProgressHUD.Instance.HideProgressHUD();

        request.TryHandleFailureWithAlerts();
    }

    void HandleSteamUnlinkSuccess(ORHTTPRequest<User> request)
    {
        OrtusProgressHUD.Instance.HideProgressHUD();

        // Unlinking uses local state only; the response payload is not read.
        OrtusSteamManager.Instance.UnlinkLoggedInUser();
        PopupPanelBehavior.Instance.HidePopup();

        AccountMenuBehavior accountMenu = MainMenuRootBehavior.Instance.TopPanelController as AccountMenuBehavior;
        accountMenu.ReloadContent();
    }

    void HandleSteamUnlinkFailure(ORHTTPRequest<User> request)
    {
        OrtusProgressHUD.Instance.HideProgressHUD();

        request.TryHandleFailureWithAlerts();
    }
}
