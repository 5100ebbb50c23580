/*
 * Controls the campaign screen inside the main menu's panel stack. When the panel appears, it
 * moves the camera into campaign mode and finds or creates the campaign map panel. It then runs a
 * coroutine that reconciles tutorial progress with the server, waits for the camera, shows the map
 * and fades this controller's UI in. Level and back taps are accepted only after that fade
 * finishes, and both fade the UI out before pushing the lobby panel or popping back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using CymeMex.Webservice;
using CymeMex.Models.DTO;
using CymeMex.Models.DTO.v1;

public class CampaignPanelControllerBehavior : PanelControllerBehavior {

	public static CampaignPanelControllerBehavior Instance { 
		get { 
			return GameObject.FindObjectOfType<CampaignPanelControllerBehavior>();
		} 
	}

	private CampaignPanelBehavior campaignPanel;
	
	private float fadeTweenDuration = 0.5f;
	/// <summary>
	/// Shared by the fade-in and fade-out so each starts from the current alpha; 1 means fully
	/// shown, and the tap handlers test for exactly 1, which Clamp01 lets the fade-in reach.
	/// </summary>
	private float fadeTweenFactor = 0f;
	
	//#####   LIFE CYCLE Methods   ######################################################################################
	public override void panelWillAppear(bool animated)
	{	
		MainMenuCameraBehavior.Instance.EnterCampaignMode();
        
        this.campaignPanel = CampaignPanelBehavior.Instance;

		if (campaignPanel == null)
		{
			GameObject prefab = Instantiate(Resources.Load("Prefabs/CampaignPanelPrefab"), Vector3.zero, Quaternion.identity) as GameObject;
			campaignPanel = prefab.GetComponent<CampaignPanelBehavior>();
		}

		MainMenuCameraBehavior cam = MainMenuCameraBehavior.Instance;
		float camRotY = cam.transform.rotation.eulerAngles.y;
		// Lays the panel flat at 90 degrees about X and turns it to the camera's current yaw so it
		// faces the viewer.
		campaignPanel.transform.rotation = Quaternion.Euler(90, camRotY, 0);

		this.StartCoroutine(this.SyncProgressWithServer());
	}

	public override bool ShouldBlockTouchesToBackground()
	{
		return false;
	}	

    //###### Communication Methods ##################################################################################

	private IEnumerator SyncProgressWithServer()
	{
		// The background fades in immediately, while the request and the camera move are still in
		// progress.
		campaignPanel.ShowBackground();

		// First Sync the progress the user has made if logged into server
		if (
			CymeMexSettings.Instance.IsLoggedIn &&
			CymeMexSettings.Instance.ShouldSyncTutorialProgress && 
			InternetCheckerBehavior.Instance != null	
			)
		{
			OrtusProgressHUD.Instance.ShowProgressHUD("Updating Progress");
			var request = HTTPRequestBuilder.GetTutorialLevel(CymeMexSettings.Instance.AuthToken);
			
			
			InternetCheckerBehavior.Instance.QueueRequest(request);
			while (!request.HasFinished)
			{
				yield return null;
			}
			
			RequestOutcomeType outcome;
			request.TryHandleFailureSilently(out outcome);
			if (outcome == RequestOutcomeType.Success)
			{	
				
				// If we succeed and the internet is working
				int serverLevel = request.MappingResult.Payload.Progress;
				
				// A higher server level is adopted and flagged so the map plays the unlock
				// animation; a lower one is pushed back to the server, and equal levels need no
				// action. A failed request leaves the local level unchanged.
				if(serverLevel > CymeMexSettings.Instance.TutorialCurrentLevel){
					CymeMexSettings.Instance.TutorialCurrentLevel = serverLevel;
					CymeMexSettings.Instance.TutorialShouldShowProgress = true;
				}
				else if(serverLevel < CymeMexSettings.Instance.TutorialCurrentLevel){
					var setRequest = HTTPRequestBuilder.SetTutorialLevel(new TutorialProgress(){ Progress = CymeMexSettings.Instance.TutorialCurrentLevel }, CymeMexSettings.Instance.AuthToken);
					InternetCheckerBehavior.Instance.QueueRequest(setRequest);
					while(!setRequest.HasFinished)
					{
						yield return null;
					}
				}
			}
			
			// Cleared after the attempt whatever its outcome, so this sync runs once each time the
			// flag is set.
			CymeMexSettings.Instance.ShouldSyncTutorialProgress = false;
			OrtusProgressHUD.Instance.HideProgressHUD();
		}
				
		// Wait until the camera has fineshed moving before showing the level buttons
		while (MainMenuCameraBehavior.Instance.CameraMode != MainMenuCameraMode.Campaign)
		{
			yield return null;
		}
		
        // Show reads TutorialShouldShowProgress, so the flag is cleared only after this call, and
        // the unlock animation plays once.
        this.campaignPanel.Show();
        this.StartCoroutine("FadeInAnimation");
		
		CymeMexSettings.Instance.TutorialShouldShowProgress = false;

		if (!CymeMexSettings.Instance.HasSeenTutorialPopup)
		{
			PopupPanelBehavior.Instance.ShowInformationalPopup(PopupPanelType.InfoTutorial);
			CymeMexSettings.Instance.HasSeenTutorialPopup = true;
		}
	}

	public override void DidPressAndroidBackButton ()
	{		
		this.DidPressBackButton();
	}
	
	public void DidPressBackButton()
	{		
		if (this.fadeTweenFactor != 1f) return;	// don't allow user to tap back if screen is not fully onscreen
		
		this.PlayButtonPressSound();
		
		// Stopping by name works because the fade-in was started by name; ExitAnimation then fades
		// out from the current factor.
		this.StopCoroutine("FadeInAnimation");
		this.StartCoroutine(this.ExitAnimation());
	}

	public void DidPressLevelButton(int levelIndex)
	{
		if (this.fadeTweenFactor != 1f) return;	// don't allow user to tap level if screen is not fully onscreen

		this.PlayButtonPressSound();

		this.StartCoroutine(this.LevelAnimation(levelIndex));
	}

	private IEnumerator LevelAnimation(int levelIndex)
	{
		// Waits for the fade-out to finish before the lobby panel is created and pushed.
		yield return this.StartCoroutine(this.FadeOutAnimation());

        GameObject controllerObject = NGUIToolsExtras.AddChild(MainMenuRootBehavior.Instance.AttachedObject, "MainMenuPrefabs/CampaignLobbyMenuPanel");
		
        CampaignLobbyMenuBehavior campaignLobby = controllerObject.GetComponent<CampaignLobbyMenuBehavior>();
        campaignLobby.SetUp(levelIndex);
        MainMenuRootBehavior.Instance.PushPanelController(campaignLobby, PanelControllerTransitionType.Left);
        
        MainMenuCameraBehavior.Instance.EnterDeckBuildingMode();
		
	}

	private IEnumerator ExitAnimation()
	{
		this.campaignPanel.Hide();

		yield return this.StartCoroutine(this.FadeOutAnimation());

		// Passing true makes the map panel destroy itself once its background fade completes,
		// which is why TearDownLevels can still reach it on the next line.
		this.campaignPanel.HideBackground(true);
		this.campaignPanel.campaignMap.TearDownLevels();

		MainMenuRootBehavior.Instance.PopPanelController(PanelControllerTransitionType.Right);

        MainMenuCameraBehavior.Instance.ReturnToNormalMode();
	}

	private IEnumerator FadeInAnimation()
	{
		UIPanel panel = this.GetComponent<UIPanel>();
		while (this.fadeTweenFactor < 1f)
		{
            panel.alpha = OrtusMath.QuadEaseOut(this.fadeTweenFactor);
			this.fadeTweenFactor += Time.deltaTime / this.fadeTweenDuration;
			this.fadeTweenFactor = Mathf.Clamp01(this.fadeTweenFactor);
			yield return null;
		}
		panel.alpha = 1;
	}

	private IEnumerator FadeOutAnimation()
	{
		UIPanel panel = this.GetComponent<UIPanel>();
		while (this.fadeTweenFactor > 0f)
		{
			panel.alpha = OrtusMath.QuadEaseOut(this.fadeTweenFactor);
			this.fadeTweenFactor -= Time.deltaTime / this.fadeTweenDuration;
			this.fadeTweenFactor = Mathf.Clamp01(this.fadeTweenFactor);
			yield return null;
		}
		panel.alpha = 0;
	}

}
