using UnityEngine;

public class PaintTextureSprite : MonoBehaviour
{
    public float progress = 0f;

    public SpriteRenderer sprCard;

    void Start()
    {
        // Start replaces any inspector assignment with this object's own SpriteRenderer.
        sprCard = GetComponent<SpriteRenderer>();

        // Random.value already lies in 0..1. Each card gets its own mask offset, so reveals differ
        // between cards.
        sprCard.material.SetTextureOffset("_Mask", new Vector2(Mathf.Clamp01(UnityEngine.Random.value), Mathf.Clamp01(UnityEngine.Random.value)));
    }

    void Update()
    {
        // Clamped every frame before being pushed to the shader.
        progress = Mathf.Clamp01(progress);

        // Pass the progress property into the Surface Shader
        sprCard.material.SetFloat("_Progress", progress);   //  MATERIAL NOT-PERSISTENT PROPERTY CHANGE
    }
}
