/*
 * Turns swipes, two-finger long presses, keys and the mouse into camera moves between players, the
 * Vikings player, the center area and a top-down view. Start registers the TouchKit recognizers.
 * The handlers act only while gesturesEnabled is set, which follows the match controller's pause
 * and resume events and is cleared during look-around. Look-around rotates the camera head from
 * the gyroscope on mobile, or from mouse movement while the right button or left shift is held,
 * then tweens back to the player's fiefs view.
 */
using System;
using System.Collections;
using UnityEngine;
using CymeMex.Models.v1;

public class GestureBehavior : MonoBehaviour {

	public static GestureBehavior Instance { get { return MonoBehaviourExtension.GetSingletonInstanceWithTag<GestureBehavior>("GestureBehavior"); } }
	public IMatch MatchModel { get; set; }

	/// <summary>
	/// Gates the swipe and look-around handlers; it is set from the pause state in Start and
	/// toggled by pause/resume events and by the look-around coroutines.
	/// </summary>
	private bool gesturesEnabled;
	private float gestureTweenDuration = 0.7f;
	private float lookGestureTweenDuration = 1f;
	/// <summary>
	/// Hold time in seconds before look-around starts; used both by the two-finger recognizer and
	/// by the standalone right-button delay.
	/// </summary>
	private float lookGestureDelay = 2f;

	private void Start() {
		// Recognizers registered globally in TouchKit are removed first, so only the two added
		// here remain registered afterwards.
		TouchKit.removeAllGestureRecognizers();
		TKSwipeRecognizer swipeRecognizer = new TKSwipeRecognizer(40f, 90f);
		swipeRecognizer.gestureRecognizedEvent += OnSwipeGesture;
		TouchKit.addGestureRecognizer(swipeRecognizer);

		OrtusTwoFingerLongPressRecognizer twofingerPressRecognizer = new OrtusTwoFingerLongPressRecognizer(lookGestureDelay, 30f);
		twofingerPressRecognizer.gestureRecognizedEvent += OnLookAroundMobileGesture;
		TouchKit.addGestureRecognizer(twofingerPressRecognizer);

		SetupGestureActivation();
	}

	private bool DownKeyPressed() {
		return Input.GetKeyDown(KeyCode.S)|| Input.GetKeyDown(KeyCode.DownArrow);
	}

	private bool LeftKeyPressed() {
		return Input.GetKeyDown(KeyCode.A)|| Input.GetKeyDown(KeyCode.LeftArrow);
	}

	private bool UpKeyPressed() {
		return Input.GetKeyDown(KeyCode.W)|| Input.GetKeyDown(KeyCode.UpArrow);
	}

	private bool RightKeyPressed() {
		return Input.GetKeyDown(KeyCode.D)|| Input.GetKeyDown(KeyCode.RightArrow);
	}

	private bool VikingsKeyPressed() {
		return Input.GetKeyDown(KeyCode.V);
	}

	private bool PlayerKeyPressed() {
		return Input.GetKeyDown(KeyCode.Space);
	}

