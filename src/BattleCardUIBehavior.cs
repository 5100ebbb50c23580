/*
 * Shows a battle card result overlay. ShowBattleCard attaches a mask to the card's behavior, fades
 * in a dark occlusion sprite and the card widget, then starts one result animation chosen by card
 * type. HideBattleCard fades the mask and the overlay out. Fade in and fade out share
 * fadeTweenFactor and both run through the AnimateFade coroutine started by name. Starting a new
 * fade stops the running one, and the new fade resumes from the current factor instead of jumping.
 */
using UnityEngine;
using System.Collections;
using CymeMex.Models.v1;

public class BattleCardUIBehavior : MonoBehaviour {
    public UnityEngine.SpriteRenderer occlusionSprite;
    public GameObject normalPivot;
    public UISprite resultChurch;
    public UISprite resultDefender;
    public UISprite resultAttacker;
    public UISprite resultNormal;

    public UIWidget battleCardWidget;
    public UI2DSprite battleCardBorder;

    /// <summary>
    /// Searches the scene each time it is read, so every access pays for a scene lookup.
    /// </summary>
    public static BattleCardUIBehavior Instance {
        get {
            return GameObject.FindObjectOfType<BattleCardUIBehavior>();
        }
    }

    /// <summary>
    /// Mask added by the last ShowBattleCard; HideBattleCard uses it, so a hide has to follow a
    /// show.
    /// </summary>
    TutorialMaskBehavior currentMask;

    /// <summary>
    /// Set to +1 while fading in and -1 while fading out; AnimateFade reads it each frame for both
    /// its step direction and its stop condition.
    /// </summary>
    private float fadeTweenDirection;
    /// <summary>
    /// Fade progress is kept between coroutine runs, so a reversed fade continues from where the
    /// previous one stopped.
    /// </summary>
    private float fadeTweenFactor;
    private float fadeTweenDuration = 0.5f;

    private Color fadeOnColor = new Color(0f, 0f, 0f, 0.4f); 
    private Color fadeOffColor = new Color(0f, 0f, 0f, 0f); 

    public void ShowBattleCard(ICard battleCard, bool churchControllerExists) {
        CardBehavior battleCardBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(battleCard) as CardBehavior;
        currentMask = battleCardBehavior.AddChildBehaviorWithResourceName<TutorialMaskBehavior>("Prefabs/Tutorial/CardMask");
        currentMask.SetUp(false, true);
        currentMask.FadeIn();

        FadeIn();
        // All result sprites start hidden so only the one animated below becomes visible.
        resultChurch.alpha = 0f;
        resultAttacker.alpha = 0f;
        resultDefender.alpha = 0f;
        resultNormal.alpha = 0f;

        // A church-decides card falls back to the normal battle animation when no church
        // controller exists.
        if (battleCard.Type == CymeMex.Models.v1.CardType.BattleNormal || (battleCard.Type == CymeMex.Models.v1.CardType.BattleChurchDecides && churchControllerExists == false)) {
            StartCoroutine(AnimateNormalBattle());
        } else {
            StartCoroutine(AnimateTween(battleCard.Type));
        }
    }

    public void HideBattleCard() {
        currentMask.FadeOut();
        FadeOut();
    }

    void FadeIn() {
        // StopCoroutine with a string only stops coroutines started with that same string, which
        // is why AnimateFade is always started by name.
        StopCoroutine("AnimateFade");
        fadeTweenDirection = 1f;
        StartCoroutine("AnimateFade");
    }

    void FadeOut() {
        StopCoroutine("AnimateFade");
        fadeTweenDirection = -1f;
        StartCoroutine("AnimateFade");
    }

