/*
 * Queues incoming chat messages and shows them one card at a time. AddChatMessages puts system
 * messages ahead of everything already waiting and player messages behind it. It starts
 * MessageQueueRunner only when the queue was empty, since the runner stops once the queue drains.
 * Each frame the runner shows the head message unless it is paused for a timer or the current card
 * is still locked, and it pushes the previous card out first.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class InGameChatNotificationPanelBehavior : MonoBehaviour
{
    public static InGameChatNotificationPanelBehavior Instance
    {
        // Searches the scene on every access and returns null when no panel exists.
        get { return FindObjectOfType(typeof(InGameChatNotificationPanelBehavior)) as InGameChatNotificationPanelBehavior; }
    }

    public TimerWidgetBehavior timerWidget;

    private List<ChatMessageModel> messageQueue = new List<ChatMessageModel>();
    private bool pausedForTimer = false;
    private InGameChatNotificationBehavior currentNotification;

    public void AddChatMessages(List<ChatMessageModel> chatMessages)
    {
        bool displayNext = (messageQueue.Count == 0);
        
        List<ChatMessageModel> systemMessages = chatMessages.Where(x => x.messageType == ChatMessageType.SystemMessage).ToList();
        List<ChatMessageModel> playerMessages = chatMessages.Where(x => x.messageType == ChatMessageType.PlayerMessage).ToList();
        
        // Example: with [P1] waiting, adding [S1, P2, S2] gives [S1, S2, P1, P2].
        messageQueue.InsertRange(0, systemMessages);
        messageQueue.AddRange(playerMessages);

        if (displayNext)
        {
            StartCoroutine("MessageQueueRunner");
        }
    }

    public void ShowLocalChatMessage(ChatMessageModel chatMessage)
    {
        List<ChatMessageModel> chatMessages = new List<ChatMessageModel>();
        chatMessages.Add(chatMessage);
        AddChatMessages(chatMessages);
    }

    private IEnumerator MessageQueueRunner()
    {
        while (messageQueue.Count > 0)
        {
            if (!pausedForTimer)
            {
                // If the current notification is NOT locked (pending user dismiss), Hide that and show this one
                if (currentNotification == null || !currentNotification.IsLocked)
                {
                    // Push the current notification away
                    if (currentNotification != null)
                    {
                        currentNotification.Exit();
                    }
                    
                    // Show Notification
                    InGameChatNotificationBehavior notification = this.AddChildBehaviorWithResourceName<InGameChatNotificationBehavior>("Prefabs/InGameChatNotification");
                    notification.transform.localScale = Vector3.one;
                    notification.SetUp(messageQueue[0]);
                    notification.Enter();
                    currentNotification = notification;

                    // Play sound
                    MasterAudio.PlaySound("messageTone2");
                    // A message leaves the queue only after its card is shown, so while the runner
                    // is paused the message keeps waiting.
                    messageQueue.RemoveAt(0);
                }
            }

            yield return null;
        }
    }

    public void PauseForTimer()
    {
        pausedForTimer = true;

        if (currentNotification != null)
        {
            // An unlocked card slides off, while a locked one fades out at once, which also
            // cancels its pending delayed fade.
            if (!currentNotification.IsLocked)
            {
                currentNotification.Exit();
            }
            else
            {
                currentNotification.FadeOut();
            }
        }
    }

    public void UnpauseForTimer()
    {
        // The runner keeps looping while messages wait, so it resumes showing them on its next
        // frame.
        pausedForTimer = false;
    }
}