	/// <summary>
	/// Maps a key press to a camera target by seat index. With 3 or 4 players, left goes to the
	/// next index and right to the previous one; with 4 players, up goes two ahead.
	/// </summary>
	private void ChangePlayerAbsolute() {
		IMatch match = MatchModel;
		int indexOfPerspectivePlayer = match.Players.IndexOf(CameraBehavior.Instance.PlayerWithPerspective);
		bool perspectivePlayerIsFirstPlayer = (indexOfPerspectivePlayer == 0);
		
		if (DownKeyPressed()) {
			CameraBehavior.Instance.DisableFollowMode = true;
			// Down toggles: from the perspective player's own non-top-down view it goes top-down,
			// and from anywhere else it returns to that player.
			if (CameraBehavior.Instance.PlayerWithFocus == CameraBehavior.Instance.PlayerWithPerspective &&
			    CameraBehavior.Instance.Mode != CameraZoomMode.TopDown) {
				CameraBehavior.Instance.AdjustCameraFocus(CameraZoomMode.TopDown, gestureTweenDuration);
				return;
			} else {
				CameraBehavior.Instance.AdjustCameraFocus (CameraBehavior.Instance.PlayerWithPerspective, gestureTweenDuration);
				return;
			}
		} else if (LeftKeyPressed()) {
			CameraBehavior.Instance.DisableFollowMode = true;
			// With two players, left reaches the Vikings only when the perspective player is not
			// first, and right only when it is first; other cases fall through with follow mode
			// already disabled.
			if (match.Players.Count == 2 && !perspectivePlayerIsFirstPlayer) {
				CameraBehavior.Instance.AdjustCameraFocus (match.VikingsPlayer, gestureTweenDuration);
				return;
			} else if (match.Players.Count == 3 || match.Players.Count == 4) {
				CameraBehavior.Instance.AdjustCameraFocus (match.Players.Get(indexOfPerspectivePlayer + 1), gestureTweenDuration);
				return;
			}
		} else if (UpKeyPressed()) {
			CameraBehavior.Instance.DisableFollowMode = true;
			if (match.Players.Count == 2) {
				CameraBehavior.Instance.AdjustCameraFocus (match.Players.Get(indexOfPerspectivePlayer + 1), gestureTweenDuration);
				return;
			} else if (match.Players.Count == 4) {
				CameraBehavior.Instance.AdjustCameraFocus (match.Players.Get(indexOfPerspectivePlayer + 2), gestureTweenDuration);
				return;
			}
		} else if (RightKeyPressed()) {
			CameraBehavior.Instance.DisableFollowMode = true;
			if (match.Players.Count == 2 && perspectivePlayerIsFirstPlayer) {
				CameraBehavior.Instance.AdjustCameraFocus (match.VikingsPlayer, gestureTweenDuration);
				return;
			} else if (match.Players.Count == 3 || match.Players.Count == 4) {
				CameraBehavior.Instance.AdjustCameraFocus (match.Players.Get(indexOfPerspectivePlayer - 1), gestureTweenDuration);
				return;
			}
		} else if (VikingsKeyPressed()) {
			CameraBehavior.Instance.DisableFollowMode = true;
			CameraBehavior.Instance.AdjustCameraFocus (match.VikingsPlayer, gestureTweenDuration);
			return;
		} else if (PlayerKeyPressed()) {
			CameraBehavior.Instance.DisableFollowMode = true;
			// Space goes from top-down to the fiefs view, and from any other mode back to the
			// perspective player.
			if (CameraBehavior.Instance.Mode == CameraZoomMode.TopDown) {
				CameraBehavior.Instance.AdjustCameraFocus(CameraZoomMode.PlayerFiefs, gestureTweenDuration);
			} else {
				CameraBehavior.Instance.AdjustCameraFocus (CameraBehavior.Instance.PlayerWithPerspective, gestureTweenDuration);
			}
		}
	}

	private void SetupGestureActivation() {
		MatchControllerBehavior matchController = MatchControllerBehavior.Instance;
		if (matchController != null) {
			// Gestures start enabled unless the game is already paused; with no match controller
			// they stay off until a resume event.
			gesturesEnabled = !matchController.IsGamePaused;
		} else {
			gesturesEnabled = false;
		}
	}

	private void OnSwipeGesture(TKSwipeRecognizer obj) {
		if (gesturesEnabled && CameraBehavior.Instance.AreGesturesAllowed()) {
			CameraBehavior.Instance.DisableFollowMode = true;
			// The swipe's end point becomes the origin and its normalized direction the heading
			// for ChangePlayerRelative.
			Vector2 vector = obj.endPoint - obj.startPoint;
			ChangePlayerRelative(obj.endPoint, vector.normalized);
		}
	}

