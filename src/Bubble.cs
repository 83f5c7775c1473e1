/*
 * Shows text in a speech bubble for a set time. Repeated Popup calls while it is showing only push
 * back the hide time and replace the text; the Close coroutine and the animator's Open trigger
 * start only on the first call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class Bubble : ResizeableTextBackground
{
    [Components.Attributes.AllowNone]
    public Animator BubbleAnimator;

    public bool IsShowing
    {
        get;
        private set;
    }

    private float m_hideTime;

    protected override void Awake()
    {
        IsShowing = false;
        base.Awake();
    }

    private void OnDisable()
    {
        // Deactivation stops the Close coroutine, so the next Popup must start it again.
        IsShowing = false;
    }

    public void Popup(string words, float duration)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // If an ancestor is inactive, the object's own active state is put back to off and nothing
        // is shown.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            Debug.LogWarning("Need show but root hide");
            return;
        }
        
        m_hideTime = Time.time + duration;
        
        if(!IsShowing)
        {
            StartCoroutine(Close());

            if(BubbleAnimator != null)
            {
                BubbleAnimator.SetTrigger("Open");
            }
        }
    
        UpdateText(words);

        IsShowing = true;
    }
    
    /// <summary>
    /// Polls every 0.1 s, so hiding can lag the requested time by up to about that much; it fires
    /// the Close trigger but leaves the object active.
    /// </summary>
    private IEnumerator Close()
    {
        while(Time.time < m_hideTime)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        if(BubbleAnimator != null)
        {
            BubbleAnimator.SetTrigger("Close");
        }
        
        IsShowing = false;
    }
}
