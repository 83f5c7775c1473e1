/*
 * Pops up a short text message that hides itself after a given time. New creates an instance
 * through the popup config, places it under a parent or at the screen centre, resets its scale and
 * rotation, and calls Show. Show sets the text and restarts the hide coroutine, which drives the
 * animator's Show flag and can destroy the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    const string csPrefabPath = "Toast";

    [SerializeField] private Text m_text;
    [SerializeField] private Animator m_anim;

    private Coroutine m_showingCort;

    public static Toast New(string content, float timeSec, bool autoDestroy = true)
    {
        return New(null, content, timeSec, autoDestroy);
    }

    public void Show(string content, float timeSec, bool autoDestroy = true)
    {
        // A negative duration becomes one second; zero is kept as it is.
        if (timeSec < 0)
            timeSec = 1;

        m_text.text = content;

        // Restarting the coroutine means a second Show keeps the toast up for the new duration
        // from now, not until the earlier deadline.
        if (null != m_showingCort) StopCoroutine(m_showingCort);
        m_showingCort = StartCoroutine(DelayHide(timeSec, autoDestroy));
    }

    public static Toast New(Transform parent, string content, float timeSec, bool autoDestroy = true)
    {
        Toast ins = NewInstance();
        // Returns null when the popup config yields no instance.
        if (null == ins)
            return null;
        if (null != parent)
        {
            ins.transform.SetParent(parent);
            ins.transform.localPosition = Vector3.zero;
        }
        else
        {
            // Without a parent, the local position is the world position, so the toast lands at
            // the screen centre on the main camera's near plane.
            ins.transform.localPosition = GetCenterScreenPosition();
        }
        ins.transform.localScale = Vector3.one;
        ins.transform.localRotation = Quaternion.identity;
        ins.Show(content, timeSec, autoDestroy);
        return ins;
    }
    IEnumerator DelayHide(float timeSec, bool autoDestroy)
    {
        m_anim.SetBool("Show", true);

        yield return new WaitForSeconds(timeSec);

        m_anim.SetBool("Show", false);

        if (autoDestroy)
            Destroy(gameObject, 3);
    }

    static Vector3 GetCenterScreenPosition()
    {
        Vector3 posi = Camera.main.ScreenToWorldPoint(
            new Vector3(Screen.width / 2, Screen.height / 2, Camera.main.nearClipPlane)
        );
        return posi;
    }

    static Toast NewInstance()
    {
        return GameBase.PopupConfig.Instance.InstantiatePopup<Toast>(null);
    }
}
