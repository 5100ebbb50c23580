/*
 * Drives a looping four-layer parallax backdrop. Play assigns a sprite set and starts a per-frame
 * coroutine, which fades and slides the layers as tweenFactor rises from 0 to 1 over tweenDuration
 * seconds. When a cycle completes, SetUp resets the factor and assigns the next set from a
 * shuffled order of three set indices. Stop halts the coroutine by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

public class MatchmakingParallaxPanelBehavior : MonoBehaviour {
    private float tweenFactor = 0.0f;
    public float tweenDuration = 90.0f;

    public UI2DSprite backestLayer;
    public UI2DSprite backLayer;
    public UI2DSprite midLayer;
    public UI2DSprite frontLayer;

    /// <summary>
    /// Each set is read by index 0 to 3, from the backmost layer to the front, so every array needs
    /// at least four sprites.
    /// </summary>
    public Sprite[] siegeSprites;
    public Sprite[] armySprites;
    public Sprite[] joustSprites;

    /// <summary>
    /// Horizontal travel unit: over one full cycle the front layer moves 7 × 410 = 2870 units left,
    /// and the backmost moves only 0.25 × 410 = 102.5.
    /// </summary>
    private const float distanceOfWindow = 410;

    List<int> spriteOrder;
    int spritesIndex;
    
    
    public void Play() {
        SetUp();
        // Started by name so that StopCoroutine with the same string in Stop can end it, because
        // Unity's string overload only stops coroutines started that way.
        StartCoroutine("ParallaxAnimation");
    }
    
    public void Stop() {
        StopCoroutine("ParallaxAnimation");
    }

    void SetUp () {
        tweenFactor = 0.0f;
        // The order of 0, 1 and 2 is built once and reordered by Shuffle; later calls keep it and
        // only advance spritesIndex.
        if (spriteOrder == null) {
            spriteOrder = new List<int>();
            spriteOrder.Add(0);
            spriteOrder.Add(1);
            spriteOrder.Add(2);    
            spriteOrder.Shuffle();
            spritesIndex = 0;
        }

        int layers = spriteOrder.Get(spritesIndex);

        SetLayers(layers);

        spritesIndex++;
    }

    void SetLayers (int layer) {
        // 1 selects joust, 2 selects army, and any other value selects siege.
        var layers = (layer == 1)   ? joustSprites : (layer == 2)   ? armySprites : siegeSprites;

        backestLayer.sprite2D = layers[0];
        backLayer.sprite2D = layers[1];
        midLayer.sprite2D = layers[2];
        frontLayer.sprite2D = layers[3];
    }

    IEnumerator ParallaxAnimation () {
        while (true) {
            SetAlpha();
            SetPositions();
            tweenFactor += Time.deltaTime / tweenDuration;

            if (tweenFactor >= 1) {
                SetUp();
            }
            
            yield return null;
        }
    }

    void SetAlpha () {
        float t = 1.0f;
        // Fades in over the first 5% of a cycle and out over the last 5%, which is 4.5 s each way
        // at the default 90 s. For example, tweenFactor 0.025 gives t = 0.5, so front is 1.0, mid
        // 0.666, back 0.334 and backmost 0, and the layers appear front to back.
        if (tweenFactor < 0.05f) {
            t = tweenFactor * 20.0f;
        } else if (tweenFactor >= 0.95f) {
            t = 1.0f - (tweenFactor - 0.95f) * 20.0f;
        }

        frontLayer.alpha = Mathf.Clamp01(t * 2.0f);
        midLayer.alpha = Mathf.Clamp01((t - 0.167f) * 2.0f);
        backLayer.alpha = Mathf.Clamp01((t - 0.333f) * 2.0f);
        backestLayer.alpha = Mathf.Clamp01((t - 0.5f) * 2.0f);
    }

    void SetPositions () {
        frontLayer.transform.localPosition = new Vector3 (-distanceOfWindow * 7.0f * tweenFactor, 0.0f, 0.0f);
        midLayer.transform.localPosition = new Vector3 (-distanceOfWindow * 3.0f * tweenFactor, 0.0f, 0.0f);
        backLayer.transform.localPosition = new Vector3 (-distanceOfWindow * 1.0f * tweenFactor, 0.0f, 0.0f);
        backestLayer.transform.localPosition = new Vector3 (-distanceOfWindow * 0.25f * tweenFactor, 0.0f, 0.0f);
    }
}
