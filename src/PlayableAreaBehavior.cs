/*
 * Shows a card face on a playable spot whose alpha pulses between 0.6 and 1.0 and whose glow
 * particles carry an indicator material. Taps are forwarded to the touch event manager.
 */
using UnityEngine;
using CymeMex;
using CymeMex.Models.v1;
using CymeMex.Utilities;

public class PlayableAreaBehavior : MonoBehaviour
{
    public SpriteRenderer sprFace;
    public ParticleSystem partGlow;
    private Renderer rndrIndicator;
    private float timeSinceStart;
    public Material iconDefault;
    public Material iconCoronate;
    public Material iconCrown;
    public Material iconJoust;

    public MonoBehaviour Behavior
    {
        get;
        set;
    }

    public void Awake()
    {
        rndrIndicator = partGlow.GetComponent<Renderer>();
    }

    void Start()
    {
        timeSinceStart = 0f;
        // This alpha lasts only until the first Update overwrites it.
        sprFace.color = new Color(1f, 1f, 1f, 0.5f);
    }

	void Update()
	{
        // The time runs at double speed and PingPong covers 0→1→0 over 2 units, so one full pulse
        // takes 1 s.
        timeSinceStart += Time.deltaTime * 2f;
        sprFace.color = new Color(1f, 1f, 1f, 0.6f + 0.4f * MathTools.SmoothStep(Mathf.PingPong(timeSinceStart, 1)));
	}

	public void SetCard(CardType cardType, PlayerColor playerColor)
	{
		string faceName = CardBehavior.GetFaceFilename(cardType, playerColor);
        sprFace.sprite = Resources.Load<Sprite>(faceName);
        sprFace.sortingOrder = -1000;
        // The particle rotation matches the object's yaw, converted to radians.
        partGlow.startRotation = transform.rotation.eulerAngles.y * Mathf.Deg2Rad;
	}	

    public void SetIcon(CardIndicatorType type)
    {
        // Any other indicator type leaves the current material unchanged.
        if (type == CardIndicatorType.Crown)
        {
            rndrIndicator.material = iconCrown;
        }
        else if (type == CardIndicatorType.Coronate)
        {
            rndrIndicator.material = iconCoronate;
        }
        else if (type == CardIndicatorType.Joust)
        {
            rndrIndicator.material = iconJoust;
        }
    }

	public void OnClick()
	{
		TouchEventManager.Instance.DidTapPlayableAreaBehavior(this);
	}
}
