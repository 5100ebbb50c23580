/*
 * A popup that offers to rejoin or abandon a match, forwarding each button press to the
 * matchmaking menu given in SetUp.
 */
using UnityEngine;

public class MatchmakingReconnectPopupBehavior : MonoBehaviour {

    private MatchmakingMenuBehavior menuDelegate;

    public UIWidget widget;
    public UIButton reconnectButton;
    public UIButton abandonButton;

    // Use this for initialization
    public void Start() {
        reconnectButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
        abandonButton.ApplyNewButtonStyle(NewButtonStyle.SmallButtonStyle());
    }

    public void SetUp(MatchmakingMenuBehavior matchmakingDelegate) {
        menuDelegate = matchmakingDelegate;
    }

    /// <summary>
    /// Presses that arrive before SetUp has supplied a delegate are ignored rather than failing.
    /// </summary>
    public void DidPressReconnectButton() {
        if (menuDelegate != null) {
            menuDelegate.DidPressReconnectToMatchButton();
        }
    }

    /// <summary>
    /// Same guard as the reconnect handler.
    /// </summary>
    public void DidPressAbandonButton() {
        if (menuDelegate != null) {
            menuDelegate.DidPressAbandonMatchButton();
        }
    }
}
