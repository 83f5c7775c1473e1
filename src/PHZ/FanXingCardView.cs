/*
 * Shows one revealed card and then its count. The card appears at once. After FanXingCardSeconds
 * the callback gets the card value, and a "+count" badge is shown for FanXingCountSeconds and then
 * hidden. The returned total lets the caller wait for the whole sequence.
 */
using System;
using System.Collections;
using Components;
using Components.Card;
using UnityEngine;
using UnityEngine.UI;

namespace PHZ
{
    /*
     * 翻醒牌展示view
     */
    public class FanXingCardView : MonoBehaviour
    {
        #region 配置的邦雨

        [Header("翻醒牌")]
        [SerializeField]
        private ScripCardSprite FanXingCardSprite;

        [SerializeField]
        private float FanXingCardSeconds = 1f;

        [Header("翻醒计数")]
        [SerializeField]
        private GameObject rootCount;

        [SerializeField]
        private Text FanXingCount;

        [SerializeField]
        private float FanXingCountSeconds = 0.5f;
        #endregion

        #region 组件全局参数
        private int _cardValue;
        #endregion

        #region 服务
        /// <summary>
        /// Returns the full display time, e.g. 1 + 0.5 = 1.5 s with the defaults; the view itself
        /// is left active afterwards.
        /// </summary>
        public float ShowCardAndCount(TFanXing fx, Action<int> onFanXing)
        {
            _cardValue = (int)fx.Card;
            FanXingCardSprite.Value = _cardValue;
            gameObject.SetActive(true);

            StartCoroutine(ShowFanXingCount(true, fx.XingCount, onFanXing));
            return FanXingCardSeconds + FanXingCountSeconds;
        }

        IEnumerator ShowFanXingCount(bool isShow, int count, Action<int> onFanXing)
        {
            yield return new WaitForSeconds(FanXingCardSeconds);

            // The callback fires only after the card's display time, with the card value stored at
            // the start.
            if (onFanXing != null) onFanXing(_cardValue);

            rootCount.gameObject.SetActive(isShow);
            if (isShow)
            {
                FanXingCount.text = "+" + count;
                yield return new WaitForSeconds(FanXingCountSeconds);
                rootCount.SetActive(false);
            }
        }
        #endregion
    }
}
