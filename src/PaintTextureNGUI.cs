using UnityEngine;

public class PaintTextureNGUI : MonoBehaviour
{
	public float progress = 0f;

	public UITexture texture; // eg. UI2DSpriteWithRevealedMask

	void Start()
	{
		// Start replaces any texture assigned in the inspector with this object's own UITexture.
		texture = GetComponent<UITexture>();
	}

	void Update()
	{
		// Clamped every frame, so values set by tweens or the inspector outside 0..1 are pinned.
		progress = Mathf.Clamp01(progress);

		// Pass the progress property into the Surface Shader
		texture.drawCall.dynamicMaterial.SetFloat("_Progress", progress);   //  MATERIAL NOT-PERSISTENT PROPERTY CHANGE (2D/NGUI)     
	}
}
