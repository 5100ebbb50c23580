/*
 * Hosts one popup at a time over a shared background widget. Each Show method builds a fresh
 * instance of the popup's prefab through WidgetForPanelType, stores it as currentPopup, hands it
 * its content, and fades it and the background in; Hide fades both out and destroys the instance.
 * The fade direction and factor are shared by all popups, so a new fade continues from the current
 * factor. The congratulations popup runs its own sequence instead: fade in, wait up to five
 * seconds or until a background click, pop to the root panel, then fade out.
 */
using UnityEngine;

public class PopupPanelBehavior : UnityEngine.MonoBehaviour
{
    public UIWidget backgroundWidget;
    UIWidget upgradePopup;
    MatchmakingReconnectPopupBehavior reconnectPopup;
    ChangeLogPopupBehavior changeLogPopup;
    SystemMessagePopupBehavior messagePopup;
    NewFeaturePopupBehavior newFeaturePopup;
    BoardGameFeaturePopupBehavior boardGamePopup;
    LeaderboardPopupBehavior leaderboardPopup;
    LeaderboardResetPopupBehavior leaderboardResetPopup;
    LeaderboardSeasonPopupBehavior leaderboardSeasonPopup;
    InformationalPopupBehavior informationalPopup;
    SteamConfirmPopupBehavior steamConfirmPopup;
    UIWidget currentPopup;

    /// <summary>
    /// One full fade from 0 to 1 or back takes this many seconds.
    /// </summary>
    float fadeTweenDuration = 0.5f;
    /// <summary>
    /// Plus one fades in, minus one fades out.
    /// </summary>
    float fadeTweenDirection = 1f;
    /// <summary>
    /// Fade progress, clamped to the range 0 to 1 and eased before it is applied as alpha.
    /// </summary>
    float fadeTweenFactor = 0f;

    /// <summary>
    /// Set by a background click and read by PanelAnimation to end its wait early.
    /// </summary>
    bool didClickBackgroundPanel = false;

    public bool IsShowing
    {
        get
        {
            // True while any alpha remains, so also during a fade in or out.
            return currentPopup != null && currentPopup.alpha != 0f;
        }
    }

    public void ShowMatchmakingPopup(MatchmakingMenuBehavior matchmakingDelegate)
    {
        currentPopup = WidgetForPanelType(PopupPanelType.Matchmaking);
        reconnectPopup.SetUp(matchmakingDelegate);
        Show();
    }

    public void ShowSystemMessagePopup(string header, string content)
    {
        currentPopup = WidgetForPanelType(PopupPanelType.SystemMessage);
        messagePopup.SetUp(header, content);
        Show();
    }

    public void ShowLeaderboardPopup(LeaderboardData data, MatchmakingMenuBehavior menu, int direction)//-1 = from right. 1 = from left. 0 = not sliding
    {
        currentPopup = WidgetForPanelType(PopupPanelType.Leaderboard);
        leaderboardPopup.SetUpContent(data, menu);

        if (direction == 0)
        {
            Show();
        }
        else
        {
            // Direction 1 makes toRight true, so the popup starts at the left off-screen spot and
            // slides to the centre; -1 starts it from the right. No fade is started on this path.
            bool toRight = direction == 1;
            TransitionPanel(currentPopup, toRight, true);
        }
    }

    public void ShowLeaderboardResetPopup(int daysLeft, string curMonth)
    {
        currentPopup = WidgetForPanelType(PopupPanelType.LeaderboardWarning);
        leaderboardResetPopup.SetUpContent(daysLeft, curMonth);
        Show();
    }

    public void ShowLeaderboardSeasonPopup(CymeMex.Models.DTO.v1.LeaderboardPlacementSummary summary)
    {
        currentPopup = WidgetForPanelType(PopupPanelType.LeaderboardSeason);
        leaderboardSeasonPopup.SetUpContent(summary);
        Show();
    }

    public void ShowChangeLogPopup()
    {
        currentPopup = WidgetForPanelType(PopupPanelType.ChangeLog);
        changeLogPopup.SetUpContent();
        Show();
    }

    public void ShowSteamConfirmPopup(bool isCreateLink)
    {
        currentPopup = WidgetForPanelType(PopupPanelType.SteamConfirm);
        steamConfirmPopup.SetUp(isCreateLink);
        Show();
    }

    //Generic popup functions:
    public void ShowInformationalPopup(PopupPanelType panelType)
    {
        currentPopup = WidgetForPanelType(panelType);
        informationalPopup.SetUp(panelType);
        Show();
    }

    public void ShowPopup(PopupPanelType panelType)
    {
        currentPopup = WidgetForPanelType(panelType);
        Show();
    }

