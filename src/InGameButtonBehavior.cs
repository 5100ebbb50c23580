/*
 * Base for match buttons whose clickable state follows the match pause state. Start hooks the
 * subclass's DidClickButton into the UIButton on the same GameObject. OnEnable subscribes to
 * MatchControllerBehavior's pause and resume events, and each change of IsButtonActive enables or
 * disables that UIButton.
 */
using UnityEngine;

/// <summary>
/// The base class for a button that gets shown during matches on gameplay.
/// 
/// This button is responsible for showing itself on gameplay, triggering an event
///   when clicked, and then hiding itself after the pause.
///   
/// </summary>
public abstract class InGameButtonBehavior : MonoBehaviour
{
    /// <summary>
    /// Used as the UIButton transition duration, in seconds, whenever the button is enabled or
    /// disabled.
    /// </summary>
    public const float ButtonHidingTime = 0.5f;

    private bool isButtonActive = false;
    public bool IsButtonActive
    {
        get
        {
            return isButtonActive;
        }
        set
        {
            // Only a real change reaches the UIButton, so repeated pause events or setups do no
            // extra work.
            if (value != isButtonActive)
            {
                isButtonActive = value;

                if (value)
                {
                    ActivateButton();
                }
                else
                {
                    DeactivateButton();
                }
            }
        }
    }
    
    private void Start()
    {
        EventDelegate newDelegate = new EventDelegate(DidClickButton);
        UIButton buttonFromScene = this.GetComponent<UIButton>();
        buttonFromScene.onClick.Add(newDelegate);

        // Runs again after OnEnable's check. With no match controller the button stays disabled;
        // otherwise it is enabled unless the game is paused.
        SetupButtonActivation();
    }

    private void OnEnable()
    {
        MatchControllerBehavior.didPauseGame += DidGamePause;
        MatchControllerBehavior.didResumeGame += DidGameResume;

        SetupButtonActivation();
    }

    private void OnDisable()
    {
        // Unsubscribing mirrors OnEnable, so the static events hold at most one handler for each
        // enabled button.
        MatchControllerBehavior.didPauseGame -= DidGamePause;
        MatchControllerBehavior.didResumeGame -= DidGameResume;

        IsButtonActive = false;
    }
    
    private void SetupButtonActivation()
    {
        MatchControllerBehavior matchController = MatchControllerBehavior.Instance;
        if (matchController != null)
        {
            IsButtonActive = !matchController.IsGamePaused;
        }
        else
        {
            IsButtonActive = false;
        }
    }

    public abstract void DidClickButton();
    
    /// <summary>
    /// Show and hide act on the UIButton directly and leave IsButtonActive unchanged, so a later
    /// set to the stored value does nothing.
    /// </summary>
    public void HideButton()
    {
        DeactivateButton();
    }

    public void ShowButton()
    {
        ActivateButton();
    }
    
    private void ActivateButton()
    {
        UIButton button = GetComponent<UIButton>();
        button.duration = ButtonHidingTime;
        button.isEnabled = true;
    }

    private void DeactivateButton()
    {
        UIButton button = GetComponent<UIButton>();
        button.duration = ButtonHidingTime;
        button.isEnabled = false;
    }

    #region Pause Functions

    public void DidGamePause()
    {
        IsButtonActive = false;
    }

    public void DidGameResume()
    {
        IsButtonActive = true;
    }

    #endregion
}
