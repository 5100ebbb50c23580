/*
 * Fades a button's coloured textures in and out in response to hover, press and drag input. Each
 * input handler stops both fades by name and starts the one it needs, so only one fade drives
 * fadeTweenFactor at a time. SetElementsFactor pushes the factor into the textures' alpha and a
 * material value.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GiantMenuButtonWidget : MonoBehaviour
{
    public UITexture topColoredTexture;
    public UITexture bottomColoredTexture;

    float fadeTweenDuration = 1f;
    float fadeTweenFactor = 0f;
    public float targetAlpha = 1f;

    /// <summary>
    /// Set on press and read by the fade-in to triple its speed. The fade-out clears it when it
    /// finishes.
    /// </summary>
    public bool isPointerDown;

    #region Input

    void OnDragOut()
    {
        StopCoroutine("FadeInBackground");
        StopCoroutine("FadeOutBackground");
        StartCoroutine("FadeOutBackground");
    }

    void OnDragOver()
    {
        StopCoroutine("FadeInBackground");
        StopCoroutine("FadeOutBackground");
        StartCoroutine("FadeInBackground");
    }

    /// <summary>
    /// Triggered when hovering over the box collider
    /// </summary>
    /// <param name='isOver'>
    /// Is over.
    /// </param>
    void OnHover(bool isOver)
    {
        StopCoroutine("FadeInBackground");
        StopCoroutine("FadeOutBackground");

        if (isOver)
        {
            StartCoroutine("FadeInBackground");
        }
        else
        {
            StartCoroutine("FadeOutBackground");
        }
    }

    /// <summary>
    /// Press the specified button.
    /// </summary>
    /// <param name='isDown'>
    /// Is down.
    /// </param>
    void OnPress(bool isDown)
    {
        StopCoroutine("FadeInBackground");
        StopCoroutine("FadeOutBackground");

        isPointerDown = isDown;

        if (isDown) StartCoroutine("FadeInBackground");
        else StartCoroutine("FadeOutBackground");
    }

    #endregion

    #region Color Transitions

    IEnumerator FadeInBackground()
    {
        while (fadeTweenFactor < 1f)
        {
            // The fade-in takes about 1 second from hover but about a third of a second while
            // pressed. The clamp lifts the factor to at least 0.2 on the first frame.
            fadeTweenFactor += Time.deltaTime * (isPointerDown? 3f : 1f) / fadeTweenDuration;
            fadeTweenFactor = Mathf.Clamp(fadeTweenFactor, 0.2f, 1f);

            SetElementsFactor(fadeTweenFactor);

            yield return null;
        }

        SetElementsFactor(fadeTweenFactor);
    }

    IEnumerator FadeOutBackground()
    {
        while (fadeTweenFactor > 0f)
        {
            // The fade-out is faster: 0.3 seconds from factor 1 to 0.
            fadeTweenFactor -= Time.deltaTime / (fadeTweenDuration * 0.3f);
            fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);

            SetElementsFactor(fadeTweenFactor);

            yield return null;
        }

        isPointerDown = false;
    }

    void SetElementsFactor(float factor)
    {
        // The _Progress value is set only once a texture has a draw call, but alpha is always
        // scaled by targetAlpha. The bottom texture is optional and skipped when null.
        if (topColoredTexture.drawCall != null)
        {
            topColoredTexture.drawCall.dynamicMaterial.SetFloat("_Progress", factor);
        }
        topColoredTexture.alpha = targetAlpha * factor;

        if (bottomColoredTexture != null)
        {
            if (bottomColoredTexture.drawCall != null)
            {
                bottomColoredTexture.drawCall.dynamicMaterial.SetFloat("_Progress", factor);
            }
            bottomColoredTexture.alpha = targetAlpha * factor;
        }
    }

    #endregion
}
