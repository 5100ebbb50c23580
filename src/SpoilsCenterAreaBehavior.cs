using UnityEngine;

/// <summary>
/// Behaviors specific to the center area.
/// </summary>
public class SpoilsCenterAreaBehavior : MonoBehaviour
{
  /// <summary>
  /// The ransom icon renderer.
  /// </summary>
  public SpriteRenderer ransomIcon;

  /// <summary>
  /// The attack icon renderer.
  /// </summary>
  public SpriteRenderer attackIcon;

  /// <summary>
  /// The border line overlay.
  /// </summary>
  public SpriteRenderer borderLine;

  /// <summary>
  /// The spoils label.
  /// </summary>
  public TextMesh spoilsLabel;

  /// <summary>
  /// The fade animation time in seconds.
  /// </summary>
  float fadeTweenDuration = .5f;

  /// <summary>
  /// The fade animation direction.
  /// </summary>
  float fadeTweenDirection = 1f;

  /// <summary>
  /// The fade animation factor.
  /// </summary>
  float fadeTweenFactor = 0f;

  /// <summary>
  /// If true, shows the ransom icon.
  /// </summary>
  bool shouldShowRansom = false;

  /// <summary>
  /// If true, shows the sword icon + spoils number.
  /// </summary>
  bool shouldShowSpoils = false;

  /// <summary>
  /// Sets the spoils values.
  /// </summary>
  /// <param name="placableSpoils">Total placable spoil count.</param>
  /// <param name="spoilsCount">Total non-ransom count (non hostage).</param>
  /// <param name="ransomSpoilsCount">Total ransom (hostage) count.</param>
  public void SetUp(int placableSpoils, int spoilsCount, int ransomSpoilsCount)
  {
    // The label shows the placable count, while the two flags below depend on the other two
    // counts, so the number can show while its icon stays hidden.
    spoilsLabel.text = string.Empty + placableSpoils;
    shouldShowRansom = ransomSpoilsCount > 0;
    shouldShowSpoils = spoilsCount > 0;
  }

  /// <summary>
  /// Fades the spoils UI in.
  /// </summary>
  public void FadeIn()
  {
    // Stopping by name first keeps only one fade running, so a new call reverses from the current
    // factor instead of two loops fighting over it.
    StopCoroutine("FadeAnimation");

    fadeTweenDirection = 1f;
    StartCoroutine("FadeAnimation");
  }

  /// <summary>
  /// Fades the spoils UI out.
  /// </summary>
  public void FadeOut()
  {
    StopCoroutine("FadeAnimation");

    fadeTweenDirection = -1f;
    StartCoroutine("FadeAnimation");
  }

  /// <summary>
  /// Controls animations.
  /// </summary>
  /// <returns>Yield returns during the animation.</returns> 
  System.Collections.IEnumerator FadeAnimation()
  {
    Color color;
    // The loop ends at 1 when fading in or 0 when fading out; a fade already at its end skips
    // straight to the final colors.
    while ((fadeTweenDirection == 1f && fadeTweenFactor < 1f) || (fadeTweenDirection == -1f && fadeTweenFactor > 0f))
    {
      // The eased alpha is set before the factor advances, so the last frame in the loop never
      // reaches the end value.
      color = new Color(1f, 1f, 1f, OrtusMath.QuadEaseOut(fadeTweenFactor));
      ransomIcon.color = shouldShowRansom ? color : Color.clear;
      attackIcon.color = shouldShowSpoils ? color : Color.clear;
      spoilsLabel.color = shouldShowSpoils ? color : Color.clear;
      borderLine.color = color;
      // At 60 frames per second a step is about 0.033, so a full fade takes about 30 frames.
      fadeTweenFactor += fadeTweenDirection * Time.deltaTime / fadeTweenDuration;
      fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);
      yield return null;
    }

    // Applies the exact end alpha of 0 or 1 that the loop never sets.
    color = new Color(1f, 1f, 1f, fadeTweenFactor);
    ransomIcon.color = shouldShowRansom ? color : Color.clear;
    attackIcon.color = shouldShowSpoils ? color : Color.clear;
    spoilsLabel.color = shouldShowSpoils ? color : Color.clear;
    borderLine.color = color;
  }
}
