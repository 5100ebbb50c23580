/*
 * Drives a target-area highlight drawn with an NGUI sprite: Setup tints it with a half-transparent
 * base colour, and taps go to the touch manager only when a context is set. Animate loops a
 * ping-pong sprite-frame animation with pulsing alpha, while Flash plays a single cycle with the
 * collider off and then deactivates the object; the Center variants pulse only the alpha. Each
 * public trigger stops the related coroutines by name before starting one, and each coroutine
 * bases its colours on the sprite's colour at the moment it starts.
 */
using UnityEngine;
using System.Collections;

using CymeMex.Models.v1;

public class TargetAreaBehavior : MonoBehaviour, ITargetAreaBehavior
{
    public UIPanel sprPanel;
    public UISprite sprArc;

    public int spriteCount;
    public string spriteName;
    private int framesPerSecond = 12;
    private float flashDuration = 1f;

    public object Context { get; set; }
    public Color BaseColor { get; set; }

    void Awake()
    {
        // A depth of -1000 draws this panel below NGUI panels with a higher depth.
        sprPanel.depth = -1000;
    }

    // Sample Setup method - up to interface to decide which parameters matter
    public void Setup(object context, Color baseColor)
    {
        Context = context;
        BaseColor = baseColor;

        SetupPlaneObject();
    }

    public void Animate()
    {
        StopCoroutine("AnimationFlash");
        StopCoroutine("AnimationLoop");
        StartCoroutine("AnimationLoop");
    }

    public void Flash()
    {
        StopCoroutine("AnimationFlash");
        StopCoroutine("AnimationLoop");
        StartCoroutine("AnimationFlash");
    }

    public void CenterAnimate()
    {
        StopCoroutine("CenterAnimationFlash");
        StopCoroutine("CenterAnimationLoop");
        StartCoroutine("CenterAnimationLoop");
    }

    public void CenterFlash(float duration)
    {
        // Stored in a field so CenterAnimationFlash can read it after it starts.
        flashDuration = duration;
        StopCoroutine("CenterAnimationFlash");
        StartCoroutine("CenterAnimationFlash");
    }

    // Setup material of plane
    void SetupPlaneObject()
    {
        float alpha = 0.5f;

        Color c = new Color(BaseColor.r, BaseColor.g, BaseColor.b, alpha);

        sprArc.color = c;
    }

    public void OnClick()
    {
        // Send click event
        if (Context != null) TouchEventManager.Instance.DidTapTargetAreaBehavior(this);
    }

    /// <summary>
    /// Maps a player colour to an opaque tint; any value not listed gives white.
    /// </summary>
    public static Color ColorForPlayerColor(PlayerColor color)
    {
        switch (color)
        {
            case PlayerColor.Grey:
                return new Color(0.9f, 0.9f, 0.9f);

            case PlayerColor.Red:
                return new Color(1.0f, 0f, 0f);

            case PlayerColor.Green:
                return new Color(0f, 1.0f, 0f);

            case PlayerColor.Blue:
                return new Color(25f/255f, 48f/255f, 255f/255f);

            case PlayerColor.Yellow:
                return new Color(1f, 1f, 0); 

            default:
                return new Color(1f, 1f, 1f);
        }
    }

    private IEnumerator AnimationLoop()
    {
        // Subtracting 0.1 keeps the floored frame below spriteCount: with 8 sprites the length is
        // 7.9, so frames run from 0 to 7 and names end in 00 to 07.
        float length = (float)spriteCount - 0.1f;
        float time = 0f;
        int frame = 0;

        Color fullColor = sprArc.color;
        Color fadedColor = sprArc.color;
        fadedColor.a = 0.2f;

        GetComponent<Collider>().enabled = true;

        while (true) 
        {
            // PingPong at 12 frames per second plays the frames forward and then back; with a
            // length of 7.9, one sweep takes about 0.66 seconds.
            frame = Mathf.FloorToInt(Mathf.Clamp(Mathf.PingPong(time * framesPerSecond, length), 0, length));

            sprArc.spriteName = spriteName + frame.ToString("D2");
            // Alpha follows the same ping-pong, going from 0.2 at frame 0 to the starting alpha at
            // the last frame.
            sprArc.color = Color.Lerp(fadedColor, fullColor, Mathf.PingPong(time * (float)framesPerSecond, length) / length);

            time += Time.deltaTime;

            yield return null;
        }
    }

    private IEnumerator AnimationFlash()
    {
        float length = (float)spriteCount - 0.1f;
        float time = 0f;
        int frame = 0;

        Color fullColor = sprArc.color;
        Color fadedColor = sprArc.color;
        fadedColor.a = 0.1f;

        GetComponent<Collider>().enabled = false;

        // Stops after one forward-and-back sweep, which is 15.8 / 12, about 1.3 seconds, for 8
        // sprites.
        while (time * (float)framesPerSecond < length * 2f) 
        {
            frame = Mathf.FloorToInt(Mathf.Clamp(Mathf.PingPong(time * framesPerSecond, length), 0, length));

            sprArc.spriteName = spriteName + frame.ToString("D2");
            sprArc.color = Color.Lerp(fadedColor, fullColor, Mathf.PingPong(time * framesPerSecond, length) / length);

            time += Time.deltaTime;

            yield return null;
        }

        GetComponent<Collider>().enabled = true;
        // The collider is turned back on before deactivation, so the area is clickable again once
        // it is reactivated.
        gameObject.SetActive(false);
    }

    private IEnumerator CenterAnimationLoop()
    {
        // Uses framesPerSecond instead of spriteCount, so at 12 frames per second one fade up
        // takes about 0.99 seconds.
        float length = (float)framesPerSecond - 0.1f;
        float time = 0f;

        Color fullColor = sprArc.color;
        Color fadedColor = sprArc.color;
        fadedColor.a = 0.2f;
        // Alpha pulses between 0.2 and 0.7, whatever the sprite's alpha was.
        fullColor.a = 0.7f;

        GetComponent<Collider>().enabled = true;

        while (true) 
        {
            sprArc.color = Color.Lerp(fadedColor, fullColor, Mathf.PingPong(time * (float)framesPerSecond, length) / length);

            time += Time.deltaTime;

            yield return null;
        }
    }

    private IEnumerator CenterAnimationFlash()
    {
        float time = 0f;

        Color fullColor = sprArc.color;
        Color fadedColor = sprArc.color;
        fadedColor.a = 0.1f;
        fullColor.a = 0.7f;

        GetComponent<Collider>().enabled = false;

        while (time < flashDuration) 
        {
            // The PingPong result is used directly as the lerp factor, which Color.Lerp clamps to
            // 1: a duration of 1 peaks at t 0.5, an alpha of 0.4, while durations of 2 or more
            // reach full alpha.
            sprArc.color = Color.Lerp(fadedColor, fullColor, Mathf.PingPong(time, flashDuration / 2f));

            time += Time.deltaTime;

            yield return null;
        }

        GetComponent<Collider>().enabled = true;
        gameObject.SetActive(false);
    }
}
