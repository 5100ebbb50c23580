/*
 * Animates one chat notification card through its lifetime. SetUp picks the player or system
 * layout, and Enter slides the card from y 100 to the centre. After the slide the card stays
 * locked for onScreenMinDelay, then WaitForDelay fades it out through FadeOut, which destroys the
 * GameObject. Exit slides the card down to y -100 instead, and a tap ends it early once it has
 * stopped moving. The notification panel reads the isLocked flag to decide whether the card may be
 * pushed away yet.
 */
using System.Collections;
using CymeMex.Models.v1;
using UnityEngine;

public class InGameChatNotificationBehavior : MonoBehaviour
{
    /// <summary>
    /// Both factors run between 0 and 1 and advance by Time.deltaTime over their duration, so each
    /// tween takes 0.5 seconds.
    /// </summary>
    private float positionTweenFactor;
    private float fadeTweenFactor;
    
    public UILabel playerMessageLabel;
    public UILabel systemMessageLabel;

    public UISprite cardSprite;
    public UISprite playerBorderSprite;
    public UISprite systemBorderSprite;

    public UIWidget notificationWidget;
    public UIWidget playerWidget;
    public UIWidget systemWidget;

    public bool IsLocked
    {
        get { return isLocked; }
    }

    private bool isAnimating = false;
    private bool isLocked;

    private Vector3 startingPosition = new Vector3(0, 100, 0);
    private Vector3 centerPosition = new Vector3(0, 0, 0);
    private Vector3 endingPosition = new Vector3(0, -100, 0);
    private float positionTweenDuration = 0.5f;
    private float positionTweenDirection = 1f;

    private float fadeTweenDuration = 0.5f;

    /// <summary>
    /// With these values a card that is never pushed away stays 2.5 seconds after its slide ends: 1
    /// second locked, then 1.5 seconds more before fading.
    /// </summary>
    private float onScreenMinDelay = 1f;
    private float onScreenMaxDelay = 2.5f;

    public void SetUp(ChatMessageModel chatMessage)
    {
        if (chatMessage.messageType == ChatMessageType.PlayerMessage)
        {
            playerWidget.alpha = 1f;
            systemWidget.alpha = 0f;
            
            playerMessageLabel.text = chatMessage.content;
            playerBorderSprite.color = OrtusColors.InGameBorderColorForPlayerColor(chatMessage.sender.DeckColor);
            cardSprite.spriteName = GetBackSpriteName(chatMessage.sender.DeckColor);
        }
        else if (chatMessage.messageType == ChatMessageType.SystemMessage)
        {
            playerWidget.alpha = 0f;
            systemWidget.alpha = 1f;
            // The trailing [-] is NGUI markup that closes the last colour tag.
            systemMessageLabel.text = chatMessage.sender.EncodedName + OrtusColors.NotificationColorString + chatMessage.content + "[-]";
            systemBorderSprite.color = OrtusColors.InGameBorderColorForPlayerColor(chatMessage.sender.DeckColor);
        }
    }
    
    public void Enter()
    {
        isAnimating = true;
        isLocked = true;

        positionTweenDirection = 1f;
        positionTweenFactor = 0f;
        StartCoroutine("PositionTween");
    }

    public void Exit()
    {
        // Animate off by default
        positionTweenDirection = -1f;
        positionTweenFactor = 1f;
        StartCoroutine("PositionTween");

        // If we're not in the middle of an animation, then also fade out
        if (!isAnimating)
        {
            FadeOut();
        }
    }

    public void FadeOut()
    {
        fadeTweenFactor = 0f;

        isAnimating = true;

        // Stopping the delayed fade keeps a pending WaitForDelay from starting a second fade on
        // top of this one.
        StopCoroutine("WaitForDelay");
        StartCoroutine("FadeOutTween");
    }

    private IEnumerator PositionTween()
    {
        // When exiting, the factor runs from 1 down to 0, so lerping between endingPosition and
        // the centre moves the card from the centre to y -100.
        Vector3 start = positionTweenDirection == 1f ? startingPosition : endingPosition;
        Vector3 end = centerPosition;

        while ((positionTweenDirection == 1f && positionTweenFactor < 1f) || (positionTweenDirection == -1f && positionTweenFactor > 0f))
        {
            float factor = OrtusMath.QuadEaseOut(positionTweenFactor);
            transform.localPosition = Vector3.Lerp(start, end, factor);

            positionTweenFactor += positionTweenDirection * Time.deltaTime / positionTweenDuration;
            positionTweenFactor = Mathf.Clamp01(positionTweenFactor);

            yield return null;
        }

        // The clamp leaves the factor at exactly 0 or 1, so this snaps the card to its final
        // position after the last eased frame.
        transform.localPosition = Vector3.Lerp(start, end, positionTweenFactor);

        isAnimating = false;

        yield return new WaitForSeconds(onScreenMinDelay);

        isLocked = false;

        // This chain also runs after an exit slide, so an exited card still fades and destroys
        // itself.
        StartCoroutine("WaitForDelay");
    }

    private IEnumerator FadeOutTween()
    {
        while(fadeTweenFactor < 1f)
        {
            float factor = OrtusMath.QuadEaseOut(fadeTweenFactor);
            notificationWidget.alpha = 1f - factor;

            fadeTweenFactor += Time.deltaTime / fadeTweenDuration;
            fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);
            yield return null;
        }

        Destroy(this.gameObject);
    }

    private IEnumerator WaitForDelay()
    {
        yield return new WaitForSeconds(onScreenMaxDelay - onScreenMinDelay);
        FadeOut();
    }

    public void DidTapNotification()
    {
        // Taps during a slide or a fade are ignored.
        if (!isAnimating)
        {
            isLocked = false;
            FadeOut();
        }
    }

    public static string GetBackSpriteName(PlayerColor color)
    {
        // Colours other than the four listed give an empty sprite name.
        string retVal = string.Empty;

        if (color == PlayerColor.Blue)
            retVal = "notification_card_blue";
        else if (color == PlayerColor.Green)
            retVal = "notification_card_green";
        else if (color == PlayerColor.Red)
            retVal = "notification_card_red";
        else if (color == PlayerColor.Yellow)
            retVal = "notification_card_yellow";

        return retVal;
    }
}
