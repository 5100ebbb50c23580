/*
 * Shows a card-information panel, fades it in and out with an eased alpha tween, and moves a card
 * between its place on the table and a pose in front of the panel. Content and card flips are
 * handed to the blocking widget. Each animation runs as a coroutine started by name, so a new
 * request stops the running one first. The static Instance finds the panel in the scene, or builds
 * it from a prefab under the main menu root.
 */
using System.Collections;
using System.Collections.Generic;
using CymeMex;
using UnityEngine;

public class InformationalPanelBehavior : MonoBehaviour
{
    private UIPanel informationalPanel;
    public InformationalWidgetBehavior blockingWidget;
    private float fadeTweenFactor;
    private float fadeTweenDuration = 0.5f;
    private float fadeTweenDirection = 1.0f;
    private Vector3 targetPosition;
    private Quaternion targetRotation;
    private Vector3 targetScale;
    private int targetDepth;

	public bool IsShowing
	{
		get {
			// True whenever alpha is above zero, which includes any frame partway through a fade.
			return !(informationalPanel.alpha == 0);
		}
	}

    public void Awake()
    {
        informationalPanel = GetComponent<UIPanel>();
    }

    public void SetUp(CymeMex.Models.v1.CardType cardType, CymeMex.Models.v1.PlayerColor color)
    {
        blockingWidget.SetUpContent(cardType, color);
    }

    /// <summary>
    /// Inside a match the match controller hides the panel; otherwise the panel fades itself out.
    /// </summary>
    public void DidTapContinueButton()
    {
        if (MatchControllerBehavior.Instance != null)
        {
            MatchControllerBehavior.Instance.HideInformationalUIS();
        }
        else
        {
            FadeOut();
        }
    }

    public void DidPressAndroidBackButton()
    {
        DidTapContinueButton();
    }

    public void FadeIn()
    {
        // The coroutine is started by its string name, which is what lets StopCoroutine by name
        // stop it. fadeTweenFactor carries over, so reversing mid-fade continues from the current
        // alpha.
        StopCoroutine("FadeAnimation");
        fadeTweenDirection = 1.0f;
        StartCoroutine("FadeAnimation");
    }

    public void FadeOut()
    {
        StopCoroutine("FadeAnimation");
        fadeTweenDirection = -1.0f;
        StartCoroutine("FadeAnimation");
    }

    private IEnumerator FadeAnimation()
    {
        // The factor moves 1 / fadeTweenDuration per second. At 60 fps that is about 0.033 per
        // frame, so a full fade takes about 30 frames, or 0.5 s.
        while ((fadeTweenDirection == 1 && fadeTweenFactor < 1) || (fadeTweenDirection == -1 && fadeTweenFactor > 0))
        {
            informationalPanel.alpha = OrtusMath.QuadEaseOut(fadeTweenFactor);
            fadeTweenFactor += fadeTweenDirection * Time.deltaTime / fadeTweenDuration;
            fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);
            yield return null;
        }
        // The final frame sets the raw clamped factor, which is exactly 0 or 1 here, so the eased
        // curve ends on the same value.
        informationalPanel.alpha = Mathf.Clamp01(fadeTweenFactor);
    }

    public void MoveCardToCamera(CardBehavior card)
    {
        StopCoroutine("MoveCardToTarget");
        // The offset and the extra -90° tilt are taken along the panel's own axes, so the pose
        // follows wherever the panel sits.
        Vector3 offset = -0.73f * transform.right + 0.275f * transform.up;
        targetPosition = transform.position + offset;
        targetRotation = transform.rotation * Quaternion.Euler(-90f, 0f, 0f);
        targetScale = Vector3.one * 0.573f;
        targetDepth = (int)GameConstants.DrawOrder.ShownToCamera;
        // The camera draw order is applied at once so the card draws in front while it travels.
        // targetDepth is only reapplied when the move ends.
        card.SetDrawOrder((int)GameConstants.DrawOrder.ShownToCamera);
        StartCoroutine("MoveCardToTarget", card);
    }

    public void MoveCardToOrigin(Vector3 worldPosition, Quaternion worldRotation, int cardDepth, CardBehavior card)
    {
        StopCoroutine("MoveCardToTarget");
        targetPosition = worldPosition;
        targetRotation = worldRotation;
        targetScale = Vector3.one;
        targetDepth = cardDepth;
        StartCoroutine("MoveCardToTarget", card);
    }

    /// <summary>
    /// The start pose is captured once. The targets are read from fields, which is why callers stop
    /// any running move before overwriting them.
    /// </summary>
    private IEnumerator MoveCardToTarget(CardBehavior card)
    {
        Vector3 originalPosition = card.transform.position;
        Quaternion originalRotation = card.transform.rotation;
        Vector3 originalScale = card.transform.localScale;
        float duration = 0.8f;
        float factor = 0f;
        while (factor < 1f)
        {
            float tweenFactor = OrtusMath.QuadEaseOut(factor);
            card.transform.position = Vector3.Lerp(originalPosition, targetPosition, tweenFactor);
            card.transform.rotation = Quaternion.Lerp(originalRotation, targetRotation, tweenFactor);
            card.transform.localScale = Vector3.Lerp(originalScale, targetScale, tweenFactor);
            factor += Time.deltaTime / duration;
            yield return null;
        }
        // The loop can exit with factor a little under or over 1, so the card is snapped to the
        // exact target and only then gets its depth.
        card.transform.position = targetPosition;
        card.transform.rotation = targetRotation;
        card.transform.localScale = targetScale;
        card.SetDrawOrder(targetDepth);
    }

    public bool ShouldFlipToCardType(CymeMex.Models.v1.CardType type)
    {
        // True when the widget's main card is a different type from the one asked for.
        if (!blockingWidget.GetMainCardType().Equals(type))
        {
            return true;
        }
        return false;
    }

    public void FlipToCardType(CymeMex.Models.v1.CardType type, float duration)
    {
        blockingWidget.SetMainCardType(type, duration);
    }

    public static InformationalPanelBehavior Instance
    {
        get
        {
            // Searches the scene on every access, so callers in a loop should keep the result.
            InformationalPanelBehavior instance = FindObjectOfType<InformationalPanelBehavior>();
            if (instance == null)
            {
                instance = CreateInformationalPanel();
            }
            return instance;
        }
    }

    private static InformationalPanelBehavior CreateInformationalPanel()
    {
        Transform mainMenuTransform = FindObjectOfType<MainMenuRootBehavior>().transform;
        GameObject informationalPanelGameObject = Instantiate(Resources.Load("Prefabs/InformationalPanel"), Vector3.zero, Quaternion.identity) as GameObject;
        // Assigning parent keeps the world transform, so local scale and position are reset
        // afterwards to sit the panel at the menu root's origin.
        informationalPanelGameObject.transform.parent = mainMenuTransform;
        informationalPanelGameObject.transform.localScale = Vector3.one;
        informationalPanelGameObject.transform.localPosition = Vector3.zero;
        return informationalPanelGameObject.GetComponent<InformationalPanelBehavior>();
    }

}
