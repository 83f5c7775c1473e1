/*
 * Asks whether to take the haidi. For any seat other than TSeatType.ST it only starts that seat's
 * global countdown. For TSeatType.ST it opens a yes/no box that times out and passes the answer to
 * the model's callback.
 */
using System;
using Components;
using Components.CountDown;
using GameBase;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace CSMJ.Room
{
    public class HaiDiView : ModelingViewInTime<HaiDiView.Model>
    {
        public struct Model
        {
            public TSeatType seat;
            public float countdownMs;
            public Action<bool> callback;
        }

        private Action<bool> callback;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            TSeatType s = model.seat;

            if (s != TSeatType.ST)
            {
                SingletonSceneMonoBehaviour<GlobalCountdownManager>.CurrentInstance.Countdown(s, model.countdownMs);
            }
            else
            {
                // The box takes seconds while the model holds milliseconds, so 8000 ms becomes an
                // 8 second timeout. The countdown branch passes milliseconds unchanged.
                ConfirmationBox.ShowMessageWithTimeout(
                                  "是否要海底?",
                                  delegate(bool result, object context)
                                  {
                                      model.callback(result);
                                  },
                                  "是",
                                  "否",
                                  model.countdownMs/1000,
                                  false);
            }

            callback = model.callback;

        }
    }
}
