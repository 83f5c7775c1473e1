/*
 * Plays the xia yu effect for the winner and amounts; the call returns a delay. After that delay a
 * coroutine plays the bomb tax effect if tax is positive. The reported time is the delay, plus the
 * manager's money display time when there is tax; for example, a 2 s delay and 1.5 s display give
 * 3.5 s.
 */
using System.Collections;
using GameBase;
using PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer;
using UnityEngine;
using UnityEngine.UI;

namespace PDK
{
    public class XiaYuEffectView : Components.ModelingViewInTime<XiaYuEffectView.Model>
    {
        [SerializeField] private EffectsMgr m_EffectsMgr;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            float delayShowTime = m_EffectsMgr.playXiaYuEffect(model.stWinner, model.winMoney);

            StartCoroutine(doXiaYu(model.tax, delayShowTime));

            // Assigns rather than adds, replacing any time already in timeTaken.
            if (model.tax > 0)
            {
                timeTaken = delayShowTime + m_EffectsMgr.MoneyShowingTimeSec;
            }
            else
            {
                timeTaken = delayShowTime;
            }
        }

        private IEnumerator doXiaYu(int tax, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            // With tax 0 or below the coroutine only waits and plays nothing.
            if (tax > 0)
            {
                m_EffectsMgr.playBombTaxEffect(tax);

            }

        }

        [GameBase.EventQueueMessage("", "game", Channel = "game.pdk")]
        public class Model
        {
            public TSeatType stWinner;
            public long[] winMoney;
            public int tax;
        }
    }
}
