/*
 * Drives the 3D hand reveal. A camera shot on the winning seat plays first, and then that seat's
 * hand is laid out in the matching DDZPaiXingView, with paiXingViews indexed by the seat cast to
 * int. UpdateModel runs both steps in order. DDZBalanceFirstView calls ShowCameraMove and
 * ShowPaiXing separately, between its own steps.
 */
using System.Collections;
using System.Collections.Generic;
using ChinesePokerAI;
using Components;
using Components.Attributes;
using Components.Card;
using Components.WinBalance3D;
using GameBase;
using NCGZ.View;
using UnityEngine;

namespace DDZ.View
{
    public class DDZPaiXings3DView : ModelingViewInTime<DDZPaiXings3DView.Model>
    {
        [System.Serializable]
        public class Model{
            public TSeatType winSeat;
            public List<TCardNo> cards;
        }
        public List<DDZPaiXingView> paiXingViews;
        public EpicCamera epicCamera;
        [AllowNone]
        public CardCounter cardCounter;
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // Starts the coroutine without stopping earlier ones. Only Reset stops them.
            StartCoroutine(ShowWinBalance(model));
        }

        public IEnumerator ShowWinBalance(Model model)
        {
            yield return StartCoroutine(ShowCameraMove(model.winSeat));
            yield return StartCoroutine(ShowPaiXing(model.winSeat, model.cards));
        }

        public IEnumerator ShowCameraMove(TSeatType seat)
        {
            yield return StartCoroutine(epicCamera.PlayEpicShot(seat));
        }
        
        public IEnumerator ShowPaiXing(TSeatType seat, List<TCardNo> cards)
        {
            // The seat must be a valid index into paiXingViews. The wait lasts as long as the
            // animation time that UpdateView returns.
            var key = paiXingViews[(int) seat].UpdateView(cards);
            yield return new WaitForSeconds(key);
        }
        
        /// <summary>
        /// Stops coroutines, clears every seat's hand and resets the camera shot. cardCounter is
        /// optional.
        /// </summary>
        [Cheers.ClickMe("Reset")]
        public void Reset()
        {
            StopAllCoroutines();
            foreach (var paiXingView in paiXingViews)
            {
                paiXingView.Clear();
            }
            
            epicCamera.ResetShot();
            if (cardCounter != null)
            {
                cardCounter.Clear();
            }
        }
    }
}
