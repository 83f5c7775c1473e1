using System.Collections;
using UnityEngine;

/// <summary>
/// One seat's speech bubble of a BubbleViewHub: shows a text, sized like a
/// ResizeableTextBackground, for a given time. A negative time keeps it up until hidden; zero
/// hides it.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class BubbleView : ResizeableTextBackground
{
    private Coroutine m_hideRoutine;

    public bool IsShowing
    {
        get { return gameObject.activeSelf; }
    }

    public void Show(string text, float duration)
    {
        StopHide();
        if (duration == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        UpdateText(text);
        if (duration > 0 && gameObject.activeInHierarchy)
        {
            m_hideRoutine = StartCoroutine(HideAfter(duration));
        }
    }

    /// <summary>
    /// Hides after delay seconds; zero or less hides now.
    /// </summary>
    public void Hide(float delay = 0f)
    {
        StopHide();
        if (delay > 0 && gameObject.activeInHierarchy)
        {
            m_hideRoutine = StartCoroutine(HideAfter(delay));
            return;
        }
        gameObject.SetActive(false);
    }

    private void StopHide()
    {
        if (m_hideRoutine != null)
        {
            StopCoroutine(m_hideRoutine);
            m_hideRoutine = null;
        }
    }

    private IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        m_hideRoutine = null;
        gameObject.SetActive(false);
    }
}
