/*
 * Adds a drop-down panel of sub-buttons to the in-match help button. Each click toggles the panel
 * through PositionAnimation, which slides subButtonWidget down by its own height and fills the
 * background. It also reveals or hides each sub-button as it crosses the panel's top edge and
 * turns the arrow icon. A fully opened panel closes itself after autoHideDelay. The sub-button
 * handlers play a confirmation sound and open chat, stats, log or opponents views through
 * MatchControllerBehavior, and a separate banner and icon are shown or hidden for chat
 * notifications.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

public class InGameHelpButtonBehavior : InGameButtonBehavior
{
    public UIWidget subButtonWidget;
    public UISprite subButtonBackground;
    
    public UIWidget[] subButtons;
    
    public UIWidget arrowWidget;
    public UISprite[] arrowsSprites;

    public UI2DSprite bannerNotification;
    public UISprite iconNotification;

    private float tweenFactor = 0f;
    private float arrowDistance = 16f;

    private float tweenDuration = 0.5f;
    /// <summary>
    /// A positive value means opened or opening; the click handler reads it to decide which way to
    /// toggle.
    /// </summary>
    private float tweenDirection = -1f;
    private float autoHideDelay = 5f;

    public override void DidClickButton()
    {
        MasterAudio.PlaySound("confirmation");

        if (tweenDirection > 0f)
        {
            HideSubPanel();
        }
        else
        {
            ShowSubPanel();
        }
    }

    private void ShowSubPanel()
    {
        // Stopping the running animation also drops any auto-hide countdown, and reversing
        // mid-tween continues from the current factor.
        StopCoroutine("PositionAnimation");
        tweenDirection = 1f;
                
        StartCoroutine("PositionAnimation");
    }

    public void HideSubPanel()
    {
        StopCoroutine("PositionAnimation");
        tweenDirection = -1f;

        StartCoroutine("PositionAnimation");
    }

    private IEnumerator PositionAnimation()
    {
        Vector3 startPosition = Vector3.zero;
        Vector3 endPosition = new Vector3(0f, -subButtonWidget.height, 0f);

        while((tweenDirection > 0f && tweenFactor < 1f) || (tweenDirection < 0f && tweenFactor > 0f))
        {
            tweenFactor += tweenDirection * Time.deltaTime / tweenDuration;
            tweenFactor = Mathf.Clamp01(tweenFactor);

            float factor = OrtusMath.QuadEaseOut(tweenFactor);

            subButtonWidget.transform.localPosition = Vector3.Lerp(startPosition, endPosition, factor);
            subButtonBackground.fillAmount = factor;
            UpdateButtons();
            UpdateArrows();

            yield return null;
        }

        // Only a finished opening waits to auto-hide; a finished closing leaves the factor at 0
        // and ends here.
        if (tweenFactor == 1f)
        {
            float time = 0f;
            while(time < autoHideDelay)
            {
                time += Time.deltaTime;
                yield return null;
            }

            HideSubPanel();
        }
    }

    private void UpdateButtons()
    {
        // Alpha is switched only from exactly 0 or 1, so each button flips at most once per pass.
        foreach (UIWidget button in subButtons)
        {
            // If this button is being shown for the first time, show it when it comes into view
            if (tweenDirection > 0f && button.alpha == 0f)
            {
                // The button's y within the panel plus the panel's offset gives its height
                // relative to the panel's resting frame; below 0 the button is in view.
                if (subButtonWidget.transform.localPosition.y + button.transform.localPosition.y < 0f)
                {
                    button.alpha = 1f;
                }
            }

            // If this button is being hidden for the first time, hide it when it goes out of view
            if (tweenDirection < 0f && button.alpha == 1f)
            {
                if (subButtonWidget.transform.localPosition.y + button.transform.localPosition.y > 0f)
                {
                    button.alpha = 0f;
                }
            }
        }
    }

    private void UpdateArrows()
    {
        // In the first half the arrows start 16 units from the middle and close to 0 with ease-in.
        // In the second half the icon turns 180 degrees and the arrows spread back out to 16 with
        // ease-out, so at tweenFactor 0.5 both sit at the middle. Only sprites 0 and 2 move.
        if (tweenFactor < 0.5f)
        {
            arrowWidget.transform.localRotation = Quaternion.AngleAxis(0f, Vector3.back);

            float factor = 1f - OrtusMath.QuadEaseIn(tweenFactor / 0.5f);

            arrowsSprites[0].transform.localPosition = Vector3.up * arrowDistance * factor;
            arrowsSprites[2].transform.localPosition = Vector3.down * arrowDistance * factor;
        }
        else
        {
            arrowWidget.transform.localRotation = Quaternion.AngleAxis(180f, Vector3.back);
            
            float factor = OrtusMath.QuadEaseOut((tweenFactor - 0.5f) / 0.5f);

            arrowsSprites[0].transform.localPosition = Vector3.up * arrowDistance * factor;
            arrowsSprites[2].transform.localPosition = Vector3.down * arrowDistance * factor;
        }
    }

    public void ShowGameChatNotification()
    {
        bannerNotification.alpha = 1f;
        iconNotification.alpha = 1f;
    }

    public void HideGameChatNotification()
    {
        bannerNotification.alpha = 0f;
        iconNotification.alpha = 0f;
    }

    public void DidClickChatButton()
    {
        MasterAudio.PlaySound("confirmation");
        MatchControllerBehavior.Instance.ShowChatPanel();
    }

    public void DidClickStatsButton()
    {
        MasterAudio.PlaySound("confirmation");
        MatchControllerBehavior.Instance.ShowStatsMenu();
    }

    public void DidClickLogButton()
    {
        MasterAudio.PlaySound("confirmation");
        MatchControllerBehavior.Instance.ShowLogMenu(false);
    }

    public void DidClickOpponentsButton()
    {
        MasterAudio.PlaySound("confirmation");
        MatchControllerBehavior.Instance.ShowOpponentsMenu();
    }

    public static InGameHelpButtonBehavior Instance
    {
        get { return FindObjectOfType(typeof(InGameHelpButtonBehavior)) as InGameHelpButtonBehavior; }
    }
}