    public void HidePopup()
    {
        Hide();
    }



    public void DidPressAndroidBackButton()
    {
        // The matchmaking popup treats back as abandon rather than a plain hide.
        if(currentPopup.GetComponent<MatchmakingReconnectPopupBehavior>() != null)
        {
            reconnectPopup.DidPressAbandonButton();
        }
        else
        {
            HidePopup();
        }
    }

    T CreatePopupPanelInstance<T>(string prefabPath)
    {
        // Loads the prefab by path, places the instance at this object's position and parents it
        // here; T must be a component on the prefab root, or GetComponent returns null.
        GameObject newWidget = Instantiate(Resources.Load(prefabPath), transform.position, Quaternion.identity) as GameObject;
        newWidget.transform.parent = this.transform;
        T thisBeh = newWidget.GetComponent<T>();
        return thisBeh;
    }

    UIWidget WidgetForPanelType(PopupPanelType panelType)
    {
        // Defaults to the last congratulations widget, so a panel type without a case returns
        // that, which may be null.
        UIWidget widget = upgradePopup;

        // Every call instantiates a new prefab, and the field for that type is overwritten with
        // the newest instance.
        switch (panelType) {
			case PopupPanelType.Congratulations: {
				upgradePopup = CreatePopupPanelInstance<UIWidget>("MainMenuPrefabs/PopupPanels/CongratulationsWidget");
				widget = upgradePopup;
				break;
			}
			case PopupPanelType.ChangeLog: {
				changeLogPopup = CreatePopupPanelInstance<ChangeLogPopupBehavior>("MainMenuPrefabs/PopupPanels/ChangeLogWidget");
				widget = changeLogPopup.widget;
				break;
			}

			case PopupPanelType.Matchmaking: {
				reconnectPopup = CreatePopupPanelInstance<MatchmakingReconnectPopupBehavior>("MainMenuPrefabs/PopupPanels/MatchmakingWidget");
				widget = reconnectPopup.widget;
				break;
			}

			case PopupPanelType.SystemMessage: {
				messagePopup = CreatePopupPanelInstance<SystemMessagePopupBehavior>("MainMenuPrefabs/PopupPanels/SystemWidget");
				widget = messagePopup.widget;
				break;
			}
			case PopupPanelType.BoardGameFeature: {
				boardGamePopup = CreatePopupPanelInstance<BoardGameFeaturePopupBehavior>("MainMenuPrefabs/PopupPanels/BoardGameWidget");
				widget = boardGamePopup.widget;
				break;
			}
			case PopupPanelType.WhatsNewFeature: {
				newFeaturePopup = CreatePopupPanelInstance<NewFeaturePopupBehavior>("MainMenuPrefabs/PopupPanels/NewFeatureWidget");
				widget = newFeaturePopup.widget;
				break;
			}
			case PopupPanelType.Leaderboard: {
				leaderboardPopup = CreatePopupPanelInstance<LeaderboardPopupBehavior>("MainMenuPrefabs/PopupPanels/LeaderboardWidget");
				widget = leaderboardPopup.popupWidget;
				break;
			}

			case PopupPanelType.LeaderboardWarning: {
				leaderboardResetPopup = CreatePopupPanelInstance<LeaderboardResetPopupBehavior>("MainMenuPrefabs/PopupPanels/LeaderboardResetWidget");
				widget = leaderboardResetPopup.popupWidget;
				break;
			}
			case PopupPanelType.LeaderboardSeason: {
				leaderboardSeasonPopup = CreatePopupPanelInstance<LeaderboardSeasonPopupBehavior>("MainMenuPrefabs/PopupPanels/LeaderboardSeasonWidget");
				widget = leaderboardSeasonPopup.popupWidget;
				break;
			}
			case PopupPanelType.SteamConfirm: {
				steamConfirmPopup = CreatePopupPanelInstance<SteamConfirmPopupBehavior>("MainMenuPrefabs/PopupPanels/SteamConfirmPasswordWidget");
                widget = steamConfirmPopup.widget;
                break;
            }

			// All informational types share one prefab; ShowInformationalPopup then passes the
			// type to its SetUp.
			case PopupPanelType.InfoSteamLink:
			case PopupPanelType.InfoGameTimer:
			case PopupPanelType.InfoGameSeries:
			case PopupPanelType.InfoTournamentRulesMatchmaking:
			case PopupPanelType.InfoTournamentRules:
			case PopupPanelType.InfoTutorial:
                informationalPopup = CreatePopupPanelInstance<InformationalPopupBehavior>("MainMenuPrefabs/PopupPanels/InformationalWidget");
                widget = informationalPopup.widget;
                break;
        }

        return widget;
    }


