/*
 * Shows queued text messages one at a time, each on its own popup for its duration. AddMessage
 * only enqueues. Each frame, Update advances a timer, hides the current popup once its duration
 * plus 0.1 s has passed, and then dequeues and shows the next message. RemoveMessage only shortens
 * the message being shown.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MessageSystem : TFMonoBehaviourSingleton<MessageSystem>
{
    Queue<Message> messageQueue;
    private float currentTime = 0.0f;
    Message currentMessage = null;

    protected override void Awake()
    {
        base.Awake();
        messageQueue = new Queue<Message>();
    }

    void Update()
    {
        if (currentMessage != null)
        {
            currentTime += Time.deltaTime;
            // Example: duration 2 means the popup is hidden once the accumulated time reaches 2.1
            // s.
            if (currentTime >= currentMessage.duration + 0.1f)
            {
                UIMessagePopup popup = currentMessage.popup;
                if (popup != null)
                {
                    popup.hide();
                }
                currentMessage = null;
                currentTime = 0f;
            }
        }
        // Runs after the hide step, so the next message can appear in the same frame the previous
        // one closes.
        if (messageQueue != null && messageQueue.Count > 0 && currentMessage == null)
        {
            currentMessage = messageQueue.Dequeue();
            if (currentMessage != null)
            {
                UIMessagePopup popup = currentMessage.popup;
                if (popup != null)
                {
                    currentMessage.popup.show(true, true, currentMessage.text, false, currentMessage.duration);
                }
            }
        }
    }

    /// <summary>
    /// Relies on messageQueue having been created in Awake.
    /// </summary>
    public void AddMessage(string text, float duration, UIMessagePopup popup)
    {
        messageQueue.Enqueue(new Message(text, duration, popup));
    }

    /// <summary>
    /// Setting duration to 0 ends the message after about 0.1 s of display; queued copies with the
    /// same text are not affected.
    /// </summary>
    public void RemoveMessage(string text, UIMessagePopup popup)
    {
        if (currentMessage != null && currentMessage.text == text && currentMessage.popup == popup)
        {
            currentMessage.duration = 0;
        }
    }

    class Message
    {
        public string text;
        public float duration;
        public UIMessagePopup popup;

        public Message(string text, float duration, UIMessagePopup popup)
        {
            this.text = text;
            this.duration = duration;
            this.popup = popup;
        }
    }
}
