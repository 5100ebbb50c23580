/*
 * Drives the in-match canned chat picker. Category labels are filled from the keys of
 * TweetStringValues.TweetMessages. Choosing a category fills the message labels and slides the
 * sub-panel from the category list to the message list. Choosing a message submits it through
 * MatchControllerBehavior and fades the panel out. Show and Hide fade chatPanel alpha, and both
 * tweens keep their factors in fields, so a reversed tween continues from where the last one
 * stopped.
 */
using System.Collections;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class InGameChatPanelBehavior : MonoBehaviour
{
    public UIPanel chatPanel;
    public UIWidget subPanelWidget;

    public InGameChatPanelLabelBehavior[] categoryLabels;
    public InGameChatPanelLabelBehavior[] messageLabels;

    public UILabel messagesCategoryHeader;

    /// <summary>
    /// Set after a send and cleared only by Show, so further message clicks are ignored until the
    /// panel is opened again.
    /// </summary>
    private bool didJustSendMessage = false;

    private float subPanelTweenFactor = 0f;
    private float fadeTweenFactor = 0f;

    private float subPanelTweenDuration = 0.5f;
    private float subPanelTweenDirection = -1f;
    /// <summary>
    /// The sub-panel moves 550 units along x between these positions: factor 0 shows categories and
    /// factor 1 shows messages.
    /// </summary>
    private Vector3 subPanelStartPosition = new Vector3(275f, 0f, 0f);
    private Vector3 subPanelEndPosition = new Vector3(-275, 0f, 0f);

    private float fadeTweenDuration = 0.5f;
    private float fadeTweenDirection = -1f;

    public bool IsShowing
    {
        // True during a fade as well, since any alpha other than exactly 0 counts.
        get {  return chatPanel.alpha != 0; }
    }

    public static InGameChatPanelBehavior Instance
    {
        get { return FindObjectOfType(typeof(InGameChatPanelBehavior)) as InGameChatPanelBehavior; }
    }

    public void Start()
    {
        SetupCategoryLabels();
    }

    private void SetupCategoryLabels()
    {
        int i = 0;
        // Needs at least as many category labels as keys, since each key takes the next label by
        // index.
        foreach (string category in TweetStringValues.TweetMessages.Keys)
        {
            categoryLabels[i].Text = category;
            i++;
        }
    }

    private void SetupMessageLabels(string category)
    {
        messagesCategoryHeader.text = category;

        string[] categoryMessages = TweetStringValues.TweetMessages[category];

        for (int i = 0; i < messageLabels.Length; i++)
        {
            // Example: a category with 3 messages and 5 labels fills the first 3 labels and blanks
            // the other 2, which the click handlers then ignore.
            if (i < categoryMessages.Length)
            {
                messageLabels[i].Text = categoryMessages[i];
            }
            else
            {
                messageLabels[i].Text = string.Empty;
            }
        }
    }

    public void DidClickCategoryButton(GameObject categoryRow)
    {
        InGameChatPanelLabelBehavior labelBehavior = categoryRow.GetComponent<InGameChatPanelLabelBehavior>();
        if (labelBehavior != null)
        {
            if (!string.IsNullOrEmpty(labelBehavior.Text))
            {
                SetupMessageLabels(labelBehavior.Text);
                ShowMessagesPanel();
            }
        }
    }

    public void DidClickMessageBackButton()
    {
        ShowCategoriesPanel();
    }

    public void DidClickMessageButton(GameObject messageRow)
    {
        if (didJustSendMessage)
            return;
        
        InGameChatPanelLabelBehavior labelBehavior = messageRow.GetComponent<InGameChatPanelLabelBehavior>();
        if (labelBehavior != null)
        {
            if (!string.IsNullOrEmpty(labelBehavior.Text))
            {
                MatchControllerBehavior.Instance.SubmitChatMessage(labelBehavior.Text);
                MainMenuRootBehavior.Instance.UpdateBlockingBackground(false); //<-- To re-enable the game bkg

                didJustSendMessage = true;
                Hide();
            }
        }
    }

    public void Show()
    {
        didJustSendMessage = false;
        // Every opening starts on the category list, because the sub-panel and its factor are
        // reset without animation.
        subPanelWidget.transform.localPosition = subPanelStartPosition;
        subPanelTweenFactor = 0f;

        // Stopping the running fade first keeps two coroutines from stepping the shared factor at
        // once.
        StopCoroutine("FadeAnimation");
        fadeTweenDirection = 1f;
        StartCoroutine("FadeAnimation");
    }

    public void Hide()
    {
        StopCoroutine("FadeAnimation");
        fadeTweenDirection = -1f;
        StartCoroutine("FadeAnimation");
    }

    private IEnumerator FadeAnimation()
    {
        while ((fadeTweenDirection > 0f && fadeTweenFactor < 1f) || (fadeTweenDirection < 0f && fadeTweenFactor > 0f))
        {
            fadeTweenFactor += fadeTweenDirection * Time.deltaTime / fadeTweenDuration;
            fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);

            float factor = OrtusMath.QuadEaseOut(fadeTweenFactor);
            chatPanel.alpha = factor;

            yield return null;
        }

        // Snaps to the exact end alpha after the last eased frame.
        chatPanel.alpha = fadeTweenDirection > 0f ? 1f : 0f;
    }

    private void ShowMessagesPanel()
    {
        StopCoroutine("SubPanelAnimation");
        subPanelTweenDirection = 1f;
        StartCoroutine("SubPanelAnimation");
    }

    private void ShowCategoriesPanel()
    {
        StopCoroutine("SubPanelAnimation");
        subPanelTweenDirection = -1f;
        StartCoroutine("SubPanelAnimation");
    }

    private IEnumerator SubPanelAnimation()
    {
        // The initial direction of -1 with a factor of 0 makes this loop end at once until a
        // category is chosen.
        while ((subPanelTweenDirection > 0f && subPanelTweenFactor < 1f) || (subPanelTweenDirection < 0f && subPanelTweenFactor > 0f))
        {
            subPanelTweenFactor += subPanelTweenDirection * Time.deltaTime / subPanelTweenDuration;
            subPanelTweenFactor = Mathf.Clamp01(subPanelTweenFactor);

            float factor = OrtusMath.QuadEaseOut(subPanelTweenFactor);
            subPanelWidget.transform.localPosition = Vector3.Lerp(subPanelStartPosition, subPanelEndPosition, factor);

            yield return null;
        }
    }
}