    // Backdrop Delegate:
    public void DidClickBackgroundPanel()
    {
        // When a Backdrop area is clicked
        didClickBackgroundPanel = true;
        // The congratulations popup is faded out by PanelAnimation itself.
        if (currentPopup != upgradePopup)
        {
            HidePopup();
        }
    }


    //Congratulations Animation:
    public void RunCongratulationsAnimation()
    {
        currentPopup = WidgetForPanelType(PopupPanelType.Congratulations);
        StartCoroutine(PanelAnimation());
    }

    System.Collections.IEnumerator PanelAnimation()
    {
        fadeTweenDirection = 1f;
        yield return StartCoroutine(FadeAnimation());

        // Cleared after the fade-in, so a click made while fading in does not end the wait.
        didClickBackgroundPanel = false;
        float time = 0;
        // Waits until five seconds of frame time have added up or the background is clicked.
        while (time< 5f && !didClickBackgroundPanel) {
            time += Time.deltaTime;
            yield return null;
        }

        // The panel stack is popped to the root before the popup fades out.
        MainMenuRootBehavior.Instance.PopToRootPanelController(PanelControllerTransitionType.Right);

        fadeTweenDirection = -1f;
        yield return StartCoroutine(FadeAnimation());
    }


    //custom panel animations:
    public void TransitionPanel(UIWidget widget, bool toRight, bool isShown = false)
    {
        StartCoroutine(TransitionAnimation(widget, toRight, isShown));
    }

    System.Collections.IEnumerator TransitionAnimation(UIWidget widget, bool toRight, bool isShown)
    {
        // The two off-screen spots lie 1100 local units left and right of the centre.
        Vector3 offRight = new Vector3(1100, 0, 0);
        Vector3 offLeft = new Vector3(-1100, 0, 0);

        Vector3 startPos = Vector3.zero;
        Vector3 endPos = Vector3.zero;

        // When showing, the widget moves from off-screen to the centre; when hiding, from the
        // centre to off-screen, and it is then destroyed.
        if(isShown)
        {
            startPos = toRight ? offLeft : offRight;
        }
        else
        {
            endPos = toRight ? offRight : offLeft;
        }


        float time = 0;
        // Runs for half a second of frame time, stopping early if the widget has been destroyed.
        while (time < 0.5f && widget != null)
        {
            time += Time.deltaTime;
            widget.transform.localPosition = Vector3.Lerp(startPos, endPos, OrtusMath.QuadEaseOut(time/0.5f));
            yield return null;
        }

        if(!isShown && widget !=null)
        {
            Destroy(widget.gameObject);
        }
    }

    //customs popup animations:
    void Show()
    {
        // StopCoroutine with a name only stops coroutines started with that name, which is why
        // Show and Hide start the fade by name; the new fade goes on from the current factor.
        StopCoroutine("FadeAnimation");
        fadeTweenDirection = 1f;
        StartCoroutine("FadeAnimation");
    }

    void Hide()
    {
        StopCoroutine("FadeAnimation");
        fadeTweenDirection = -1f;
        StartCoroutine("FadeAnimation");
    }

    System.Collections.IEnumerator FadeAnimation()
    {
        // Loops until the factor reaches the end for the current direction; e.g. from 0 going in
        // at 0.1 s per frame, the factor rises by 0.2 a frame and reaches 1 after five frames.
        while (fadeTweenDirection == 1f && fadeTweenFactor < 1f || fadeTweenDirection == -1f && fadeTweenFactor > 0f) {
            currentPopup.alpha   = OrtusMath.QuadEaseOut(fadeTweenFactor);
            backgroundWidget.alpha = OrtusMath.QuadEaseOut(fadeTweenFactor);
            fadeTweenFactor += fadeTweenDirection * Time.deltaTime / fadeTweenDuration;
            fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);
            yield return null;
        }
        // At the end points the raw factor equals the eased value, so popup and background both
        // finish at 0 or 1.
        currentPopup.alpha   = Mathf.Clamp01(fadeTweenFactor);
        backgroundWidget.alpha = OrtusMath.QuadEaseOut(fadeTweenFactor);

        // A faded-out popup is destroyed, so every show needs the fresh instance
        // WidgetForPanelType builds.
        if (fadeTweenDirection == -1f && currentPopup != null) {
            Destroy(currentPopup.gameObject);
        }
    }

    public static PopupPanelBehavior Instance
    {
        get
        {
            // Searches the scene on every access; the result is not cached.
            return FindObjectOfType<PopupPanelBehavior> ();
        }
    }
}
