/*
 * Shows the running total score. A model either resets the widget to its start position, hidden
 * and with the remembered score cleared, or shows it, slides it into place on first show and sets
 * the score text. When a positive total differs from the remembered one, a delayed effect plays a
 * digit animation with a ticking sound, then hides after ChangeTime.
 */
using Components;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

namespace MJSchool.View
{
    [GameBase.EventQueueMessage("TotalScoreModel", "game.mjschool.view")]
    public class TotalScoreModel
    {
        public bool isFirstShow;
        public bool needReset;
        public int totalScore;
    }

    public class TotalScoreView : ModelingViewInTime<TotalScoreModel>
    {
        [SerializeField] private Text m_TotalScoreText;

        [SerializeField] private RectTransform m_Trans;
        [SerializeField] private RectTransform m_TransTo;
        [SerializeField] private RectTransform m_TransFrom;

        [SerializeField] private GameObject m_ScoreEfxObj;
        
        [SerializeField] private float MoveTime = 0.4f;
        [SerializeField] private float ChangeTime = 0.5f;
        [SerializeField] private float DelayShowEfxTime = 0.5f;
        [SerializeField] private DigitSprite m_ScoreChangeSprite;

        /// <summary>
        /// Last total that triggered an effect; reset to 0 so the first positive score after a
        /// reset always animates.
        /// </summary>
        private int m_OldScore;
    
        protected override void UpdateModel(TotalScoreModel model, ref float timeTaken)
        {
            if (!model.needReset)
            {
                gameObject.SetActive(true);

                m_ScoreEfxObj.SetActive(false);
                if (model.isFirstShow)
                {
                    m_Trans.DOAnchorPos(m_TransTo.anchoredPosition, MoveTime, true);
                }

                // Zero or negative totals only set the text and never start the effect.
                if (model.totalScore > 0)
                {
                    UpdateScore(model.totalScore);
                }
                else
                {
                    m_TotalScoreText.text = model.totalScore.ToString();
                }
            }
            else
            {
                m_Trans.anchoredPosition = m_TransFrom.anchoredPosition;
                gameObject.SetActive(false);

                m_ScoreEfxObj.SetActive(false);
                m_OldScore = 0;
            }
        }

        private void UpdateScore(int totalScore)
        {
            m_TotalScoreText.text = totalScore.ToString();
            if (totalScore != m_OldScore)
            {
                m_OldScore = totalScore;

                // Invoke by name runs the effect after DelayShowEfxTime seconds.
                Invoke(nameof(DelayShowUpdateScoreEfx), DelayShowEfxTime);
            }

            return;
        }

        private void DelayShowUpdateScoreEfx()
        {
            m_ScoreEfxObj.SetActive(true);

            Invoke(nameof(HideEfxObj), ChangeTime);
            var seq = DOTween.Sequence()
                .OnStart(() => 
                {
                    UIUtility.ToggleMoneyTickSfx(m_ScoreChangeSprite, true);
                }); 
            // m_OldScore already holds the new total here, so the digit sprite animates to it over
            // ChangeTime; the tick sound turns on at the start and off at the end.
            seq.Append(UIUtility.PlayNumberAnimationInFixedTime(m_ScoreChangeSprite, m_OldScore, UIUtility.PositiveColor,
                      null, ChangeTime).tween)
                .AppendCallback(() => { UIUtility.ToggleMoneyTickSfx(m_ScoreChangeSprite, false); });
        }

        void HideEfxObj()
        {
            m_ScoreEfxObj.SetActive(false);
            // CancelInvoke with no argument cancels every pending Invoke on this component,
            // including an effect queued by a newer score.
            CancelInvoke();
        }
    }
}
