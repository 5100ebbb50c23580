/*
 * Single entry point for scene changes behind a loading overlay. LoadGameScene and
 * LoadMainMenuScene fill in the target scene, location, menu state and tip text. They then
 * instantiate the LoadingScreen prefab from Resources, start its sequence and raise
 * didStartShowingLoadingScreen. The static IsLoading flag is set when a load starts and cleared
 * when the screen reports LoadingFinished, which also raises didFinishHidingLoadingScreen. A
 * second load requested in between throws.
 */
using System;
using System.Timers;
using DarkTonic.MasterAudio;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class LoadingScreenManager
{
	//-----------------------------------------------------------------------
	#region SINGLETON DECLARATIONS
	//-----------------------------------------------------------------------
    static readonly LoadingScreenManager instance = new LoadingScreenManager();
	
	public const string gameScene = "GameScene";
	public const string mainMenuScene = "MainMenuScene";
	
	private LoadingScreenManager() {}

	public static LoadingScreenManager Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion
    
    const string loadingScreenPrefabPath = "MainMenuPrefabs/LoadingScreenCamera";
	
	public static event Action didStartShowingLoadingScreen;
	public static event Action didFinishHidingLoadingScreen;
	
	public static bool IsLoading { get; internal set; }
	
	private LoadingScreen loadingScreen;
	
	void InstantiateLoadingScreen()
	{
		// Instantiate the prefab
		var loadingScreenPrefab = Resources.Load(loadingScreenPrefabPath);
		var loadingScreenInstance = UnityEngine.Object.Instantiate(loadingScreenPrefab) as GameObject;
		
		loadingScreen = loadingScreenInstance.GetComponent<LoadingScreen>();
		
		// Each load creates a new screen and subscribes to it, and the screen destroys its own
		// root when it is done.
		loadingScreen.LoadingFinished += LoadingFinished;
	}
	
	void LoadingFinished()
	{
		IsLoading = false;
		
		if (didFinishHidingLoadingScreen != null)
		{
			didFinishHidingLoadingScreen();
		}
	}
	
	#region External Interface
	
    /// <summary>
    /// The location is passed by its enum name, which LoadingScreen compares against MatchSceneName
    /// names. The empty default override falls through to the standard game tip.
    /// </summary>
    public void LoadGameScene(MatchSceneName scene, string overrideText = "")
	{
        ShowLoadingAnimationAndLoadNewScene(gameScene, scene.ToString(), MainMenuState.Default, overrideText);
	}
	
	public void LoadMainMenuScene(MainMenuState state = MainMenuState.Default, string overrideText = null)
	{
	    ShowLoadingAnimationAndLoadNewScene(mainMenuScene, null, state, overrideText);
	}
	#endregion
	
	private void ShowLoadingAnimationAndLoadNewScene(string sceneToLoad, string additiveScene, MainMenuState menuState, string overrideText)
	{
		if (IsLoading)
		{
			throw new Exception("There is already a loading screen displaying.");
		}
		
		// Instantiate the loading screen and set properties
		InstantiateLoadingScreen();
		
		IsLoading = true;

		loadingScreen.SceneToLoad = sceneToLoad;
		loadingScreen.AdditiveSceneToLoad = additiveScene;
		loadingScreen.MenuState = menuState;
		
		// A null or empty override falls back to LoadingTipStringValues. Both public entry points
		// pass one of the two scene constants.
		if (!string.IsNullOrEmpty(overrideText))
		{
			loadingScreen.ToolTipText = overrideText;
		}
		else
		{
			bool isGameScene;
			
			if (sceneToLoad.Equals(gameScene))
			{
				isGameScene = true;
			}
			else if (sceneToLoad.Equals(mainMenuScene))
			{
				isGameScene = false;
			}
			else
			{
				throw new Exception("scene loading has unhandled tool tip text");
			}
			
			loadingScreen.ToolTipText = LoadingTipStringValues.LoadingScreenTip(isGameScene);
		}
		
        loadingScreen.StartLoadingInAnimation();

		if (didStartShowingLoadingScreen != null)
		{
			didStartShowingLoadingScreen();
		}
	}
}
