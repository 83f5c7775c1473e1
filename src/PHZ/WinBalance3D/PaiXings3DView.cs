/*
 * Plays the win presentation. The camera shot toward the winning seat runs to its end. Then that
 * seat's PaiXingView lays out the hand groups, and the coroutine waits for its animation time.
 * Reset stops the sequence and clears every view and the camera.
 */
using Components;
using Components.Card;
using Components.WinBalance3D;
using Components.WinBalance3D.CardMoving;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameBase;

namespace PHZ.WinBalance3D
{
    [Serializable]
    public class PaiXing
    {
        public List<ScripCardType.TScripCardNo> cards;
        public PaiXing(List<ScripCardType.TScripCardNo> cards)
        {
            // Keeps the given list itself, not a copy.
            this.cards = cards;
        }
    }

    public class PaiXings3DView : ModelingViewInTime<PaiXings3DView.Model>
    {
        [Serializable]
        public class Model
        {
            public TSeatType winSeat;
            public List<PaiXing> paiXings;
        }

        public List<PaiXingView> paiXingViews;
        public EpicCamera epicCamera;

        /// <summary>
        /// Starts the sequence without changing timeTaken.
        /// </summary>
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            StartCoroutine(ShowWinBalance(model));
        }

        public IEnumerator ShowWinBalance(Model model)
        {
            yield return StartCoroutine(ShowCameraMove(model));
            yield return StartCoroutine(ShowPaiXing(model));
        }

        public IEnumerator ShowCameraMove(Model model)
        {
            yield return StartCoroutine(epicCamera.PlayEpicShot(model.winSeat));
        }

        public IEnumerator ShowPaiXing(Model model)
        {
            // The seat enum value is used as the list index, so paiXingViews must be ordered by
            // seat.
            float waitTime = paiXingViews[(int)model.winSeat].UpdateView(model.paiXings);
            yield return new WaitForSeconds(waitTime);
        }

        [Cheers.ClickMe("Reset")]
        public void Reset()
        {
            StopAllCoroutines();

            foreach (var v in paiXingViews)
            {
                v.Clear();
            }
            epicCamera.ResetShot();
        }
    }
}
