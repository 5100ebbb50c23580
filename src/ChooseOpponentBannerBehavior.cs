/*
 * Animates a banner sliding down from a fixed origin while its outline fills, and tracks whether
 * it has been shown. Show runs the animation after a delay. Hide resets it to the origin with
 * nothing visible. SetShown jumps straight to the final pose.
 */
using System.Collections;

using UnityEngine;

public class ChooseOpponentBannerBehavior : MonoBehaviour
{
    const float ANIMATION_TIME = 0.8f;

    public UIWidget bannerWidget;
    public UI2DSprite bannerOutline;
    public UILabel bannerLabel;

    Vector3 bannerOrigin = new Vector3(0f, 310f, 0f);
    /// <summary>
    /// The final pose is 175 units below the origin, at y = 310 - 175 = 135.
    /// </summary>
    float tweenDistance = 175f;

    #region Display

    public bool WasShown { get; set; }

    public void Show(float delay)
    {
        WasShown = true;
        StartCoroutine(ShowAnimation(delay));
    }

    public void Hide()
    {
        WasShown = false;
        bannerWidget.transform.localPosition = bannerOrigin;
        bannerOutline.fillAmount = 0;
        bannerLabel.alpha = 0f;
    }

    /// <summary>
    /// Moves straight to the end pose with no animation, with the label fully visible.
    /// </summary>
    public void SetShown()
    {
        WasShown = true;
        bannerWidget.transform.localPosition = bannerOrigin + Vector3.down *
            tweenDistance;
        bannerOutline.fillAmount = 1f;
        bannerLabel.alpha = 1f;
    }

    #endregion

    #region Animations

    IEnumerator ShowAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);

        float time = 0;
        while (time < ANIMATION_TIME)
        {
            // One eased factor drives the position and the outline fill together. Once the factor
            // passes 0.5, the label switches to full alpha in one step rather than fading.
            float factor = OrtusMath.SmoothBackEaseOut(time / ANIMATION_TIME);
            bannerWidget.transform.localPosition = bannerOrigin + Vector3.down * tweenDistance * factor;
            bannerOutline.fillAmount = factor;

            if (factor > 0.5f)
            {
                bannerLabel.alpha = 1f;
            }

            time += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact end pose, because the loop stops on elapsed time and the last factor
        // it applied may not be the final value.
        bannerWidget.transform.localPosition = bannerOrigin + Vector3.down * tweenDistance;
        bannerOutline.fillAmount = 1f;
    }

    #endregion
}
