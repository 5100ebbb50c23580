/*
 * Renders the tutorial camera into a screen-sized render texture. That texture becomes the mask
 * texture of the occlusion sprites' shared material, and each occlusion sprite is stretched to the
 * screen's aspect. Update re-runs the setup whenever the camera is enabled but has lost its
 * texture.
 */
using UnityEngine;

public class TutorialCameraBehavior : MonoBehaviour
{	
	public SpriteRenderer[] occlusionSprites;
	public Camera tutorialCam;
	
	public static TutorialCameraBehavior Instance {
		get {
			return MonoBehaviourExtension.GetSingletonInstanceWithTag<TutorialCameraBehavior>("TutorialCameraBehavior", false, false);
		}
	}
	
	public void SetupCamera() {
		// An existing target texture makes setup a no-op, so repeated calls do not allocate new
		// textures.
		if(tutorialCam.targetTexture != null) {
			return;
		}
		
		RenderTexture targetTexture = new RenderTexture(Screen.width, Screen.height, 0);
		tutorialCam.targetTexture = targetTexture;
		
		// The material is shared, so setting it through the first sprite reaches every sprite
		// using that material.
		occlusionSprites[0].sharedMaterial.SetTexture("_MaskTex", targetTexture);
		
		for(int i=0; i<occlusionSprites.Length; i++) {
			Transform tmpTransform = occlusionSprites[i].GetComponent<Transform>();
			Vector3 tmpScale = tmpTransform.localScale;
			// Width is rebuilt from height times aspect. For a y scale of 2 on a 1920×1080 screen,
			// x becomes about 3.56. Z is set to 0 by the two-argument constructor.
			tmpTransform.localScale = new Vector3(tmpScale.y * ((float)Screen.width / Screen.height), tmpScale.y);
		}

		tutorialCam.enabled = true;
	}
	
	public void Update() {
		if(tutorialCam.enabled && tutorialCam.targetTexture == null) {
			Debug.LogWarning("Had to set up new camera");
			SetupCamera();
		}
	}
}
