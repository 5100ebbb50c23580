/*
 * Drives the game over screen. Configuration calls swap which textures, banners and labels are
 * used; they must run before the first frame after Start. Start first hides the continue button
 * when needed, then styles the buttons, then starts FadeBackgrounds. FadeBackgrounds waits one
 * frame so those swaps are in place, shows the art and slowly fades the colour layers out. Button
 * taps play a sound and go to Delegate, except that a tutorial delegate gets its own
 * return-to-menu path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CymeMex.Models.v1;

public class GameOverMenuBehavior : PanelControllerBehavior
{
    public UILabel header;
    public UILabel subheader;
    public UIButton continueGameButton;
    public UIButton mainMenuButton;

    public UIButton rulesButton;
    public UIButton guideButton;

    public GameOverPlayerNameBehavior playerName;
    public GameOverSeriesCapsulesBehavior seriesCapsules;

    public GameObject artContainer;
    public GameObject altArtContainer;

    public UITexture lineArt;
    public UITexture altLineArt;

    public UITexture colorArt;
    public UITexture color2Art;
    public UITexture altColorArt;

    public UITexture blueBanner;
    public UITexture redBanner;
    public UITexture greenBanner;
    public UITexture yellowBanner;

    public UITexture altBlueBanner;
    public UITexture altRedBanner;
    public UITexture altGreenBanner;
    public UITexture altYellowBanner;

    public UITexture[] tutorialLine;
    public UITexture[] tutorialColor;

    /// <summary>
    /// When true, the continue button is hidden even if Delegate would allow it.
    /// </summary>
    public bool continueWatchingDisabled = false;

    public IGameOverMenuBehaviorDelegate Delegate { get; set; }


    #region UnityMethods

    void Start()
    {
        LayoutButtons();
        StyleButtons();

        StartCoroutine(FadeBackgrounds());
    }

    #endregion

    private void StyleButtons()
    {
        if (mainMenuButton != null )
        {
            mainMenuButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        }

        if (continueGameButton != null )
        {
            continueGameButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        }

        if (rulesButton != null )
        {
            rulesButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        }

        if (guideButton != null )
        {
            guideButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
        }

    }

    //hackish restructure to tween into our menu screen
    private void LayoutButtons()
    {
        // The continue button is hidden when Delegate exists and refuses it, or when the flag is
        // set. With no Delegate and the flag false, it stays. Only when it is hidden does the main
        // menu button move to x = 0, keeping its y. This branch expects mainMenuButton to be
        // assigned.
        if ((Delegate != null && !Delegate.ShouldEnableContinueWatchingGameButton()) || continueWatchingDisabled)
        {
            if (continueGameButton != null)
            {
                continueGameButton.gameObject.SetActive(false);
                mainMenuButton.transform.localPosition = new Vector3(0, mainMenuButton.transform.localPosition.y, 0);
            }
        }
    }

    #region ConfigurationMethods

    /// <summary>
    /// This only repoints color2Art at one of the four banner fields, and other colours leave it
    /// unchanged. SetAlternativeMode replaces those banner fields, so it must run first for the
    /// alternative banners to be picked.
    /// </summary>
    public void SetPlayerColor(PlayerColor color)
    {
        if (color == PlayerColor.Blue)
        {
            color2Art = blueBanner;
        }
        else if (color == PlayerColor.Red)
        {
            color2Art = redBanner;
        }
        else if (color == PlayerColor.Green)
        {
            color2Art = greenBanner;
        }
        else if (color == PlayerColor.Yellow)
        {
            color2Art = yellowBanner;
        }
    }

    public void SetTutorialLevel(int level)
    {
        // level must be a valid index into tutorialLine, tutorialColor and ShortTutorialNames
        // alike.
        lineArt = tutorialLine[level];
        colorArt = tutorialColor[level];

        header.text = CymeMex.Utilities.Shared.StringValues.TutorialEndingHeader;
        subheader.text = CymeMex.Utilities.Shared.StringValues.ShortTutorialNames[level];
    }

    public void SetPlayerName(string name)
    {
        playerName.SetPlayerName(name);
    }

    public void SetHeader(string str)
    {
        header.text = str;
    }

    public void SetSeriesCapsule(Dictionary<IPlayer, int> seriesScore)
    {
        seriesCapsules.SetUpCapsules(seriesScore);
    }

    // Hackish bit of business for Islands Launch
    public void SetAlternativeMode()
    {
        // This switches to the alternative container and repoints the art and banner fields.
        // FadeBackgrounds reads lineArt and colorArt after one frame, so this must run before
        // then.
        artContainer.SetActive(false);
        altArtContainer.SetActive(true);

        lineArt = altLineArt;
        colorArt = altColorArt;

        blueBanner = altBlueBanner;
        redBanner = altRedBanner;
        greenBanner = altGreenBanner;
        yellowBanner = altYellowBanner;
    }

    #endregion

    #region Coroutines

    IEnumerator FadeBackgrounds()
    {
        yield return null; // Wait for colors to be set first

        lineArt.alpha = 1;
        colorArt.alpha = 1;
        header.alpha = 1;

        if (subheader != null) {subheader.alpha = 1; }
        if (color2Art != null) {color2Art.alpha = 1;}

        // tweenFactor loses deltaTime / 8 each frame and reaches 0 after about eight seconds, for
        // example about 480 frames at 60 fps. factor is its QuadEaseOut, clamped to 0..1. lineArt
        // and header stay at alpha 1, and only the colour layers fade.
        float factor = 1;
        float tweenFactor = 1;
        while (tweenFactor > 0)
        {
            colorArt.alpha = factor;

            if (color2Art != null)
            {
                color2Art.alpha = factor;
            }

            tweenFactor -= Time.deltaTime / 8;
            factor = OrtusMath.QuadEaseOut(Mathf.Clamp01(tweenFactor));

            yield return null;
        }
    }

    #endregion

    public void DidTapContinueGameButton()
    {
        // With no Delegate a tap does nothing, not even play the sound.
        if (Delegate != null)
        {
            PlayButtonPressSound();
            Delegate.DidTapContinueWatchingGameButton();
        }
    }

    public void DidTapMainMenuButton()
    {
        if (Delegate != null)
        {
            PlayButtonPressSound();

            // A tutorial match controller returns through ReturnToMainMenuAfterGameOver and not
            // through the generic delegate call.
            if (Delegate is TutorialMatchControllerBehavior)
            {
                (Delegate as TutorialMatchControllerBehavior).ReturnToMainMenuAfterGameOver();
            }
            else
            {
                Delegate.DidTapReturnToMainMenuButton(true);
            }
        }
    }

    public void DidTapRulesButton()
    {
        // These open the page in the system browser with Application.OpenURL and need no Delegate.
        Application.OpenURL("http://boardgame.example/learn");
    }

    public void DidTapGuideButton()
    {
        Application.OpenURL("http://boardgame.example/strategyguide");
    }

    /// <summary>
    /// The Android back button acts exactly like a main menu tap.
    /// </summary>
    public override void DidPressAndroidBackButton()
    {
        DidTapMainMenuButton();
    }

}
