/*
 * Plays the intro camera sequence for the local player. PlaySequence stores the seat and player
 * count, and SetupIntroSequence picks the matching sequencer and either starts it or, when this is
 * not the first load, jumps it to its end. The ProcessIntroSequence coroutine then waits for the
 * sequence, glides the intro camera onto the world camera, hands rendering back, fades the UI in
 * and unpauses the match. A mouse press followed by a release skips either phase.
 */
using System;
using System.Collections;
using WellFired;
using UnityEngine;

public class IntroSequenceBehavior : MonoBehaviour {
	
	/// <summary>
	/// This searches the scene on every access, so it returns null when no instance exists.
	/// </summary>
	public static IntroSequenceBehavior Instance
	{
		get { return(FindObjectOfType<IntroSequenceBehavior>());}
	}
	
	public USSequencer[] sequences;
	public Camera introCamera;
	
	private int PlayerIndex
	{
		set;
		get;
	}
	
	private int PlayerCount
	{
		set;
		get;
	}
	
	private bool IsFirstLoad
	{
		set;
		get;
	}
	
	
	/// <summary>
	/// Maps the seat to an array index by player count. Two players use 0 and 2, three use 0, 4 and
	/// 5, and four use the seat number directly; any other count returns null. For example, player
	/// 2 of 3 gives index 5, so the array needs at least six entries.
	/// </summary>
	public USSequencer GetSequence(int playerNum, int totalPlayers)
	{
		USSequencer result = null;
		
		if (totalPlayers == 2)
		{
			result = this.sequences[playerNum * 2];
		}
		else if (totalPlayers == 3)
		{
			result = this.sequences[playerNum == 0 ? 0 : playerNum + 3];
		}
		else if (totalPlayers == 4)
		{
			result = this.sequences[playerNum];
		}
		return result;
	}

	public void PlaySequence(int playerIndex, int totalPlayers, bool firstLoad, Action onCompleteCallback)
	{
		PlayerIndex = playerIndex;
		PlayerCount = totalPlayers;
		IsFirstLoad = firstLoad;

		// Set up the sequence for playback...
		SetupIntroSequence();
		
		// Play
		StartCoroutine(ProcessIntroSequence(onCompleteCallback));
	}
	
	public void SetupIntroSequence()
    {
        var selectedTutorial = GetSequence(PlayerIndex, PlayerCount);

        //We don't want to play the music once this has finished.
        selectedTutorial.IsLopping = false;

        if (IsFirstLoad)
        {
            selectedTutorial.SkipTimelineTo(0.0f);
            selectedTutorial.Play();
        }
        else
        {
            selectedTutorial.SkipTimelineTo(selectedTutorial.Duration);
        }
    }
	
	IEnumerator ProcessIntroSequence(Action onCompleteCallback)
	{
		var introSequence = GetSequence(PlayerIndex, PlayerCount);
		var mainCamera = CameraBehavior.Instance.GetComponent<Camera>();
		
		mainCamera.enabled = false;
		
		bool skip = false;
		bool mouseWasDown = false;
		
		// A skip needs a frame where the button was held, followed by its release. A skip jumps
		// the timeline to its end and leaves without yielding.
		while (!introSequence.IsComplete && !skip)
		{
			if (Input.GetMouseButtonUp(0) && mouseWasDown)
			{
				skip = true;
				introSequence.SkipTimelineTo(introSequence.Duration);
			}
			else
			{
				if (Input.GetMouseButton(0))
				{
					mouseWasDown = true;
				}
				yield return null;
			}
		}
		
		// After a skip, the camera glide is dropped and the cameras switch at once.
		if (!skip)
			{
			Transform introCam = introCamera.GetComponent<Transform>();
			Transform worldCam = CameraBehavior.Instance.GetComponent<Transform>();
			
			GoTweenConfig config = new GoTweenConfig();
			config.rotation(worldCam.rotation);
			config.position(worldCam.position);
			config.setEaseType(GoEaseType.SineInOut);
			
			var twnLook = Go.to(introCam, 1.5f, config);
			
			// mouseWasDown carries over from the first loop, so a single release here can end the
			// glide early through complete().
			while (twnLook.state == GoTweenState.Running && !skip)
			{
				if (Input.GetMouseButtonUp(0) && mouseWasDown)
				{
					skip = true;
					twnLook.complete();
				}
				else
				{
					if (Input.GetMouseButton(0))
					{
						mouseWasDown = true;
					}
					yield return null;
				}
			}
		}

		mainCamera.enabled = true;
		introCamera.enabled = false;
		
		CameraBehavior.Instance.FadeInUI();
		
		MatchControllerBehavior.Instance.IsGamePaused = false;
		
		if (onCompleteCallback != null)
		{
			onCompleteCallback();
		}
		yield return null;
	}
}