	/// <summary>
	/// Picks a target by the angle between the reversed swipe and the screen direction from the
	/// swipe's end to each candidate. For example, a downward swipe (0,-1) matches a target
	/// straight above the end point at 0 degrees.
	/// </summary>
	private void ChangePlayerRelative(Vector2 end, Vector2 direction) {
		IMatch match = MatchModel;
		float minAngle = 180f;
		Camera cam = CameraBehavior.Instance.GetComponent<Camera>();
		// The Vikings tolerance narrows with player count: 360/(8*2) gives 22.5 degrees for two
		// players, and 11.25 for four.
		float playerAngleRange = 360f/(8f * (MatchModel.Players.Count));
		float centerAngleRange = 50f;
		float secondAngleRange = 50f;

		Vector2 vikingsScreenPosition = cam.WorldToScreenPoint(CameraBehavior.Instance.OrtusTransformForPlayer(match.VikingsPlayer).Position);
		float angleForVikings = Vector2.Angle(-direction, vikingsScreenPosition - end);
		// The Vikings player is checked first and wins whenever it is within range, ahead of the
		// center and the players.
		if (angleForVikings < playerAngleRange) {
			CameraBehavior.Instance.AdjustCameraFocus(match.VikingsPlayer, gestureTweenDuration);
			return;
		}

		if (MatchControllerBehavior.Instance.IsCenterAreaReachable()) {
			Vector2 centerScreenPosition = cam.WorldToScreenPoint(Vector3.zero);
			// The center is reachable by swipe only from the upright view, within 50 degrees.
			if (CameraBehavior.Instance.Mode == CameraZoomMode.PlayerUpright) {
				if (Vector2.Angle (-direction, centerScreenPosition - end) < centerAngleRange) {
					CameraBehavior.Instance.AdjustCameraFocus (CameraBehavior.Instance.PlayerWithPerspective, CameraZoomMode.AngleCenter, gestureTweenDuration);
					return;
				}
			}
		}

		// minAngle starts at 180, the largest angle Vector2.Angle returns, so the best-aligned
		// player below 180 degrees becomes closestPlayer.
		IPlayer closestPlayer = null;
		foreach(IPlayer player in match.Players) {
			Vector2 screenPosition = cam.WorldToScreenPoint(CameraBehavior.Instance.OrtusTransformForPlayer(player).Position);
			float angle = Vector2.Angle(-direction, screenPosition - end);
			if (angle < minAngle) {
				closestPlayer = player;
				minAngle = angle;
			}
		}
		// If even the best player is more than 50 degrees off, the swipe moves nothing.
		if (minAngle > secondAngleRange) {
			return;
		}


		// Swiping toward one's own seat toggles: from one's own upright view to top-down,
		// otherwise back to one's own seat.
		if (closestPlayer == CameraBehavior.Instance.PlayerWithPerspective) {
			if (CameraBehavior.Instance.PlayerWithFocus == CameraBehavior.Instance.PlayerWithPerspective &&
			    CameraBehavior.Instance.Mode == CameraZoomMode.PlayerUpright) {
				CameraBehavior.Instance.AdjustCameraFocus(CameraZoomMode.TopDown, gestureTweenDuration);
			} else {
				CameraBehavior.Instance.AdjustCameraFocus(closestPlayer, gestureTweenDuration);
			}
		} else if (closestPlayer != null) {
			CameraBehavior.Instance.AdjustCameraFocus(closestPlayer, gestureTweenDuration);
		}
	}
	
	private void OnLookAroundMobileGesture(OrtusTwoFingerLongPressRecognizer obj) {
		if (gesturesEnabled && CameraBehavior.Instance.AreGesturesAllowed() && SystemInfo.supportsGyroscope) {
			StartCoroutine ("LookAroundMobileGesture", obj);
			OrtusAnalytics.LookAround (true);
		}
	}
	
	private IEnumerator LookAroundMobileGesture(OrtusTwoFingerLongPressRecognizer gesture) {
		bool waitForGyroInit = false;
		// When the gyro has to be switched on here, the loop below keeps sampling each frame until
		// the attitude has changed on successive reads, so the rotation is not built from stale
		// values.
		if (!Input.gyro.enabled) {
			Input.gyro.enabled = true;
			waitForGyroInit = true;
		}
		// 0.033 seconds is about 30 gyro updates per second.
		Input.gyro.updateInterval = 0.033f;
		// Swipes are blocked while looking around, and the camera tweens upright without changing
		// which player has focus.
		gesturesEnabled = false;
		CameraBehavior.Instance.AdjustCameraFocus(CameraBehavior.Instance.PlayerWithPerspective, CameraZoomMode.PlayerUpright,
		                                          lookGestureTweenDuration, updatePlayerWithFocus: false);
		CameraBehavior.Instance.IsLookingAround = true;
		
		if (waitForGyroInit) {
			Quaternion firstRotation = Input.gyro.attitude;
			Quaternion secondRotation = Input.gyro.attitude;
			while(Input.gyro.attitude.Equals(secondRotation) || firstRotation.Equals(secondRotation)) {
				firstRotation = secondRotation;
				secondRotation = Input.gyro.attitude;
				yield return null;
			}
		} else {
			yield return null;
		}
		
		float tweenFactor = 0f;
		Transform head = CameraBehavior.Instance.cameraHead.transform;
		Quaternion startingRotation = CameraBehavior.Instance.cameraHead.transform.rotation;
		// Keeps only the head's current yaw, so that device rotation is applied on top of the
		// heading the camera already faces.
		Vector3 orientationRotation = new Vector3(0, head.eulerAngles.y, 0);

		Quaternion lastRotation = Input.gyro.attitude;
		// The loop runs until the two-finger press is no longer being recognized.
		while(gesture.state == TKGestureRecognizerState.RecognizedAndStillRecognizing) {
			// Averages the previous and current attitude to damp jitter; the fixed Rotate calls
			// then map the device frame onto the camera and add the starting yaw.
			head.rotation = Quaternion.Lerp (lastRotation, Input.gyro.attitude, 0.5f);
			head.Rotate(0, 0, 180, Space.Self);
			head.Rotate(90, 180, 0, Space.World);
			head.Rotate(orientationRotation, Space.World);
			// For the first lookGestureTweenDuration seconds the pose is blended in from the
			// starting rotation; at a tweenFactor of 0.5 the head is halfway to the device pose.
			if (tweenFactor < 1f) {
				Quaternion deviceRotation = head.rotation;
				head.rotation = Quaternion.Slerp(startingRotation, deviceRotation, tweenFactor);
			}
			tweenFactor += Time.deltaTime / lookGestureTweenDuration;
			lastRotation = Input.gyro.attitude;
			yield return null;
		}
		
		gesturesEnabled = true;
		CameraBehavior.Instance.IsLookingAround = false;
		CameraBehavior.Instance.AdjustCameraFocus(CameraBehavior.Instance.PlayerWithPerspective, CameraZoomMode.PlayerFiefs,
		                                          lookGestureTweenDuration, updatePlayerWithFocus: false);
	}
	
