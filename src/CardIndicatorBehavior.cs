/*
 * Shows a particle icon over a card in a given color. SetIcon picks one of four materials for the
 * particle renderer, SetColor sets the start color, and Show starts the particles aligned to the
 * object's yaw. Hide stops and clears them, and isIndicating tells CardBehavior whether the
 * indicator is showing.
 */
using UnityEngine;

public class CardIndicatorBehavior : MonoBehaviour
{
    public Material iconDefault;
    public Material iconCoronate;
    public Material iconCrown;
    public Material iconJoust;

    public ParticleSystem partIndicator;
    private Renderer rndrIndicator;

    public bool isIndicating = false;

    public void Awake()
    {
        // Caches the renderer once, so SetIcon needs partIndicator wired before Awake.
        this.rndrIndicator = partIndicator.GetComponent<Renderer>();
    }

    public void Show()
    {
        this.isIndicating = true;
        // Start rotation is in radians, so the y angle is converted to align the particles with
        // the card's yaw.
        this.partIndicator.startRotation = transform.rotation.eulerAngles.y * Mathf.Deg2Rad;
        this.partIndicator.Play();
    }
    public void SetIcon(CardIndicatorType type)
    {
        switch(type)
        {
            case CardIndicatorType.Crown:
            this.rndrIndicator.material = this.iconCrown;
            break;
            case CardIndicatorType.Coronate:
            this.rndrIndicator.material = this.iconCoronate;
            break;
            case CardIndicatorType.Joust:
            this.rndrIndicator.material = this.iconJoust;
            break;
            case CardIndicatorType.Default:
            this.rndrIndicator.material = this.iconDefault;
            break;

            // Unrecognized types fall back to the default icon.
            default:
            this.rndrIndicator.material = this.iconDefault;
            break;
        }
    }
    public void SetColor(Color color)
    {
        this.partIndicator.startColor = color;
    }
    public void Hide()
    {
        this.partIndicator.Stop();
        // Clearing removes particles already emitted, so the icon vanishes at once instead of
        // playing out.
        this.partIndicator.Clear();
        this.isIndicating = false;
    }
}
