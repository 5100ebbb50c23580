/*
 * Runs the startup splash sequence. Start clamps the saved resolution to what the display
 * supports, then launches StartAnimation. That coroutine updates the database and loads the main
 * menu scene additively, plays the logo tweens, shows a looping loading bar after a delay, waits
 * until the main menu reports its first load, fades the splash out and destroys its root object.
 * The looping bar coroutine only ends when that object is destroyed.
 */
using System.Collections;
using CymeMex.Client.Database.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour {

    public UITexture progressBarSprite;
    public UITweener   progressBarFader;
    public UITweener   splashScreenFader;
    public UITweener   OLogoPositionTween;
    public UITweener   logoTextFader;
    public UITweener   progressFillSpriteFader;
    public UIWidget    progressBarContainer;
    public UIPanel     backgroundPanel;

    private float loadingBarDelay = 3.0f;


    void Start () {

        ((Component)NotificationListener.Instance).transform.parent = null;
        
        // The saved resolution is used only if both dimensions fit within the last entry of
        // Screen.resolutions. Otherwise that entry is applied and written back to the settings.
        float height = CymeMexSettings.Instance.CurrentResolution.height;
        float width = CymeMexSettings.Instance.CurrentResolution.width;
        Resolution largestResolution = Screen.resolutions.GetLast();

        if(width <= largestResolution.width && height <= largestResolution.height) {
            Screen.SetResolution((int)width, (int)height, CymeMexSettings.Instance.FullscreenEnabled);
        } else {
            Screen.SetResolution(largestResolution.width, largestResolution.height, CymeMexSettings.Instance.FullscreenEnabled);
            CymeMexSettings.Instance.CurrentResolution = largestResolution;
        }

        // A raised panel depth keeps the splash background drawn over lower-depth panels, such as
        // those of the menu scene loaded beneath it.
        this.backgroundPanel.depth = 2002;

        StartCoroutine(StartAnimation());
	}

	/// <summary>
	/// The database checks run before the scene load starts. The tutorial and deck sync flags are
	/// set only after the additive load reports isDone.
	/// </summary>
	private IEnumerator LoadTitleScreen() {
        
        DatabaseManagerBehavior.Instance.UpdateDatabaseIfNecessary();
        DatabaseManagerBehavior.Instance.ResetDatabaseIfOutOfDate();

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("MainMenuScene", LoadSceneMode.Additive);

        while(!asyncLoad.isDone) {
            yield return null;
        }

        CymeMexSettings.Instance.ShouldSyncTutorialProgress  = true;
        CymeMexSettings.Instance.ShouldSyncCloudDecks        = true;
    }

    private void UnloadSplashScreen() {
        Destroy(this.transform.root.gameObject);
    }

    /// <summary>
    /// Each tween is awaited by polling tweenFactor until it reaches 1, so the logo move, the text
    /// fade and the final splash fade run strictly in sequence.
    /// </summary>
    private IEnumerator StartAnimation() {

        yield return StartCoroutine(LoadTitleScreen());

        OLogoPositionTween.PlayForward();
        while(OLogoPositionTween.tweenFactor < 1) {
            yield return null;
        }

        logoTextFader.PlayForward();
        while(logoTextFader.tweenFactor < 1) {
            yield return null;
        }

        yield return new WaitForSeconds(0.6f);

        // Started without yield so the loading bar runs alongside the wait for the main menu's
        // initial load.
        StartCoroutine(LoadingBarHandler());

        while(!MainMenuLoaderBehavior.Instance.HasLoadedInitially) {
            yield return null;
        }

        progressFillSpriteFader.PlayForward();
        progressBarFader.PlayReverse();

        splashScreenFader.PlayForward();
        while(splashScreenFader.tweenFactor < 1) {
            yield return null;
        }

        this.UnloadSplashScreen();
    }
    
    private IEnumerator LoadingBarHandler() {
        
        float time = 0;
        // The bar appears only after loadingBarDelay seconds of frame time, so if the menu loads
        // sooner the bar may be faded out before it was ever shown.
        while(time <= this.loadingBarDelay) {
            time += Time.deltaTime;
            yield return null;
        }

        progressBarFader.PlayForward();
        while(progressBarFader.tweenFactor < 1) {
            yield return null;
        }

        StartCoroutine(LoadingTween());

        yield break;
    }

    private IEnumerator LoadingTween() {
        
        float tweenDuration = 2.0f;
        float time = 0;
        
        while(true) {
            // With tweenDuration 2, PingPong(time, 1) fills from 0 to 1 over the first second and
            // empties back to 0 over the next. Because invert switches at the halfway point, the
            // emptying runs from the opposite side and the fill appears to sweep across.
            progressBarSprite.fillAmount = Mathf.Clamp01( Mathf.PingPong(2 * time / tweenDuration, 1));
            if(time < tweenDuration/2) {
                progressBarSprite.invert = false;
            } else {
                progressBarSprite.invert = true;
            }

            time += Time.smoothDeltaTime; 
            if(time > tweenDuration) {
                // Wrapping time with a modulo keeps the cycle phase after it passes tweenDuration,
                // instead of resetting to 0 and skipping the leftover.
                time %= tweenDuration;
            }

            yield return null;
        }
    }
    
}
