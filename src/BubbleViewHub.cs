using UnityEngine;

/// <summary>
/// The speech bubbles of a table, one BubbleView per seat index (the callers fill bubbles from
/// the seat panels). ShowBubble's duration: seconds to show, negative to keep it up, zero to clear
/// it.
/// </summary>
public class BubbleViewHub : MonoBehaviour
{
    public BubbleView[] bubbles;

    [SerializeField]
    private float defaultShowTime = 3f;

    public float DefaultShowTime
    {
        get { return defaultShowTime; }
    }

    /// <summary>
    /// A seat without a bubble shows nothing.
    /// </summary>
    public void ShowBubble(int index, string text, float duration)
    {
        if (bubbles == null || index < 0 || index >= bubbles.Length || bubbles[index] == null)
        {
            return;
        }
        bubbles[index].Show(text, duration);
    }

    /// <summary>
    /// Hides every bubble after delay seconds; zero or less hides them now.
    /// </summary>
    public void HideAll(float delay = 0f)
    {
        if (bubbles == null)
        {
            return;
        }
        foreach (var bubble in bubbles)
        {
            if (bubble != null)
            {
                bubble.Hide(delay);
            }
        }
    }
}
