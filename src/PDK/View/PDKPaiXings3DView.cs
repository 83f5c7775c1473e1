/*
 * Plays the winner's card reveal. ShowCameraMove waits for the epic camera shot on the winning
 * seat. ShowPaiXing then lays the cards out on that seat's PDKPaiXingView and waits for the
 * returned time. BalanceFirstView runs the two steps itself, while UpdateModel runs both through
 * ShowWinBalance. Reset stops the coroutines and clears every seat view, the camera shot and the
 * optional card counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cheers;
using ChinesePokerAI;
using Common;
using Common.GameModel;
using Common.GameView.Paixings;
using Components;
using Components.Attributes;
using Components.Card;
using Components.PlayerInfo;
using Components.UI;
using Components.WinBalance3D;
using GameBase;
using UnityEngine;

namespace PDK.View
{
    public class PDKPaiXings3DView : ModelingViewInTime<PDKPaiXings3DView.Model>
    {
        [Serializable]
        public class Model
        {
            public List<TCardNo> cards;
            public TSeatType winSeat;
        }

        public List<PDKPaiXingView> paiXingViews;
        public EpicCamera epicCamera;
        [AllowNone]
        public NCGZ.View.CardCounter cardCounter;
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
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
            // paiXingViews is indexed by seat value, so it needs one entry per seat in TSeatType
            // order.
            float delay = paiXingViews[(int)seat].UpdateView(cards);            
            yield return new WaitForSeconds(delay);
        }

        [ClickMe("Reset")]
        public void Reset()
        {
            StopAllCoroutines();
            foreach (var view in paiXingViews)
            {
                view.Clear();
            }
            epicCamera.ResetShot();
            // cardCounter may be left unassigned, so it is cleared only when set.
            if (cardCounter != null)
            {
                cardCounter.Clear();
            }
        }
    }
}
