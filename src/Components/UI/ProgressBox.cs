/*
 * Builds a popup with a title, message, progress bar and yes/no buttons, and can poll a caller's
 * callback on a timer to update it. Show creates and fills the popup. StartRefresh then calls the
 * callback repeatedly until it returns false or Close destroys the popup, which also ends the
 * coroutine.
 */
using System.Collections;
using Common.UI;
using GameBase;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// 请勿与官方的进度条搞混了
    /// </summary>
    public class ProgressBox : MonoBehaviour
    {
        //------------------ FIELDS ------------------
        #region FIELDS

        public Text txtTitle;
        public ProgressBar progressBar;
        public Text txtInfo;
        public ButtonView BtnYes;
        public ButtonView BtnNo;
        #endregion

        #region COMMON_METHODS

        public void Close()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// 显示进度条
        /// </summary>
        /// <param name="title">标题名</param>
        /// <param name="info">内容</param>
        /// <param name="txtYes">显示给人看的，传入确认按键文字</param>
        /// <param name="txtNo">显示给人看的，传入退出按键文字</param>
        /// <returns></returns>
        public static ProgressBox Show(string title, string info, string txtYes = "确定", string txtNo = "取消")
        {
            // When InstantiatePopup yields nothing, Show returns null, so callers must check
            // before use.
            var res = PopupConfig.Instance.InstantiatePopup<ProgressBox>();
            if (res == null)
            {
                return null;
            }

            res.txtTitle.text = title;
            res.txtInfo.text = info;
            res.BtnYes.text = txtYes;
            // A null or empty txtNo hides the No button.
            bool showBtnNo = !string.IsNullOrEmpty(txtNo);
            res.BtnNo.gameObject.SetActive(showBtnNo);
            // Cleared before wiring so the No button only closes this popup; no listener is
            // attached to the Yes button here.
            res.BtnNo.onClick.RemoveAllListeners();
            if (showBtnNo)
            {
                res.BtnNo.text = txtNo;
                res.BtnNo.onClick.AddListener(res.Close);
            }

            return res;
        }

        public void StartRefresh(System.Func<ProgressBox, bool> onRefresh, float interval)
        {
            StartCoroutine(Refresh(onRefresh, interval));
        }

        private IEnumerator Refresh(System.Func<ProgressBox, bool> onRefresh, float interval)
        {
            // The callback runs once immediately, then after each interval, until it returns
            // false.
            while (onRefresh(this))
            {
                yield return new WaitForSeconds(interval);
            }
        }
        #endregion
    }
}
