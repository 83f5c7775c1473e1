/*
 * Controls the start screen and its logo. An ordinary update shows the view with a tips line built
 * from the question count and the time per question. On game over it only turns the logo effect
 * off. A reset update moves the logo back under this view at the source position. Clicking start
 * flies the logo to a temporary parent. After _defaultTimeTaken, DelayHide moves the logo to the
 * target parent, hides the view, plays the start sound and invokes startGameCallback.
 */
using DG.Tweening;
using Mahjong;
using UnityEngine;
using UnityEngine.UI;
using MJSchool.World;
using GameBase;

namespace MJSchool.View
{
    [EventQueueMessage("", "game.mjschool.view")]
    public class BeginModel
    {
        public bool isGameOver;
        public bool needReset;
        public int TotalQuestionCount;
        public int QuestionCountDownTime;
        public System.Action startGameCallback;
    }

    public class BeginView : Components.ModelingViewInTime<BeginModel>
    {
        BeginModel m_Model;

        [SerializeField]
        Text m_TipsText;
        [SerializeField]
        private RectTransform m_LogoTrans;
        [SerializeField]
        private RectTransform m_LogoSourceParentTrans;
        [SerializeField]
        private RectTransform m_LogoTargetParentTrans;
        [SerializeField]
        private RectTransform m_LogoTempParentTrans;
        [SerializeField]
        private GameObject m_LogoEfxObj;

        protected override void UpdateModel(BeginModel model, ref float timeTaken)
        {
            m_Model = model;
            if (!m_Model.needReset)
            {
                // When isGameOver is set, the view's active state is left unchanged and only the
                // logo effect is turned off.
                if (!model.isGameOver)
                {
                    m_LogoEfxObj.SetActive(true);
                    string tipsStr = string.Format("共{0}题，每题限时{1}秒", m_Model.TotalQuestionCount, m_Model.QuestionCountDownTime);
                    m_TipsText.text = tipsStr;
                    gameObject.SetActive(true);
                }
                else
                {
                    m_LogoEfxObj.SetActive(false);
                }
            }
            else // 使用这么一个假的时间等于决定了下一个View更新的帧会在第二更新周期
            {
                timeTaken = 0f;
                // 先重置logo
                m_LogoTrans.SetParent(transform);
                m_LogoTrans.localPosition = m_LogoSourceParentTrans.localPosition;
                m_LogoTrans.localScale = Vector3.one;
            }
        }

        public void OnClickStart()
        {
            // 开始 logo 飞行
            LogoFly();
            // The hide delay matches the flight tween duration, so the view hides when the logo
            // arrives.
            Invoke("DelayHide", _defaultTimeTaken);
        }

        void DelayHide()
        {
            // Moving the logo under the target parent keeps it on screen after this view is
            // deactivated.
            m_LogoTrans.SetParent(m_LogoTargetParentTrans);
            // Cancels any DelayHide calls queued by repeated clicks, so the start callback runs
            // only once.
            CancelInvoke();
            gameObject.SetActive(false);

            MJSchoolAudioSourceManager.Instance.PlayStart();
            if (m_Model.startGameCallback != null)
            {
                m_Model.startGameCallback();
            }
        }

        void LogoFly()
        {
            // 先设置父节点为 LogoTempParent
            m_LogoTrans.SetParent(m_LogoTempParentTrans);
            m_LogoTrans.localScale = Vector3.one;
            // Tweens to the temporary parent's anchor with pixel snapping, while the scale tween
            // below runs in parallel for the same duration.
            m_LogoTrans.DOAnchorPos(Vector2.zero, _defaultTimeTaken, true);
            Vector3 scaleTo = new Vector3(0.34195f, 0.34195f, 0f);
            m_LogoTrans.DOScale(scaleTo, _defaultTimeTaken);
        }
    }
}
