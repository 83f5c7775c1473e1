using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PHZ
{
    /*
     * 翻醒结果展示view：翻醒牌与各座位的翻醒输赢
     */
    public class FanXingView : MonoBehaviour
    {
        [SerializeField]
        private FanXingCardView fanXingCardView;

        /// <summary>
        /// One label per view seat for the bonus-card money.
        /// </summary>
        [SerializeField]
        private Text[] moneyTexts;

        [SerializeField]
        private float moneySeconds = 1f;

        /// <summary>
        /// Shows each bonus card in turn (none when fanXings is null, as the caller showed them),
        /// then every seat's money, waiting for each to be seen. money carries view seat indexes.
        /// </summary>
        public IEnumerator ShowFanXing(IList<TFanXing> fanXings, TFanXingMoney money, Action<int> onFanXing)
        {
            gameObject.SetActive(true);
            if (fanXings != null)
            {
                foreach (var fx in fanXings)
                {
                    yield return new WaitForSeconds(fanXingCardView.ShowCardAndCount(fx, onFanXing));
                }
            }
            if (money.datas != null)
            {
                foreach (var data in money.datas)
                {
                    if (data.SeatIndex < 0 || data.SeatIndex >= moneyTexts.Length)
                        continue;
                    var text = moneyTexts[data.SeatIndex];
                    // Gains get a "+"; losses keep their own minus sign.
                    text.text = data.Money > 0 ? "+" + data.Money : data.Money.ToString();
                    text.gameObject.SetActive(true);
                }
                yield return new WaitForSeconds(moneySeconds);
            }
        }

        public void Reset()
        {
            if (fanXingCardView != null)
                fanXingCardView.gameObject.SetActive(false);
            foreach (var text in moneyTexts)
            {
                text.text = "";
                text.gameObject.SetActive(false);
            }
        }
    }
}
