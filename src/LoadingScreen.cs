/*
 * Runs one full scene transition on a loading overlay that outlives scene loads. It fades the
 * overlay and progress bar in, shows a tip, waits for database reads and saves, fades the music
 * out, loads the target scenes and starts the matching music. It then raises LoadingFinished,
 * fades the overlay out and destroys its own root object. SceneToLoad, AdditiveSceneToLoad,
 * ToolTipText and MenuState are read during this run, so they must be set before
 * StartLoadingInAnimation.
 */
using System;
using System.Collections;
using System.Timers;
using DarkTonic.MasterAudio;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadingScreen : MonoBehaviour {
	
	public event Action LoadingFinished;
	
	public UIWidget loadingScreenWidget;
	public UIWidget progressBarContainerWidget;
	public UIWidget tipTextWidget;
	public UIPanel backgroundPanel;

	public Transform tipBottomSprite;
	public Transform tipTopSprite;
	public UITexture progressBarSprite;
	public UILabel tipTextLabel;
	
	public string SceneToLoad { set; get; }
	public string AdditiveSceneToLoad { set; get; }
	public string ToolTipText { set; get; }
	public MainMenuState MenuState { set; get; }
	
	void Awake ()
    {
        // Keeps the whole overlay hierarchy alive across SceneManager loads until
        // UnloadLoadingScreen destroys it.
        DontDestroyOnLoad(transform.root.gameObject);
	}
	
	void Start()
	{
		backgroundPanel.depth = 2002;
		tipTextWidget.alpha = 0.0f;
		// ToolTipText is read here, so it has to be set in the same frame the prefab is
		// instantiated.
		tipTextLabel.text = ToolTipText;
	}
	
	public void StartLoadingInAnimation()
	{
		StartCoroutine(RunLoadingSequence());
	}
	
	IEnumerator RunLoadingSequence()
	{
		yield return StartCoroutine(ShowLoadingScreen());
		FadeInTipTextLabel();
		
		yield return StartCoroutine(LoadNextScene());
		
        yield return new WaitForSeconds(0.5f);
        
		// This fires after the scene and music are ready but before the overlay fades out.
		if (LoadingFinished != null)
		{
			LoadingFinished();
		}
		
		yield return StartCoroutine(HideLoadingScreen());
		
		UnloadLoadingScreen();
	}
	
	private void FadeInTipTextLabel()
	{
		// The tip fades to full alpha over one second while the two tip sprites move apart.
		var tween = TweenAlpha.Begin(tipTextWidget.gameObject, 1f, 1f);
		tween.animationCurve = AnimationCurve.EaseInOut(0,0,1,1);
		
		GoTweenConfig config = new GoTweenConfig();
		
		config.localPosition(Vector3.up * 40);
		config.setEaseType(GoEaseType.QuadOut);
		Go.to(tipTopSprite, 1.25f, config);
		
		// The same config is reused, so the top sprite's position is cleared before the bottom's
		// is set.
		config.clearProperties();
		config.localPosition(Vector3.down * 40);
		config.setEaseType(GoEaseType.QuadOut);
		Go.to(tipBottomSprite, 1.25f, config);
	}
	
	private IEnumerator ShowLoadingScreen()
	{
		float showScreenDuration = 0.5f;
		float showBarDuration = 0.5f;
	
		loadingScreenWidget.alpha = 0;
		progressBarContainerWidget.alpha = 0;
		
		var screenWidgetTween = TweenAlpha.Begin(loadingScreenWidget.gameObject, showScreenDuration, 1.0f);
		screenWidgetTween.animationCurve = AnimationCurve.Linear(0,0,1,1);
		yield return new WaitForSeconds(showScreenDuration);

		var barWidgetTween = TweenAlpha.Begin(progressBarContainerWidget.gameObject, showBarDuration, 1.0f);
		barWidgetTween.animationCurve = AnimationCurve.Linear(0,0,1,1);
		yield return new WaitForSeconds(showBarDuration);
		
		// The bar animation is started without waiting on it and loops until the overlay is
		// destroyed.
		StartCoroutine(LoadingTween());
	}
	
	private IEnumerator LoadNextScene()
	{
        // Polls every 0.1 seconds so that no scene change starts while database reads or saves are
        // pending.
        while (DatabaseManagerBehavior.Instance.WaitingOnDatabaseIO())
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (DatabaseManagerBehavior.Instance.WaitingOnDatabaseSaveIO())
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        #region fade-out
        
        // fade out music to silence
        MasterAudio.FadeAllPlaylistsToVolume(0, 1);
        
        // wait while the music fades out
        yield return new WaitForSeconds(1f); // 1 here is the fade time above.
       MasterAudio.StopAllPlaylists();
        #endregion
        
        AsyncOperation asyncLoad;
      
        // decide which playlist to play during the scene.
        if (SceneToLoad == LoadingScreenManager.gameScene)
        {
            // The location scene loads in single mode, replacing the current scenes, and the game
            // scene is then added on top of it.
            asyncLoad = SceneManager.LoadSceneAsync(AdditiveSceneToLoad);

            while (!asyncLoad.isDone)
			{
				yield return new WaitForSeconds(0.1f);
			}
        
            asyncLoad = SceneManager.LoadSceneAsync(SceneToLoad, LoadSceneMode.Additive);

            while (!asyncLoad.isDone)
			{
				yield return new WaitForSeconds(0.1f);
			}
            
            // seed the game playlist with playlists and other stuff
            // sort random on the last clip that played
            var gamePlaylist = MasterAudio.GrabPlaylist("GamePlaylist", true);
            var gameIntros = gamePlaylist.MusicSettings.ToList();
            var musicController = PlaylistController.InstanceByName("MusicPlaylistController(Clone)", true);
            // Auto-advance is turned off. The clip at CustomLastRandomClip, unless it is -1, is
            // removed from the candidates, so the random intro picked below is chosen from the
            // remaining songs.
            musicController.isAutoAdvance = false;
            
            // remove the last song played.
            if (musicController.CustomLastRandomClip != -1)
            {  
                gameIntros.RemoveAt(musicController.CustomLastRandomClip);
            }
            
            // Start the playlist
            MasterAudio.StartPlaylist("MusicPlaylistController(Clone)", "GamePlaylist");
            MasterAudio.TriggerPlaylistClip("MusicPlaylistController(Clone)", gameIntros.GetRandom<MusicSetting>().songName);
            
            // AdditiveSceneToLoad holds the MatchSceneName as text, so comparing names selects the
            // location's atmosphere playlist. WarRoom uses the tower atmosphere.
            if (AdditiveSceneToLoad.ToString() == MatchSceneName.GreatHall.ToString())
            {
                MasterAudio.StartPlaylist("AtmospherePlaylistController(Clone)", "GreatHallAtmosphere");
            }
            else if (AdditiveSceneToLoad.ToString() == MatchSceneName.Cathedral.ToString())
            {
                MasterAudio.StartPlaylist("AtmospherePlaylistController(Clone)", "CathedralAtmosphere");
            }
            else if (AdditiveSceneToLoad.ToString() == MatchSceneName.Pub.ToString())
            {
                MasterAudio.StartPlaylist("AtmospherePlaylistController(Clone)", "PubAtmosphere");
            }
            else if (AdditiveSceneToLoad.ToString() == MatchSceneName.WarRoom.ToString())
            {
                MasterAudio.StartPlaylist("AtmospherePlaylistController(Clone)", "TowerAtmosphere");
            }
            else if(AdditiveSceneToLoad.ToString() == MatchSceneName.WarTent.ToString())
            {
                MasterAudio.StartPlaylist("AtmospherePlaylistController(Clone)", "WarTentAtmosphere");
            }
        }
        else
        {
            asyncLoad = SceneManager.LoadSceneAsync(SceneToLoad);

            while (!asyncLoad.isDone)
			{
				yield return new WaitForSeconds(0.1f);
			}
            
            // The Default state skips SetUpMainMenu.
            if (MenuState != MainMenuState.Default)
            {
                MainMenuRootBehavior.Instance.SetUpMainMenu(MenuState);
            }

			MasterAudio.StartPlaylist("MusicPlaylistController(Clone)", "MainMenuPlaylist");
			PlaylistController.InstanceByName("MusicPlaylistController(Clone)", true).isAutoAdvance = true;
        }
        
        // fade the next playlist back into the audible
        MasterAudio.FadeAllPlaylistsToVolume(1f, 2f);
	}
	
	private IEnumerator HideLoadingScreen()
	{
		float hideScreenDuration = 0.5f;
		float hideBarDuration = 0.5f;
		
		// hide the progress bar
		var barWidgetTween = TweenAlpha.Begin(progressBarContainerWidget.gameObject, hideBarDuration, 0.0f);
		barWidgetTween.animationCurve = AnimationCurve.Linear(0,0,1,1);
		yield return new WaitForSeconds(hideBarDuration);
	
		#region hide the loading screen
		var screenWidgetTween = TweenAlpha.Begin(loadingScreenWidget.gameObject, hideScreenDuration, 0.0f);
		screenWidgetTween.animationCurve = AnimationCurve.Linear(0,0,1,1);
		yield return new WaitForSeconds(hideScreenDuration);
		#endregion
	}
	
	void UnloadLoadingScreen()
	{
		Destroy(transform.root.gameObject);
	}
	
	/// <summary>
	/// Drives the bar forever on a four second cycle. fillAmount is PingPong(2t/4, 1), so at t = 0,
	/// 1, 2 and 3 it is 0, 0.5, 1 and 0.5. invert flips at the halfway point, so the bar fills from
	/// one side and empties toward the other.
	/// </summary>
	private IEnumerator LoadingTween()
	{
		float tweenDuration = 4;
		float time = 0;

		while (true)
		{
			progressBarSprite.fillAmount = Mathf.Clamp01(Mathf.PingPong((2*time)/tweenDuration, 1));
			
			if (time < (tweenDuration / 2))
			{
				progressBarSprite.invert = false;
			}
			else
			{
				progressBarSprite.invert = true;
			}
			
			time += Time.smoothDeltaTime;
			
			if (time > tweenDuration)
			{
				// Wrapping keeps time within a single cycle.
				time %= tweenDuration;
			}
			
			yield return null;
		}
	}
}
