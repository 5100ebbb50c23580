/*
 * Shows a card face sprite chosen by card type and player colour, and animates changing it to
 * another type. SetCardType swaps the face at once. FlipToCardType stores the target type in a
 * shared field and starts one of two coroutines by name. Each coroutine loads the target face,
 * animates to a midpoint, swaps the sprite and CardType there, then animates back to the rest
 * pose.
 */
using UnityEngine;
using CymeMex.Models.v1;

public class InformationalCardSpriteBehavior : MonoBehaviour
{
    private UI2DSprite cardSprite;
    private CardType cardType;
    private CardType targetCardType;
    private PlayerColor playerColor;

    /// <summary>
    /// The real flip's first phase ends at this angle in degrees, where the face swaps; the
    /// rotation then jumps back by 180 so the rest of the turn ends at zero.
    /// </summary>
    private float realFlipAngle = 67.9f;

    public CardType CardType
    {
        get
        {
            return cardType;
        }
    }

    public void Start()
    {
        cardSprite = GetComponent<UI2DSprite>();
    }

    public void SetCardType(CardType type, PlayerColor color)
    {
        // Fetched here too, so the call still works if it runs before Start.
        cardSprite = GetComponent<UI2DSprite>();
        cardType = type;
        playerColor = color;
        cardSprite.sprite2D = Resources.Load<Sprite>(CardBehavior.GetFaceFilename(type, color));
    }

    public void FlipToCardType(CardType type, float duration, bool isRealFlip)
    {
        targetCardType = type;
        if (isRealFlip)
        {
            StartCoroutine("CardRealFlipAnimation", duration);
        }
        else
        {
            StartCoroutine("CardFakeFlipAnimation", duration);
        }
    }

    private System.Collections.IEnumerator CardRealFlipAnimation(float duration)
    {
        float angle = 0;

        Sprite targetSprite = Resources.Load<Sprite>(CardBehavior.GetFaceFilename(targetCardType, playerColor));

        // first half of the flip, toward target pos
        while (angle < realFlipAngle)
        {
            transform.localRotation = Quaternion.Euler(0, angle, 0);
            // Turns 180 degrees per duration, so both loops together take about one duration; for
            // example, the first loop ends at 68.5 and the second resumes at -111.5.
            angle += Time.deltaTime / duration * 180;
            yield return null;
        }

        angle -= 180;
        cardType = targetCardType;
        cardSprite.sprite2D = targetSprite;

        while (angle < 0)
        {
            transform.localRotation = Quaternion.Euler(0, angle, 0);
            angle += Time.deltaTime / duration * 180;
            yield return null;
        }

        // Clears any overshoot from the last frame's step.
        transform.localRotation = Quaternion.identity;
    }

    private System.Collections.IEnumerator CardFakeFlipAnimation(float duration)
    {
        Sprite targetSprite = Resources.Load<Sprite>(CardBehavior.GetFaceFilename(targetCardType, playerColor));

        float factor = 0;

        while (factor < 1)
        {
            transform.localScale = new Vector3(1 - factor, 1, 1);
            // Each half takes half the duration: x scale shrinks to zero, then grows back to one.
            factor += Time.deltaTime / duration * 2;
            yield return null;
        }

        // Keeps the overshoot, so a factor of 1.1 resumes the growth at 0.1.
        factor -= 1;
        cardType = targetCardType;
        cardSprite.sprite2D = targetSprite;

        while (factor < 1)
        {
            transform.localScale = new Vector3(factor, 1, 1);
            factor += Time.deltaTime / duration * 2;
            yield return null;
        }

        transform.localScale = Vector3.one;
    }

}
