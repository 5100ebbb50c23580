/*
 * Spins a braid sprite and fades a colored highlight on it that points toward the defending
 * player. Animate and Stop drive a spin coroutine, and ShowHighlight and HideHighlight drive a
 * fade coroutine. While both run, the spin re-aims the highlight every frame.
 */
using UnityEngine;
using CymeMex.Models.v1;
using System.Collections;
using CymeMex.Models;

public class CenterBraidBehavior : MonoBehaviour
{
    public SpriteRenderer braidHighlight;
    
    private float tweenFactor;
    private int tweenDirection;
    private float tweenDuration = 0.5f;
    
    private float spinLength = 10f;
    private bool isAnimating;
    
    private Vector3 highlightPosition;
    
    private Material matBraid;
    
    public bool IsAnimating {
        get {
            return isAnimating;
        }
    }
    
    private void Awake()
    {
        // Reading material gives this renderer its own material instance, so the rotation set
        // later affects only this braid.
        matBraid = braidHighlight.material;
    }
    
    public void Animate() 
    {
        isAnimating = true;
        // Stopping the coroutine by name first keeps a second spin from running alongside the
        // first.
        StopCoroutine("AnimationSpin");
        StartCoroutine("AnimationSpin");
    }
    
    public void Stop() {
        isAnimating = false;
    }

    public void ShowHighlight(IPlayer attacker, IPlayer defender)
    {
        highlightPosition = CameraBehavior.Instance.OrtusTransformForPlayer(defender).Position;
        braidHighlight.color = OrtusColors.ColorWithDeckColor(attacker.DeckColor).GetOpaque();
        PositionHighlight();

        braidHighlight.enabled = true;
        
        StopCoroutine("FadeHighlight");
        tweenDirection = 1;
        StartCoroutine("FadeHighlight");
    }
    
    public void HideHighlight() 
    {
        StopCoroutine("FadeHighlight");
        tweenDirection = -1;
        StartCoroutine("FadeHighlight");
    }
    
    private IEnumerator FadeHighlight()
    {
        while ((tweenDirection < 0 && tweenFactor > 0) || 
            (tweenDirection > 0 && tweenFactor < 1))
        {
            // tweenFactor moves by 1 per 0.5 seconds from its current value, so a fade that is
            // reversed part way continues from the present alpha.
            tweenFactor += tweenDirection * (Time.deltaTime / tweenDuration);
            tweenFactor = Mathf.Clamp01(tweenFactor);
            
            float alpha = tweenFactor;
            var currentColor = braidHighlight.color;
            currentColor.a = alpha;
            braidHighlight.color = currentColor;
            yield return null;
        }
        
        // The renderer is turned off only after a full fade to zero.
        if (tweenFactor == 0) {
            braidHighlight.enabled = false;
        }
    }
    
    private void PositionHighlight()
    {
        // Takes the signed XZ angle from the braid's right axis to the negated highlight position
        // and converts it from radians to degrees. The material receives it as a rotation about z,
        // with a translation of 0.5 on each axis.
        var localAngleBetween = MathTools.AngleBetweenSignedXZ(transform.right, -highlightPosition) * Mathf.Rad2Deg;
        
        matBraid.SetMatrix("_Rotation", Matrix4x4.TRS(Vector3.one * 0.5f, Quaternion.Euler(Vector3.forward * localAngleBetween), Vector3.one));
    }
    
    private IEnumerator AnimationSpin()
    {
        while (isAnimating)
        {
            // The braid makes one full turn every spinLength seconds (10), which is 36 degrees per
            // second.
            transform.Rotate(Vector3.forward, -360 * (Time.deltaTime / spinLength));
            
            if (braidHighlight.enabled) {
                PositionHighlight();
            }
            
            yield return null;
        }
    }
}