    IEnumerator AnimateFade() {
        if (fadeTweenDirection == 1f) {
            // The border sprite is loaded only on fade in and unloaded at the end of fade out, so
            // the asset is held only while the card is shown.
            battleCardBorder.sprite2D = Resources.Load<Sprite>("2DAssets/battle_card_background");
        }

        while ((fadeTweenDirection == 1f) ? fadeTweenFactor < 1f : fadeTweenFactor > 0f) {
            // With the 0.5 s duration and 1/60 s frames, the factor moves about 0.033 per frame,
            // so a full fade takes roughly 30 frames.
            fadeTweenFactor += fadeTweenDirection * Time.deltaTime / fadeTweenDuration;
            float factor = OrtusMath.QuadEaseOut(fadeTweenFactor);
            factor = Mathf.Clamp01(factor);
            occlusionSprite.color = Color.Lerp(fadeOffColor, fadeOnColor, factor);
            battleCardWidget.alpha = factor;
            yield return null;
        }
        // The factor can overshoot 0 or 1 by one frame's step when the loop ends, so the color is
        // clamped here.
        occlusionSprite.color = Color.Lerp(fadeOffColor, fadeOnColor, Mathf.Clamp01(fadeTweenFactor));
        battleCardWidget.alpha = fadeTweenFactor;

        if (fadeTweenDirection == -1f) {
            Sprite s = battleCardBorder.sprite2D;
            battleCardBorder.sprite2D = null;
            Resources.UnloadAsset(s);
        }
    }

    IEnumerator AnimateTween(CardType type) {
        // Waits half a second, matching the fade-in duration, before the result starts moving.
        yield return new WaitForSeconds(0.5f);
        Vector3 startPos = Vector3.zero;
        float tweenDistance = 0f;
        UISprite tweenSprite = resultChurch;

        // Each outcome gets its own start offset, travel distance, sprite and easing; for example,
        // attacker wins starts 300 units below and rises 150 to rest at -150.
        if (type == CardType.BattleChurchDecides) {
            startPos = Vector3.up * 300f;
            tweenDistance = -150f;
            tweenSprite = resultChurch;
        } else if (type == CardType.BattleAttackWins) {
            startPos = Vector3.down * 300f;
            tweenDistance = 150f;
            tweenSprite = resultAttacker;
        } else if (type == CardType.BattleDefenderWins) {
            startPos = Vector3.down * 150f;
            tweenDistance = 100f;
            tweenSprite = resultDefender;
        }

        float duration = 1f;
        float time = 0f;
        float factor = 0f;

        while (time < duration) {
            if (type == CardType.BattleChurchDecides) {
                factor = OrtusMath.QuadEaseOut(time / duration);
            } else if (type == CardType.BattleAttackWins) {
                factor = OrtusMath.SmoothBackEaseOut(time / duration);
            } else if (type == CardType.BattleDefenderWins) {
                factor = OrtusMath.SmoothJumpBounce(time / duration);
            }
            // Alpha reaches 1 once the eased time passes 0.5, so the sprite is fully opaque while
            // it is still moving.
            tweenSprite.alpha = Mathf.Clamp01(OrtusMath.QuadEaseOut(time / duration) * 2f);
            tweenSprite.transform.localPosition = startPos + Vector3.up * tweenDistance * factor;
            time += Time.deltaTime;
            yield return null;
        }
        // The loop stops on the last frame before time reaches duration, so the final spot is set
        // here; the defender sprite is placed back at its start offset instead.
        if (type != CardType.BattleDefenderWins) {
            tweenSprite.transform.localPosition = startPos + Vector3.up * tweenDistance;
        } else {
            tweenSprite.transform.localPosition = startPos;
        }
    }

    IEnumerator AnimateNormalBattle() {
        yield return new WaitForSeconds(0.5f);

        float duration = 1f;
        float time = 0f;
        float factor = 0f;

        while (time < duration) {
            factor = OrtusMath.SmoothBackEaseOut(time / duration);
            // The pivot swings from -60 degrees at time 0 toward 0 degrees as the factor
            // approaches 1.
            normalPivot.transform.localRotation = Quaternion.Euler(0f, 0f, -60f + 60f * factor);
            resultNormal.alpha = Mathf.Clamp01(OrtusMath.QuadEaseOut(time / duration) * 2f);
            time += Time.deltaTime;
            yield return null;
        }
    }
}
