/*
 * Places the main-menu camera on a circle around the origin at a radius and height set per menu
 * mode, aimed at a ground point for that mode. In Normal mode Update advances the orbit angle by
 * 1° per second and repositions the camera instantly each frame. Mode changes animate over
 * AnimationTime. CameraMode reads Animating until the move's completion callback sets the new
 * mode, and Update orbits only while the mode is Normal.
 */
using System;
using CymeMex;
using UnityEngine;

public struct CameraLocationInfo
{
	public float groundDistanceFromCenter;
	public float cameraHeight;
	
	public CameraLocationInfo(float dist, float h)
	{
		groundDistanceFromCenter = dist;
		cameraHeight = h;
	}
	
	/// <summary>
	/// The angle runs about the vertical axis. At 0° the result is (0, h, -d); at 90° it is (-d, h,
	/// 0).
	/// </summary>
	public Vector3 PositionForYAngle(float angleInDegrees)
	{
		angleInDegrees *= Mathf.Deg2Rad;
		
		float x = -groundDistanceFromCenter * (float)System.Math.Sin(angleInDegrees);
		float z = -groundDistanceFromCenter * (float)System.Math.Cos(angleInDegrees);
		return new Vector3(x, cameraHeight, z);
	}
}

public class MainMenuCameraBehavior : MovableBehavior
{
	private static CameraLocationInfo DeckBuilderCameraInfo = new CameraLocationInfo(17.5f, 24.5f);
	/// <summary>
	/// A radius of 0.1 puts the camera almost straight above the origin.
	/// </summary>
	private static CameraLocationInfo CampaignCameraInfo = new CameraLocationInfo(0.1f, 15f);
	private static CameraLocationInfo TutorialCameraInfo = new CameraLocationInfo(27f, 20f);
	private static CameraLocationInfo MainMenuCameraInfo = new CameraLocationInfo(35f, 20f);
	
	/// <summary>
	/// These points use height 0, so they lie on the ground on the camera's side of the origin at
	/// the same angle.
	/// </summary>
	private static CameraLocationInfo PlaceToLookForDeckBuilder = new CameraLocationInfo(7f, 0f);
	private static CameraLocationInfo PlaceToLookForTutorial = new CameraLocationInfo(10f, 0f);
	
	public static float AnimationTime = 1f;
	
	private float rotationDeg = 0f;
	
	public static MainMenuCameraBehavior Instance
	{
		get
		{
			// The camera is found by tag on every access, and the property returns null when no
			// object has the tag.
			GameObject cam = GameObject.FindGameObjectWithTag("MainMenuCameraBehavior");
			if (cam == null)
			{
				return null;
			}
			return cam.GetComponent<MainMenuCameraBehavior>();
		}
	}
	
	public MainMenuCameraMode CameraMode { get; set; }
	
	public void Start()
	{
		UpdatePositionAndRotation(MainMenuCameraMode.Normal, 0f);
	}
	
	private void UpdatePositionAndRotation(MainMenuCameraMode mode, float duration)
	{
		// Marking the camera as Animating stops Update from orbiting until the callback below
		// restores the requested mode.
		CameraMode = MainMenuCameraMode.Animating;
		Vector3 position, lookAt;
		
		if (mode.Equals(MainMenuCameraMode.Campaign))
		{
			// rotationDeg is kept between modes, so each mode is entered at the current orbit
			// angle.
			position = CampaignCameraInfo.PositionForYAngle(rotationDeg);
			lookAt = Vector3.zero;
		}
		else if (mode.Equals(MainMenuCameraMode.DeckBuilder))
		{
			position = DeckBuilderCameraInfo.PositionForYAngle(rotationDeg);
			lookAt = PlaceToLookForDeckBuilder.PositionForYAngle(rotationDeg);
		}
		else if (mode.Equals(MainMenuCameraMode.Tutorial))
		{
			position = TutorialCameraInfo.PositionForYAngle(rotationDeg);
			lookAt = PlaceToLookForTutorial.PositionForYAngle(rotationDeg);
		}
		else
		{
			position = MainMenuCameraInfo.PositionForYAngle(rotationDeg);
			lookAt = Vector3.zero;
		}
		
		Quaternion rotation = Quaternion.LookRotation(lookAt - position, Vector3.up);
		SetLocalPositionAndRotation(position, rotation, duration, new Action(() =>
			{
				CameraMode = mode;
			}));
	}
	
	public void Update()
	{
		if (CameraMode == MainMenuCameraMode.Normal)
		{
			float rotationSpeed = 1f;
			rotationDeg += rotationSpeed * Time.deltaTime;
			UpdatePositionAndRotation(MainMenuCameraMode.Normal, 0f);
		}
	}
	
	public void ReturnToNormalMode()
	{
		UpdatePositionAndRotation(MainMenuCameraMode.Normal, AnimationTime);
	}
	
	public void EnterTutorialMode()
	{
		UpdatePositionAndRotation(MainMenuCameraMode.Tutorial, AnimationTime);
	}
	
	public void EnterDeckBuildingMode()
	{
		UpdatePositionAndRotation(MainMenuCameraMode.DeckBuilder, AnimationTime);
	}
	
	public void EnterCampaignMode()
	{
		UpdatePositionAndRotation(MainMenuCameraMode.Campaign, AnimationTime);
	}
}
