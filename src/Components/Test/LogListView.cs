/*
 * Shows log messages as text rows in a scroll view, cloning a prefab for each message and then
 * scrolling to the newest row. When the row count reaches maxSize, the list is emptied and a
 * marker row is added before the new message. If no scroll view is assigned, messages go to the
 * Unity console instead.
 */
using System.Collections;
using Cheers;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Test
{
    public class LogListView : MonoBehaviour
    {
        [SerializeField]
        private Text _txtLogItemPrefab;
        
        [SerializeField]
        private ScrollRect _logListView;

        [SerializeField]
        private int maxSize = 1000;

        public void Log(string msg)
        {
            if (_logListView == null)
            {
                Debug.Log(msg);
                return;
            }

            // With the default of 1000, the 1000th existing row triggers the clear, so at most
            // maxSize rows plus the marker are ever shown.
            if (_logListView.content.childCount >= maxSize)
            {
                ClearLog();
                AppendItem("---------> 日志过多，已清理 <---------");
            }
            AppendItem(msg);
            StartCoroutine(ScrollToBottom(_logListView));
        }

        private void AppendItem(string msg)
        {
            var item = Instantiate(_txtLogItemPrefab, _logListView.content);
            item.text = msg;
            item.gameObject.SetActive(true);
        }
        
        IEnumerator ScrollToBottom(ScrollRect scrollRect)
        {
            // Waiting until the end of the frame lets the layout include the new row before
            // scrolling; 0 is the bottom of the vertical range.
            yield return new WaitForEndOfFrame();
            scrollRect.verticalNormalizedPosition = 0f;
        }

        public void ClearLog()
        {
            if (_logListView != null)
            {
                _logListView.content.DestroyChildren();
            }
        }
    }
}
