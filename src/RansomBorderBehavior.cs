/*
 * Fades a card's border and dark front overlay toward the look given by a RansomBorderType. SetUp
 * sets the sort orders, makes both sprites transparent and runs StateTransition. FadeOut switches
 * the state to None, whose transition fades both sprites out and then destroys the object. Each
 * transition starts from the sprites' current colors, so a new state blends from wherever the last
 * one stopped.
 */
using System.Collections;
using UnityEngine;

public class RansomBorderBehavior : MonoBehaviour {
    public SpriteRenderer borderSprite;
    public SpriteRenderer frontSprite;

    public Color borderColor;
    public RansomBorderType stateType;

    private float tweenDuration = 0.25f;


    public void SetUp(int order, RansomBorderType type, Color color) {
        borderColor = color;
        stateType = type;

        // The border draws just above the front overlay, and both draw above the given order.
        borderSprite.sortingOrder = order + 2;
        frontSprite.sortingOrder = order + 1;

        frontSprite.color = new Color(0f, 0f, 0f, 0f);
        borderSprite.color = new Color(color.r, color.g, color.b, 0);

        if (type == RansomBorderType.NullBorder) {
            borderSprite.sprite = Resources.Load<Sprite>("2DAssets/ransom_card_null");
        } else if (type == RansomBorderType.Null) {
            borderSprite.sprite = null;
        }

        StartCoroutine(StateTransition());
    }

    public void UpdateDrawOrder(int order) {
        borderSprite.sortingOrder = order + 2;
        frontSprite.sortingOrder = order + 1;
    }

    public void FadeOut() {
        stateType = RansomBorderType.None;
        StartCoroutine(StateTransition());
    }

    private IEnumerator StateTransition() {
        Color borderStart = borderSprite.color;
        Color frontStart = frontSprite.color;

        Color borderTarget = borderColor;
        // None and Null hide the border, TransparentBorder shows it at 0.6, and any other state
        // keeps borderColor's own alpha.
        if (stateType == RansomBorderType.None || stateType == RansomBorderType.Null) {
            borderTarget.a = 0f;
        } else if (stateType == RansomBorderType.TransparentBorder) {
            borderTarget.a = 0.6f;
        }
        Color frontTarget = new Color(0f, 0f, 0f, 0.6f);
        // The dark front at 0.6 alpha appears only for states not named in this condition, such as
        // Null and NullBorder.
        if (stateType == RansomBorderType.None || stateType == RansomBorderType.Border || stateType == RansomBorderType.TransparentBorder) {
            frontTarget.a = 0f;
        }

        float tweenFactor = 0f;
        while (tweenFactor < 1f) {
            tweenFactor += Time.deltaTime / tweenDuration;
            tweenFactor = Mathf.Clamp01(tweenFactor);
            float factor = OrtusMath.QuadEaseOut(tweenFactor);

            frontSprite.color = Color.Lerp(frontStart, frontTarget, factor);
            borderSprite.color = Color.Lerp(borderStart, borderTarget, factor);
            yield return null;
        }

        if (stateType == RansomBorderType.None) {
            Destroy(gameObject);
        }
    }
}
