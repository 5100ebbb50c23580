/*
 * Shows the opponents of the current match as a list of player widgets, each marked with the local
 * player's friend relation to that opponent, and lets the player open a profile or send a friend
 * request. SetUp stores the match entries, and panelWillAppear calls ReloadPlayerWidgets, which
 * pairs entry i with widget i, so SetUp must run before the panel appears. The friend and profile
 * buttons pass back the pressed widget, and its index in playerWidgets picks the matching entry. A
 * friend request is queued through InternetCheckerBehavior, and on success only the matching
 * widget is redrawn as pending.
 */
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using UnityEngine;

public class InGameOpponentsMenuBehavior : PanelControllerBehavior
{
    public List<InGameOpponentsPlayerBehavior> playerWidgets;
    public UIButton backButton;
    public UIGrid playerGrid;

    /// <summary>
    /// Set by SetUp and read by position alongside playerWidgets; it is read without a null check,
    /// so it must be assigned before ReloadPlayerWidgets or any button handler runs.
    /// </summary>
    List<PlayerMatchEntry> playerMatchEntries;

    public void Start()
    {
        StyleUI();
    }

    void StyleUI()
    {
        backButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    }

    public void SetUp(List<PlayerMatchEntry> pmes)
    {
        playerMatchEntries = pmes;
    }

    public void ReloadPlayerWidgets()
    {
        // Friend state comes from the messenger's cached set, so it reflects that cache, not a
        // fresh server query.
        FriendListSet friendList = OrtusMessengerBehavior.Instance.friendsList.CachedFriendListSet;

        // Widgets past the number of entries are hidden, and entries past the number of widgets
        // get no widget; e.g. 4 widgets and 2 entries show widgets 0 and 1 and hide 2 and 3.
        for (int i = 0; i < playerWidgets.Count; i++)
        {
            if (i < playerMatchEntries.Count)
            {
                PlayerMatchEntry pme = playerMatchEntries[i];

                // AI players keep NotFriends; the widget hides its friend controls for AI anyway.
                FriendsListState flState = FriendsListState.NotFriends;
                if (pme.PlayerAIType == CymeMex.Models.v1.AIType.NotAI)
                {
                    // Lists are checked in the order Approved, Invited, Pending, matching on
                    // ServiceIdentifier, so a user found in several lists takes the first match.
                    if (friendList.Approved.Exists(x => x.ServiceIdentifier.Equals(pme.User.ServiceIdentifier)))
                    {
                        flState = FriendsListState.FriendNormal;
                    }
                    else if (friendList.Invited.Exists(x => x.ServiceIdentifier.Equals(pme.User.ServiceIdentifier)))
                    {
                        flState = FriendsListState.FriendRequestReceived;
                    }
                    else if (friendList.Pending.Exists(x => x.ServiceIdentifier.Equals(pme.User.ServiceIdentifier)))
                    {
                        flState = FriendsListState.FriendRequestSent;
                    }
                }

                playerWidgets[i].gameObject.SetActive(true);
                playerWidgets[i].SetUp(pme, flState);
            }
            else
            {
                playerWidgets[i].gameObject.SetActive(false);
            }
        }

        // Lays the grid out again after widgets were shown or hidden above.
        playerGrid.Reposition();
    }

    public override void DidPressAndroidBackButton()
    {
        DidPressCloseButton();
    }

    public void DidPressCloseButton()
    {
        PlayButtonPressSound();
        // The shared background is hidden before the panel is popped with a rightward transition.
        MainMenuRootBehavior.Instance.HideBackgroundPanel();
        MainMenuRootBehavior.Instance.PopPanelControllerStack(PanelControllerTransitionType.Right);
    }

    public void DidPressProfileButton(GameObject playerWidget)
    {
        PlayButtonPressSound();
        InGameOpponentsPlayerBehavior ipb = playerWidget.GetComponent<InGameOpponentsPlayerBehavior>();
        // The widget's position in playerWidgets selects the entry, which relies on
        // ReloadPlayerWidgets having paired them by index; the widget must be one of
        // playerWidgets.
        PlayerMatchEntry pme = playerMatchEntries[playerWidgets.IndexOf(ipb)];

        // Expects the running match controller to be the online one; the as cast yields null
        // otherwise.
        OnlineMatchControllerBehavior controller = MatchControllerBehavior.Instance as OnlineMatchControllerBehavior;
        controller.LoadProfileMenu(pme);
    }

    public void DidPressFriendButton(GameObject playerWidget)
    {
        PlayButtonPressSound();
        InGameOpponentsPlayerBehavior ipb = playerWidget.GetComponent<InGameOpponentsPlayerBehavior>();
        // Only NotFriends sends a request; in any other state the press only plays the sound.
        if (ipb.FriendState == FriendsListState.NotFriends)
        {
            PlayerMatchEntry pme = playerMatchEntries[playerWidgets.IndexOf(ipb)];
            HandleAddFriend(pme);
        }
    }

    public void HandleAddFriend(PlayerMatchEntry pme)
    {
        FriendList friendToAdd = FriendListFromUser(pme.User);

        ORHTTPRequest<User> friendRequest = HTTPRequestBuilder.SendUsernameFriendRequestRequest( friendToAdd,
                                                                                                CymeMexSettings.Instance.AuthToken,
                                                                                                HandleAddFriendSuccess,
                                                                                                HandleAddFriendFailure);
        // The HUD is shown as the request is queued, and both callbacks hide it.
        OrtusProgressHUD.Instance.ShowProgressHUD("Sending Request");
        InternetCheckerBehavior.Instance.QueueRequest(friendRequest);
    }

    FriendList FriendListFromUser(User user)
    {
        FriendList friendToAdd = new FriendList();
        friendToAdd.TargetUserUsername = user.Username;
        friendToAdd.TargetUserEmail = user.Email;
        friendToAdd.TargetUserServiceIdentifier = user.ServiceIdentifier;

        return friendToAdd;
    }

    void HandleAddFriendSuccess(ORHTTPRequest<User> request)
    {
        User addedUser = request.MappingResult.Payload;

        FriendsListBehavior.Instance.AddNewFriendToList(addedUser);

        // The widget is found by the ServiceIdentifier of the user the server returns, not by the
        // button pressed, and the same index works for playerWidgets because of the positional
        // pairing.
        int i = playerMatchEntries.FindIndex(x => x.User.ServiceIdentifier.Equals(addedUser.ServiceIdentifier));
        InGameOpponentsPlayerBehavior ipb = playerWidgets[i];

        // Only this widget is redrawn as request sent; the rest of the list is left as is.
        ipb.SetUp(playerMatchEntries[i], FriendsListState.FriendRequestSent);

        OrtusProgressHUD.Instance.HideProgressHUD();
    }

    void HandleAddFriendFailure(ORHTTPRequest<User> request)
    {
        OrtusProgressHUD.Instance.HideProgressHUD();

        request.TryHandleFailureWithAlerts();
    }

    public override void panelDidAppear(bool animated)
    {

    }

    /// <summary>
    /// Rebuilt on each appearance so the rows follow the current entries and the cached friend
    /// list.
    /// </summary>
    public override void panelWillAppear(bool animated)
    {
        ReloadPlayerWidgets();
    }

    public override void panelWillDisappear(bool animated)
    {

    }

    public override void panelDidDisappear(bool animated)
    {

    }
}
