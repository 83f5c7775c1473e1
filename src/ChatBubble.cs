/*
 * Shows a text bubble for a limited time, opening and closing it through optional animator
 * triggers. ShowChat pushes the hide deadline forward and starts the close coroutine only when the
 * bubble is hidden, so repeated calls extend one display instead of stacking coroutines.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RectTransform))]
public class ChatBubble : ResizeableTextBackground
{
    public Animator BubbleAnimator;
    private float m_hideTime = 0;

    public bool IsShowChat { get; private set; }

    protected override void Awake()
    {
        IsShowChat = false;
        base.Awake();
    }

    public void ShowChat(string words, float duration)
    {
        m_hideTime = Time.time + duration;
        if (!IsShowChat)
        {
            StartCoroutine(CloseChat());
            if (BubbleAnimator != null)
            {
                BubbleAnimator.SetTrigger("Open");
            }
        }

        UpdateText(words);
        IsShowChat = true;
    }

    IEnumerator CloseChat()
    {
        // Polls every 0.1 s, so a later ShowChat that moved m_hideTime is picked up.
        while (Time.time < m_hideTime)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (BubbleAnimator != null)
        {
            BubbleAnimator.SetTrigger("Close");
        }
        IsShowChat = false;
    }
}
