/*
 * Customer-service upload dialog with an icon animation. When the model asks for the dialog,
 * UpdateModel keeps the model, resets the icon and opens the ask dialog, and confirming hands the
 * record and OnConfirm to the model's confirmAction, which reports the upload result back. When
 * the model does not ask, UpdateModel goes straight to OnConfirm with the model's
 * isSendDataSuccess flag, so the result is shown without the dialog. On success the icon fades and
 * grows in, moves under the target parent and shrinks, then the tips object appears; on failure a
 * message box is shown.
 */
using UnityEngine;
using System;
using Components;
using UnityEngine.UI;
using Components.GameRecord;
using DG.Tweening;

namespace Home
{
    public class ContactCustomerServiceView : ModelingViewInTime<ContactCustomerServiceView.Model>
    {
        [SerializeField]
        private float m_IconFlyTime = 0.2f;
        [SerializeField]
        RectTransform m_IconTrans;
        [SerializeField]
        Image m_IconImage;
        [SerializeField]
        RectTransform m_LogoSourceParentTrans;
        [SerializeField]
        RectTransform m_LogoTargetParentTrans;
        [SerializeField]
        GameObject m_TipsObj;
        [SerializeField]
        GameObject m_AskDlgObj;
        /// <summary>
        /// Duration of the fade-in and grow step at the start of LogoFly; unlike m_IconFlyTime it
        /// is not editable in the Inspector.
        /// </summary>
        float m_ShowIconTime = 0.5f;
        Model m_Model;
        public class Model
        {
            public GameRecordHeader record;
            public bool isShowAskDlg;
            public Action<GameRecordHeader, Action<bool>> confirmAction;
            public Action confirmCallback;
            public Action<bool> flyCallback; // 数据提交完成uirefresh中回调，用于特殊恢复手机时，取得数据后继续飞行图标
            public bool isSendDataSuccess;
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (model.isShowAskDlg)
            {
                m_Model = model;
                Reset();
                m_AskDlgObj.SetActive(true);
            }
            else
                OnConfirm(model.isSendDataSuccess);
        }

        /// <summary>
        /// Puts the icon back under the source parent at full scale and zero offset, hidden, so
        /// each run of LogoFly starts from the same place.
        /// </summary>
        void Reset()
        {
            m_IconTrans.SetParent(m_LogoSourceParentTrans);
            m_IconTrans.localScale = Vector3.one;
            m_IconTrans.anchoredPosition = Vector2.zero;
            m_IconTrans.gameObject.SetActive(false);
        }

        public void Close()
        {
            Reset();
            m_TipsObj.SetActive(false);
        }

        public void OnClickCancel()
        {
            m_AskDlgObj.SetActive(false);
        }

        public void OnClickConfirm()
        {
            if(m_Model.confirmAction!=null)
            {
                // OnConfirm is passed as the completion callback, so the caller decides when, and
                // with what result, the dialog closes and the animation runs.
                m_Model.confirmAction(m_Model.record, OnConfirm);
            }
        }

        void OnConfirm(bool isSuccess)
        {
            m_AskDlgObj.SetActive(false);
            if (isSuccess)
            {
                m_IconTrans.gameObject.SetActive(true);
                LogoFly();
            }
            else
            {
                MessageBox.ShowMessage("上传牌局数据失败，有问题请联系客服！");
            }
                
        }

        void LogoFly()
        {
            // Starts at 10% scale and fully transparent; the fade and the scale below run side by
            // side over m_ShowIconTime.
            m_IconTrans.localScale = new Vector3(.1f, .1f, .1f);
            var color = m_IconImage.color;
            m_IconImage.color = new Color(color.r, color.g, color.b, 0);
            var showScale = Vector3.one;
            m_IconImage.DOFade(1, m_ShowIconTime).SetAutoKill(true);
            m_IconTrans.DOScale(showScale, m_ShowIconTime).OnComplete(() =>
            {
                // Scaling to the scale the icon already has makes this step a 0.2 second hold
                // before the move.
                m_IconTrans.DOScale(showScale, .2f).OnComplete(() =>
                {
                    // Reparenting before tweening anchoredPosition to zero makes the icon travel
                    // to the target parent's anchor; local scale is reset because SetParent keeps
                    // world scale by default.
                    m_IconTrans.SetParent(m_LogoTargetParentTrans);
                    m_IconTrans.localScale = Vector3.one;
                    m_IconTrans.DOAnchorPos(Vector2.zero, m_IconFlyTime, true);
                    var scale = new Vector3(.7f, .7f, .0f);
                    m_IconTrans.DOScale(scale, m_IconFlyTime).OnComplete(() =>
                    {
                        // Once the flight ends the icon is hidden and its scale restored, and the
                        // tips object stays visible until Close.
                        m_TipsObj.SetActive(true);
                        m_IconTrans.gameObject.SetActive(false);
                        m_IconTrans.localScale = Vector3.one;
                    }).SetAutoKill();
                }).SetAutoKill();
            }).SetAutoKill();
        }
    }
}
