/*
 * Calls OnDoubleClick when two pointer clicks on this object fall within maxClickIntervalInSecond
 * of each other. It measures with real time, so the time scale does not affect it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DoubleClickEventTrigger : MonoBehaviour,IPointerClickHandler {

    public float maxClickIntervalInSecond = 0.3f;
    public UnityEvent OnDoubleClick;
    float lastClickTimeInSecond = -1;
    float clickCount;

    #region IPointerClickHandler implementation

    public void OnPointerClick (PointerEventData pointerEventData)
    {
        // Gap since the previous click. A slow click resets the count to 1 so that it can start a
        // new pair, and a double click resets it to 0.
        float value = Time.realtimeSinceStartup - lastClickTimeInSecond;
        // 更新点击时间
        lastClickTimeInSecond = Time.realtimeSinceStartup;
        if (value < maxClickIntervalInSecond) {
            ++clickCount;
            if (clickCount >= 2) {
                clickCount = 0;
                OnDoubleClick.Invoke ();
            }
        } else {
            clickCount = 1;
        }
    }
    #endregion
}
