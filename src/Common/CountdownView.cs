/*
 * Turns a model of per-seat expiry times into calls on the global countdown manager. UpdateModel
 * counts down the first seat whose expiry is still in the future. When no such seat is left, it
 * clears, stops, or shows a peace-mode countdown, as the model's flags say. The last model is kept
 * so that swapping the countdown GameObject can re-apply it.
 */
using System;
using Cheers;
using Components;
using Components.PlayerInfo;
using GameBase;
using System.Linq;
using Components.CountDown;
using UnityEngine;

namespace Common
{
    [EventQueueMessage("", "game.common")]
    [System.Serializable]
    public class CountdownModel
    {
        /// <summary>
        /// Absolute expiry times on the unscaledTime clock, indexed by seat number.
        /// </summary>
        public float[] expireTimeList;
        public string tip;
        public bool peaceMode;
        public float remainTimeWhenNotActiveSeat; //当所有座位都无倒计时时显示的剩余时间，-1则一直显示（代表其他未知原因导致的等待）
        public bool clearWhenNotActiveSeat = true;//当所有座位都无倒计时时是否自动消失
        public GameType gameType;

        public PlayerSeatModel SeatModel;


        public SeatTime GetActiveSeatAndTime()
        {
            // Returns the first seat in index order that has time left; with times [5, 20] at
            // unscaledTime 10, seat 0 gives -5 and is skipped, so seat 1 is returned with 10
            // seconds.
            for (var i = 0; i < expireTimeList.Length; i++)
            {
                var sec = expireTimeList[i] - UnityEngine.Time.unscaledTime;
                if (sec > 0)
                {
                    return new SeatTime((TSeatType)i, sec);
                }
            }

            return new SeatTime(TSeatType.stInvalid, -1);
        }

        public struct SeatTime
        {
            public TSeatType seat;
            public float seconds;
            public bool IsAllTimeOut { get { return this.seat < 0; } }
            public SeatTime(TSeatType st, float remainSeconds)
            {
                this.seat = st;
                this.seconds = remainSeconds;
            }

        }
    }

    public class CountdownView : ModelingViewInTime<CountdownModel>
    {
        [SerializeField] GlobalCountdownManager Mgr;

        private CountdownModel currentCountdownModel;

        [Header("调试")]
        [SerializeField] bool showDebugInfo;
        [SerializeField] float[] countdownTimes;
        [SerializeField] CountdownModel _testModel;

        protected override void UpdateModel(CountdownModel model, ref float timeTaken)
        {
            currentCountdownModel = model;

            var t = model.GetActiveSeatAndTime();
            if (t.IsAllTimeOut)
            {
                if (model.clearWhenNotActiveSeat)
                {
                    Mgr.Clear();
                }
                else
                {
                    // Stop halts the display without clearing it; a positive
                    // remainTimeWhenNotActiveSeat then restarts it in peace mode with no active
                    // seat.
                    this.Mgr.Stop();
                    if (model.remainTimeWhenNotActiveSeat > 0)
                    {
                        this.Mgr.SetPeace(true).SetSeatModel(model.SeatModel).Countdown(TSeatType.stInvalid, model.remainTimeWhenNotActiveSeat);
                    }
                }
            }
            else
            {
                this.Mgr.SetPeace(model.peaceMode).SetSeatModel(model.SeatModel).Countdown(t.seat, t.seconds);
            }
        }

        public void UpdateCountdownGameObject(GameObject countdownGameObj)
        {
            Mgr.UpdateCountdownGameObject(countdownGameObj);
            if (currentCountdownModel != null)
            {
                UpdateModel(currentCountdownModel);
            }
        }

        [ClickMe]
        private void RunTest()
        {
            // Turns the inspector offsets into absolute expiry times; offsets [0, 15] at time 100
            // give [100, 115], and seat 0, with 0 seconds left, counts as expired.
            _testModel.expireTimeList = countdownTimes.Select(x=> UnityEngine.Time.unscaledTime + x).ToArray();
            UpdateModel(_testModel);
        }
    }
}
