using System;
using System.Collections;
using ChinesePokerAI;
using GameBase;
using UnityEngine;
using UnityEngine.UI;

namespace PDK
{
    /// <summary>
    /// The table effects of a PDK room, each an object switched on and off by view seat: the
    /// money shower (xia yu) over the winner with the money shown after a delay, the bomb tax,
    /// the bao pai mark, and the card combination effects. A seat or combination without an
    /// object shows nothing.
    /// </summary>
    public class EffectsMgr : MonoBehaviour
    {
        [Serializable]
        public class CombEffect
        {
            public TCardCombination comb;
            public GameObject[] seatEffects;
            public float duration = 1f;
        }

        [SerializeField] private GameObject[] winEffects;
        [SerializeField] private Text[] winMoneyTexts;
        [SerializeField] private float xiaYuDelaySec = 1f;
        [SerializeField] private GameObject[] dishiEffects;
        [SerializeField] private GameObject bombTaxEffect;
        [SerializeField] private Text bombTaxText;
        [SerializeField] private GameObject[] baoPaiEffects;
        [SerializeField] private CombEffect[] combEffects;
        [SerializeField] private CombEffect bombExplodedEffect;

        /// <summary>
        /// How long the money (and the bomb tax) stays shown.
        /// </summary>
        public float MoneyShowingTimeSec = 2f;

        /// <summary>
        /// Starts the money shower over the winner; each seat's money (by view seat) shows after
        /// the returned delay, for MoneyShowingTimeSec.
        /// </summary>
        public float playXiaYuEffect(TSeatType stWinner, long[] winMoney)
        {
            SetSeatActive(winEffects, stWinner, true);
            if (winMoney != null && winMoneyTexts != null)
            {
                for (int i = 0; i < winMoney.Length && i < winMoneyTexts.Length; i++)
                {
                    var text = winMoneyTexts[i];
                    if (text == null)
                    {
                        continue;
                    }
                    text.text = (winMoney[i] > 0 ? "+" : "") + winMoney[i];
                    StartCoroutine(ShowFor(text.gameObject, xiaYuDelaySec, MoneyShowingTimeSec));
                }
            }
            return xiaYuDelaySec;
        }

        public void playBombTaxEffect(int tax)
        {
            if (bombTaxText != null)
            {
                bombTaxText.text = "-" + tax;
            }
            if (bombTaxEffect != null)
            {
                StartCoroutine(ShowFor(bombTaxEffect, 0, MoneyShowingTimeSec));
            }
        }

        public void playBaoPaiEffect(TSeatType stBaoPaiPlayer)
        {
            SetSeatActive(baoPaiEffects, stBaoPaiPlayer, true);
        }

        public void clearWinEffect()
        {
            SetAllActive(winEffects, false);
            SetAllActive(baoPaiEffects, false);
        }

        public void clearDishiEffect()
        {
            SetAllActive(dishiEffects, false);
        }

        /// <summary>
        /// Shows the effect of the combination (the bomb-exploded one when a bomb went off) at the
        /// seat; callback runs when it has played, also when there is none to play.
        /// </summary>
        public void playCardsCombEffect(TCardCombination comb, TCardNo[] cardNos, TSeatType seat, bool isBombExploded, Action callback)
        {
            var effect = isBombExploded && bombExplodedEffect != null ? bombExplodedEffect : FindCombEffect(comb);
            var go = effect == null ? null : SeatObject(effect.seatEffects, seat);
            if (go == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            StartCoroutine(PlayComb(go, effect.duration, callback));
        }

        private CombEffect FindCombEffect(TCardCombination comb)
        {
            if (combEffects == null)
            {
                return null;
            }
            foreach (var e in combEffects)
            {
                if (e != null && e.comb == comb)
                {
                    return e;
                }
            }
            return null;
        }

        private IEnumerator PlayComb(GameObject go, float duration, Action callback)
        {
            go.SetActive(false);
            go.SetActive(true);
            yield return new WaitForSeconds(duration);
            go.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        }

        private static IEnumerator ShowFor(GameObject go, float delay, float duration)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            go.SetActive(true);
            yield return new WaitForSeconds(duration);
            go.SetActive(false);
        }

        private static GameObject SeatObject(GameObject[] objects, TSeatType seat)
        {
            int i = (int)seat;
            return objects != null && i >= 0 && i < objects.Length ? objects[i] : null;
        }

        private static void SetSeatActive(GameObject[] objects, TSeatType seat, bool active)
        {
            var go = SeatObject(objects, seat);
            if (go != null)
            {
                go.SetActive(active);
            }
        }

        private static void SetAllActive(GameObject[] objects, bool active)
        {
            if (objects == null)
            {
                return;
            }
            foreach (var go in objects)
            {
                if (go != null)
                {
                    go.SetActive(active);
                }
            }
        }
    }
}
