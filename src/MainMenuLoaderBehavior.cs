/*
 * Boots the main menu. On the first start in a process it creates audio and QA objects, checks the
 * client version with the server, reconciles the Steam-linked and saved accounts, refreshes the
 * logged-in user, shows at most one startup popup and finally shows the title menu. Later starts
 * go straight to the title menu, because the static hasLoadedInitially flag outlives any one
 * component. The component is a singleton reached through Instance, and it acts as the login
 * panel's delegate, routing completion to a menu stack chosen by authFlowState. Network steps
 * queue requests on the internet checker and poll each frame until they finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using CymeMex.Models.DTO.v1;
using CymeMex.Client.Database.Managers;
using CymeMex.Store;
using CymeMex.Webservice;

public class MainMenuLoaderBehavior : MonoBehaviour, IAuthenticationFlowDelgate
{
    private enum AuthenticationFlowState
    {
        None               = 0,
        LoadFriendsMenu    = 1,
        LoadPlayOnlineMenu = 2
    }
    
    public bool HasLoadedInitially
    {
        get
        {
			return hasLoadedInitially;
        }
    }

	/// <summary>
	/// Static, so it holds across every instance of the loader; Start reads it to run the initial
	/// load once per process.
	/// </summary>
	static bool hasLoadedInitially = false;
	private static volatile MainMenuLoaderBehavior instance;
	private AuthenticationFlowState authFlowState;

    public static MainMenuLoaderBehavior Instance
    {
        get
        {
			// With no loader present, first access builds one. The Awake call that AddComponent
			// triggers sets instance, and Spawn then assigns the same component again.
			if (instance == null)
			{
				Spawn();
			}
			
			return instance;
        }
    }

	private static void Spawn()
	{
        GameObject parentObject = new GameObject();
		parentObject.transform.localPosition = Vector3.zero;
		parentObject.transform.localRotation = Quaternion.identity;
		parentObject.name = "MainMenuLoaderBehavior";
		instance = parentObject.AddComponent<MainMenuLoaderBehavior>();
	}

    public void Awake()
    {
        // Enforces a single loader: a second one reaching Awake while the first is still
        // registered throws.
        if(instance != null)
        {
            throw new System.Exception("MainMenuLoaderBehavior Instance is already set");
        }

        instance = this;
        InitializeListeners();
    }

    private void InitializeListeners()
    {
        // Reparents the shared listener singletons under this object so they sit in its hierarchy.
        NotificationListener.Instance.transform.parent         = this.transform;
        OrtusStoreEventListener.Instance.transform.parent      = this.transform;
        DatabaseManagerBehavior.Instance.transform.parent      = this.transform;
        InternetCheckerBehavior.Instance.transform.parent      = this.transform;
    }

    private void HandleVersionOutOfDate()
    {
        if (CymeMexSettings.Instance.IsLoggedIn)
        {
            CymeMexSettings.Instance.LogOut();
        }
        AlertMenuEvents alertMenuEvents = new AlertMenuEvents();

        string oKString = "OK";
        // Only desktop standalone players get an update button; on other platforms the alert keeps
        // "OK" and attaches no dismiss handler.
        bool shouldDisplayUpdateButton 
            = (Application.platform == RuntimePlatform.WindowsPlayer ||
               Application.platform == RuntimePlatform.OSXPlayer     ||
               Application.platform == RuntimePlatform.LinuxPlayer);
        if (shouldDisplayUpdateButton) 
        {
            // Any dismissal, whatever its button index, opens the update page.
            alertMenuEvents.DidDismissWithIndex += 
                delegate(AlertMenuBehavior behavior, int index) 
            {
                Application.OpenURL("http://game-updates.example/software");
            };

            oKString = "UPDATE";
        }

        AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", 
            "A new version of CymeMex is available. Please update to continue playing.",
            oKString, alertMenuEvents);
    }

    private void HandleVersionFail(
        ORHTTPRequest<CymeMex.Models.DTO.v1.OrtusVersion> failure)
    {
        // Only a redirection sub-code is acted on, and the redirect payload's URL becomes the
        // custom server URL. Any other failure is ignored, and the caller carries on as if the
        // version were current.
        if (failure.MappingResult != null && 
            failure.MappingResult.SubCode == 
            ServiceReturnCodeMinor.ClientServiceRedirection)
        {
            ServiceReturnStatus<ClientRedirection> redirectionStatus =  
                failure.Request.Response.ConvertHTTPResponse<ClientRedirection>();

            CymeMexSettings.Instance.CustomServerURL = redirectionStatus.Payload.URL;

            Debug.Log("Had to redirect to " + redirectionStatus.Payload.URL);
        }
    }

    private void PriceInfoSuccess(
        ORHTTPRequest<UpgradePrice> success)
    {
        CymeMexSettings.Instance.UpgradePriceString = 
            success.MappingResult.Payload.Price;
    }

    private void PriceInfoFail(
        ORHTTPRequest<UpgradePrice> failure)
    {
        // On failure the price string falls back to a fixed default.
        CymeMexSettings.Instance.UpgradePriceString = "3.99";
    }
    
    private IEnumerator HandleInitialLoad()
    {
        // Spawns the Steam manager from Resources before any later step reads its state.
        UnityEngine.Object steamManagerPrefab = 
            Resources.Load("Prefabs/Steam/SteamManager");
        Instantiate(steamManagerPrefab);

        // Check our version. If it's wrong, disallow user from logging
		// Make version request
		ORHTTPRequest<OrtusVersion> versionRequest = 
            HTTPRequestBuilder.GetMinimumVersionInfo();
		// Queued requests are polled every frame through HasFinished rather than awaited through a
		// callback.
		InternetCheckerBehavior.Instance.QueueRequest(versionRequest);

		// Wait on version request
		while(!versionRequest.HasFinished)
		{
			yield return null;
		}

        // Only a successful response can mark the client out of date. A failed version check
        // leaves versionOutOfDate false, so the rest of the load still runs.
        RequestOutcomeType outcome = versionRequest.GetOutcomeType();
        bool versionOutOfDate = false;
		if(outcome == RequestOutcomeType.Success)
		{
            OrtusVersion version = versionRequest.MappingResult.Payload;
            if (!version.Includes(CymeMexSettings.Instance.Version))
            {
                versionOutOfDate = true;
                HandleVersionOutOfDate();
            }
            else 
            {
                Debug.Log("version up to date");
            }
		}
		else 
		{
            HandleVersionFail(versionRequest);
		}

        // Disable all requests until the version in the app is updated
        if (!versionOutOfDate) 
        {
            // Cleared when a Steam login replaces the saved account, so that account is not
            // refreshed afterwards.
            bool shouldRefresh = true;

            if (OrtusSteamManager.Instance.IsSteamInitialized) 
            {
                ORHTTPRequest<User> steamUserRequest = null;
                steamUserRequest 
                    = HTTPRequestBuilder.CheckSteamAccountRequest(
                        new User 
                        {
                            SteamIdentifier = OrtusSteamManager.Instance.SteamIdentifier
                        });

                InternetCheckerBehavior.Instance.QueueRequest(steamUserRequest);

                // Wait on request
                while (!steamUserRequest.HasFinished) 
                {
                    yield return null;
                }

                // TryHandleFailureSilently fills outcome; the load continues here only on Success
                // with a non-null payload.
                steamUserRequest.TryHandleFailureSilently(out outcome);
                if (outcome == RequestOutcomeType.Success)
                {
                    User steamLinkedUser = steamUserRequest.MappingResult.Payload;
                    if (steamLinkedUser != null) 
                    {
                        OrtusSteamManager.Instance.SetUpWithUser(steamLinkedUser);
                        // Switches accounts when nobody is logged in or the logged-in service
                        // identifier differs from the Steam-linked one. Example: with saved user A
                        // and Steam linked to B, the Steam login runs for B and the refresh is
                        // skipped. If the identifiers match, the session is kept and refreshed
                        // below.
                        bool shouldChangeAccounts = 
                           !CymeMexSettings.Instance.IsLoggedIn 
                           || !CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier.Equals(steamLinkedUser.ServiceIdentifier);
                        if (shouldChangeAccounts) 
                        {
                            shouldRefresh = false;
                            yield return StartCoroutine(
                                OrtusSteamManager.Instance.SteamLoginRunner(steamLinkedUser));

                            // After the Steam login, messenger visibility follows the result: it
                            // is hidden if still logged out and shown if now logged in.
                            if (!CymeMexSettings.Instance.IsLoggedIn) 
                            {
                                if (OrtusMessengerBehavior.Instance.IsShowing)
                                {
                                    OrtusMessengerBehavior.Instance.HideMessenger();
                                }
                            } 
                            else if (!OrtusMessengerBehavior.Instance.IsShowing) 
                            {
                                OrtusMessengerBehavior.Instance.ShowMessenger();
                            }
                        }
                    }
                }
            }

            ORHTTPRequest<User> refreshUserRequest = null;
            // Refresh runs only for a logged-in user whose session was not replaced by the Steam
            // login; otherwise refreshUserRequest stays null.
            if (CymeMexSettings.Instance.IsLoggedIn && shouldRefresh) 
            {
                refreshUserRequest =
                    HTTPRequestBuilder.RefreshAccountRequest(
                        CymeMexSettings.Instance.LoggedInUser,
                        CymeMexSettings.Instance.AuthToken);

                InternetCheckerBehavior.Instance.QueueRequest(refreshUserRequest);
            }

            // The emergency message request is always sent and runs alongside the refresh.
            ORHTTPRequest<EmergencyMessage> serverMessageRequest =
                HTTPRequestBuilder.GetEmergencyMessage();
            InternetCheckerBehavior.Instance.QueueRequest(serverMessageRequest);

            // Waits for both requests; a null refresh request counts as finished, since && binds
            // tighter than ||.
            while(!serverMessageRequest.HasFinished
                || refreshUserRequest != null && !refreshUserRequest.HasFinished)
            {
                yield return null;
            }

            // Applies the refresh only if a request was made and the user is still logged in.
            if (refreshUserRequest != null && CymeMexSettings.Instance.IsLoggedIn) 
            {
                refreshUserRequest.TryHandleFailureSilently(out outcome);
                if (outcome == RequestOutcomeType.Success) 
                {
                    // Make sure that if the user refreshed and steam id was not blank
                    // that we set up the ortus steam manager association as well.
                    bool hasSteamID = 
                        !string.IsNullOrEmpty(
                            refreshUserRequest.MappingResult.Payload.SteamIdentifier);
                    if (hasSteamID) 
                    {
                        OrtusSteamManager.Instance.IsOrtusAccountLinked = true;
                    }

                    // Logs in again with the existing token and the refreshed user, so the stored
                    // user data is replaced.
                    CymeMexSettings.Instance.LogIn(
                        CymeMexSettings.Instance.AuthToken,
                        refreshUserRequest.MappingResult.Payload);
                }
            }

            bool gotServerMessage = false;
            serverMessageRequest.TryHandleFailureSilently(out outcome);
            if (outcome == RequestOutcomeType.Success) 
            {
                EmergencyMessage message = serverMessageRequest.MappingResult.Payload;
                if (message != null) 
                {
                    PopupPanelBehavior.Instance.ShowSystemMessagePopup(
                        message.Header, message.Message);
                    gotServerMessage = true;
                }
            }

            // These are mutually exclusive, don't show them at the 
            // same time.
            if(!gotServerMessage)
            {
                // At most one popup shows per launch: the server message comes first, then the
                // one-time feature popup, then the upsell.
                if(!CymeMexSettings.Instance.HasSeenFeaturePopup)
                {
                    PopupPanelBehavior.Instance.ShowPopup(PopupPanelType.WhatsNewFeature);
                    CymeMexSettings.Instance.HasSeenFeaturePopup = true;
                }
                else if(!CymeMexSettings.Instance.HasSeenBoardGameUpsell 
                    && CymeMexSettings.Instance.IsLoggedIn)
                {
                    // Counts launches that reach this branch, and the count is saved only while it
                    // stays below 5. Example: stored 3 gives 4, which is saved; on the next launch
                    // stored 4 gives 5, the upsell shows, and the seen flag stops further
                    // counting.
                    int gameStarts = 
                        CymeMexSettings.Instance.GameStartsWhileUpgraded + 1;
                    
                    if (gameStarts >= 5) 
                    {
                        PopupPanelBehavior.Instance.ShowPopup(
                            PopupPanelType.BoardGameFeature);
                        CymeMexSettings.Instance.HasSeenBoardGameUpsell = true;
                    } 
                    else 
                    {
                        CymeMexSettings.Instance.GameStartsWhileUpgraded = gameStarts;
                    }
                }
            }
        }

        // Reached on every path, including an out-of-date client, so the title menu always
        // appears; the flag is set only after the whole load completes.
        ShowTitleMenu(PanelControllerTransitionType.None);
        hasLoadedInitially = true;
    }

    private IEnumerator HandleDirectMessageCull(User user)
    {
        // Remove old messages for user
        if (DatabaseManagerBehavior.Instance.WaitingOnDatabaseSaveIO())
        {
            // Any pending database save is waited out first, so the cull runs after it and not
            // alongside it.
            yield return StartCoroutine(
                            DatabaseManagerBehavior.Instance.WaitOnDatabaseSaveIO());
        }

		// Clear out old messages for logged in user
		DatabaseManagerBehavior.Instance.CullDirectMessagesForUser(user);
    }

    /// <summary>
    /// Assigned in the inspector; each entry is instantiated once, on the first load.
    /// </summary>
    public GameObject[] audioPrefabs;
	public GameObject qaPrefab;
    private IEnumerator HandlePrefabCreation()
    {
        for(int i = 0; i < audioPrefabs.Length; i++)
        {
            GameObject.Instantiate(audioPrefabs[i]);
        }
		GameObject.Instantiate(qaPrefab);
        
        // Waits one frame before driving the playlist, giving the instantiated audio objects a
        // frame to initialize. The playlist controller is looked up by the "(Clone)" name Unity
        // gives an instantiated copy, so one audio prefab must be named MusicPlaylistController.
        yield return null;
        
        DarkTonic.MasterAudio.MasterAudio.StartPlaylist("MusicPlaylistController(Clone)","MainMenuPlaylist");
        // Fades every playlist to full volume over one second, then applies the saved music and
        // effects volumes.
        DarkTonic.MasterAudio.MasterAudio.FadeAllPlaylistsToVolume(1,1);
        DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = CymeMexSettings.Instance.MusicVolume;
        DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = CymeMexSettings.Instance.EffectsVolume;
    }
    
	public void Start()
	{
        // The first start runs prefab creation, the initial load and, for a logged-in user, the
        // message cull as separate coroutines that interleave frame by frame.
        if(!hasLoadedInitially)
        {
            StartCoroutine(HandlePrefabCreation());
            StartCoroutine(HandleInitialLoad());
            if(CymeMexSettings.Instance.IsLoggedIn)
            {
                StartCoroutine(HandleDirectMessageCull(CymeMexSettings.Instance.LoggedInUser));
            }
        }
        else
        {
            ShowTitleMenu(PanelControllerTransitionType.None);
        }
        
		// These two steps run on every start, whether first or not.
		CymeMexSettings.Instance.ResetCustomPlayerDemographic();
		
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

    private void ShowTitleMenu(PanelControllerTransitionType transitionType)
    {
        // Each Show method builds the full panel list with the title first, then hands it to the
        // root to replace whatever is shown.
        List<PanelControllerBehavior> loadPanels = new List<PanelControllerBehavior>();
        loadPanels.Add(CreateTitleMenu());
        MainMenuRootBehavior.Instance.ReplacePanelControllers(loadPanels, transitionType);
    }

    private void ShowFriendsMenu(PanelControllerTransitionType transitionType)
    {
        List<PanelControllerBehavior> loadPanels = new List<PanelControllerBehavior>();
        loadPanels.Add(CreateTitleMenu());
        loadPanels.Add(CreateAccountMenu());
        MainMenuRootBehavior.Instance.ReplacePanelControllers(loadPanels, transitionType);
    }

    private void ShowPlayOnlineMenu(PanelControllerTransitionType transitionType)
    {
        List<PanelControllerBehavior> loadPanels = new List<PanelControllerBehavior>();
        loadPanels.Add(CreateTitleMenu());
        loadPanels.Add(CreateChooseOpponentMenu());
        // The play-online panel is appended only when the upgraded-account privilege is on;
        // otherwise the stack ends at the opponent chooser.
        if (CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled) 
        {
            loadPanels.Add(CreatePlayOnlineMenu());
        }
        MainMenuRootBehavior.Instance.ReplacePanelControllers(loadPanels, transitionType);
    }

    private void ShowLoginMenu()
    {
        LogInMenuBehavior loginMenuBehavior = CreateLoginMenu();
        // Makes this loader the login panel's delegate, so login, account creation and
        // cancellation call back into the methods below.
        loginMenuBehavior.Delegate = this;
        List<PanelControllerBehavior> loadPanels = new List<PanelControllerBehavior>();
        loadPanels.Add(loginMenuBehavior);
        MainMenuRootBehavior.Instance.ReplacePanelControllers(loadPanels, PanelControllerTransitionType.None);
    }

    /// <summary>
    /// Friends state leads to the friends menu and play-online state to the play-online menu; any
    /// other state returns to the title menu.
    /// </summary>
    private void LoadAuthFlowState() 
    {
        if (authFlowState == AuthenticationFlowState.LoadFriendsMenu) 
        {
            ShowFriendsMenu(PanelControllerTransitionType.Left);
        }
        else if (authFlowState == AuthenticationFlowState.LoadPlayOnlineMenu) 
        {
            ShowPlayOnlineMenu(PanelControllerTransitionType.Left);
        }
        else 
        {
            ShowTitleMenu(PanelControllerTransitionType.Right);
        }
    }

    /// <summary>
    /// Login and account creation both continue into the menu chosen by authFlowState; cancellation
    /// always returns to the title menu.
    /// </summary>
    public void OnLoginCompletion(PanelControllerBehavior authenticationPanelBehavior) 
    {
        LoadAuthFlowState();
    }

    public void OnCreateAccountCompletion(PanelControllerBehavior authenticationPanelBehavior) 
    {
        LoadAuthFlowState();
    }

    public void OnAuthenticationCancellation(PanelControllerBehavior authenticationPanelBehavior) 
    {
        ShowTitleMenu(PanelControllerTransitionType.Right);
    }

	// Convenience Methods
	private TitleMenuBehavior CreateTitleMenu() 
	{
		// Each Create method adds the named prefab as a child of the root's attached object and
		// returns its behavior component, which GetComponent gives as null if the prefab lacks it.
		GameObject titleMenu = 
			NGUIToolsExtras.AddChild(MainMenuRootBehavior.Instance.AttachedObject, 
			            "MainMenuPrefabs/TitleMenuPanel");
	    return titleMenu.GetComponent<TitleMenuBehavior>();
	}

	private AccountMenuBehavior CreateAccountMenu() 
	{
		GameObject titleMenu = 
			NGUIToolsExtras.AddChild(MainMenuRootBehavior.Instance.AttachedObject,
			            "MainMenuPrefabs/CreateAccountMenuPanel");
	    return titleMenu.GetComponent<AccountMenuBehavior>();
	}

	private ChooseOpponentMenuBehavior CreateChooseOpponentMenu() 
	{
		GameObject titleMenu =
			NGUIToolsExtras.AddChild(MainMenuRootBehavior.Instance.AttachedObject,
			            "MainMenuPrefabs/ChooseOpponentsMenuPanel");
	    return titleMenu.GetComponent<ChooseOpponentMenuBehavior>();
	}

    private PlayOnlineMenuBehavior CreatePlayOnlineMenu() 
    {
		GameObject titleMenu =
			NGUIToolsExtras.AddChild(MainMenuRootBehavior.Instance.AttachedObject,
			            "MainMenuPrefabs/PlayOnlineMenuPanel");
	    return titleMenu.GetComponent<PlayOnlineMenuBehavior>();
    }

	private LogInMenuBehavior CreateLoginMenu() 
	{
		GameObject titleMenu =
			NGUIToolsExtras.AddChild(MainMenuRootBehavior.Instance.AttachedObject,
			            "MainMenuPrefabs/LogInMenuPanel");
	    return titleMenu.GetComponent<LogInMenuBehavior>();
	}
}
