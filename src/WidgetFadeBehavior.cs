/*
 * Fades a UIWidget in or out by moving fadeTweenFactor between 0 and 1 over fadeTweenDuration
 * seconds. A coroutine eases the factor through OrtusMath.QuadEaseOut and applies it to the
 * widget's alpha.
 */
using UnityEngine;

/// <summary>
/// Simple in/out fade animation.
/// </summary>
public class WidgetFadeBehavior : MonoBehaviour {
    protected float fadeTweenDuration = 0.5f;
    protected float fadeTweenFactor = 0f;
    protected float fadeTweenDirection = 1f;

    /// <summary>
    /// Changes the factor without touching alpha; the new value only shows once the next fade runs.
    /// </summary>
    public float FadeTweenFactor {
        set {
            this.fadeTweenFactor = value;
        }
    }

    public bool IsShowing {
        get {
            // Also true while a fade-out is still running, until the factor reaches 0.
            return fadeTweenFactor != 0f;
        }
    }

    private UIWidget tweenTarget;

    public virtual void Show() {
        FadeIn(GetComponent<UIWidget>());
    }

    public virtual void Hide() {
        FadeOut(GetComponent<UIWidget>());
    }

    protected void FadeIn(UIWidget target) {
        // Stopping by name first keeps a single coroutine in charge. A reversed fade continues
        // from the current factor instead of jumping.
        StopCoroutine("FadeAnimation");
        tweenTarget = target;
        fadeTweenDirection = 1f;
        StartCoroutine("FadeAnimation");
    }

    protected void FadeOut(UIWidget target) {
        StopCoroutine("FadeAnimation");
        tweenTarget = target;
        fadeTweenDirection = -1f;
        StartCoroutine("FadeAnimation");
    }

    System.Collections.IEnumerator FadeAnimation() {
        while( (fadeTweenDirection == 1f && fadeTweenFactor < 1f) ||
               (fadeTweenDirection == -1f && fadeTweenFactor > 0f)) {
            tweenTarget.alpha = OrtusMath.QuadEaseOut(fadeTweenFactor);

            // At 60 fps, each frame adds about 0.0167 / 0.5 = 0.033, so a full fade takes roughly
            // 30 frames.
            fadeTweenFactor += (Time.deltaTime / fadeTweenDuration) * fadeTweenDirection;
            fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);

            yield return null;
        }
        // The eased alpha set inside the loop lags one step behind the factor. This line sets the
        // final value, and it is the only line that runs when the factor already sits at the
        // target.
        tweenTarget.alpha = Mathf.Clamp01(fadeTweenFactor);
    }
}