	/// <summary>
	/// The mobile look-around leaves the gyro enabled, and this switches it off.
	/// </summary>
	public void CleanUpLookAroundMobileGesture() {
		if (Input.gyro.enabled) {
			Input.gyro.enabled = false;
		}
	}
	
	/// <summary>
	/// Waits while the right button is held, for at most lookGestureDelay seconds; if it is still
	/// held at the end, mouse look starts, and releasing earlier just re-enables gestures.
	/// </summary>
	private IEnumerator LookAroundStandaloneDelay() {
		gesturesEnabled = false;
		float time = 0f;
		while(Input.GetMouseButton(1)) {
			if (time >= lookGestureDelay) {
				break;
			}
			time += Time.deltaTime;
			yield return null;
		}
		
		gesturesEnabled = true;
		if (Input.GetMouseButton(1)) {
			StartCoroutine(LookAroundStandaloneGesture());
		}
	}
	
	private IEnumerator LookAroundStandaloneGesture() {
		gesturesEnabled = false;
		CameraBehavior.Instance.AdjustCameraFocus(CameraBehavior.Instance.PlayerWithPerspective, CameraZoomMode.PlayerUpright,
		                                          lookGestureTweenDuration, updatePlayerWithFocus: false);
		CameraBehavior.Instance.IsLookingAround = true;
		float time = 0f;
		// First waits out the upright tween, ending early if neither the right button nor left
		// shift is held.
		while(time < lookGestureTweenDuration && (Input.GetMouseButton(1) || Input.GetKey(KeyCode.LeftShift))) {
			time += Time.deltaTime;
			yield return null;
		}
		
		float rotationX = 0f;
		float rotationY = 0f;
		float boundsY = 70f;
		float sensitivity = 1.5f;

		while(Input.GetMouseButton(1) || Input.GetKey(KeyCode.LeftShift)) {
			rotationX += Input.GetAxis ("Mouse X") * sensitivity;
			rotationY += Input.GetAxis ("Mouse Y") * sensitivity;
			
			// Pitch is clamped to ±70 degrees while yaw accumulates without bound; five frames of
			// Mouse Y 10 give 75, which is clamped to 70.
			rotationY = Mathf.Clamp (rotationY, -boundsY, boundsY);
			
			Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
			Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, -Vector3.right);
			// Replaces the head's local rotation with yaw about up followed by pitch about -right.
			CameraBehavior.Instance.cameraHead.localRotation = xQuaternion * yQuaternion;
			yield return null;
		}
		CameraBehavior.Instance.IsLookingAround = false;
		gesturesEnabled = true;
		CameraBehavior.Instance.AdjustCameraFocus(CameraBehavior.Instance.PlayerWithPerspective, CameraZoomMode.PlayerFiefs,
		                                          lookGestureTweenDuration, updatePlayerWithFocus: false);
		OrtusAnalytics.LookAround (false);
		
	}
	
	/// <summary>
	/// Handlers are added on enable and removed on both disable and destroy; removing a delegate
	/// that is not subscribed has no effect.
	/// </summary>
	private void OnEnable() {
		MatchControllerBehavior.didPauseGame += DidGamePause;
		MatchControllerBehavior.didResumeGame += DidGameResume;
	}
	
	private void OnDisable() {
		MatchControllerBehavior.didPauseGame -= DidGamePause;
		MatchControllerBehavior.didResumeGame -= DidGameResume;
	}
	
	private void OnDestroy() {
		MatchControllerBehavior.didPauseGame -= DidGamePause;
		MatchControllerBehavior.didResumeGame -= DidGameResume;
	}
	
	public void DidGamePause() {
		gesturesEnabled = false;
	}
	
	public void DidGameResume() {
		gesturesEnabled = true;
	}
	
}
