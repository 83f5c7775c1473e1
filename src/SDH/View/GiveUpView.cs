/*
 * Manages the give-up button and the give-up effect. Each model first clears the button's
 * listeners. A given-up model hides the button, plays the voice, music and fade effect, and
 * reports the effect's length. Otherwise the button shows only when giving up is allowed, and is
 * wired to the latest model's callback.
 */
using System;

namespace SDH.View
{
    using Components;
    using Components.Game;

    using UnityEngine;
    using UnityEngine.UI;
    using GameBase;
    using Components.Effects;
    using UnityEngine.Test;

    public class GiveUpView : ModelingViewInTime<GiveUpView.Model>
    {
        [SerializeField]
        Button _btnGiveUp;

        [SerializeField]
        FadeInOutEffect _giveUpFx;

        [SerializeField]
        float _fxShowDuration;

        [TestModel]
        public Model testModel;

        [EventQueueMessage("", "game.sdh.view")]
        [Serializable]
        public class Model
        {
            public bool canGiveUp;
            public bool isGivenUp;
            public PlayerVoiceInfo voice;
            public Action onGiveUp;
        }

        private void Awake()
        {
            ToggleGiveUpButton(false);
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // Reset so only the give-up effect's duration is reported. Otherwise the result is 0.
            timeTaken = 0f;
            if (model.isGivenUp)
            {
                ToggleGiveUpButton(false);
                SDHAudioSourceMgr.Instance.PlayGiveUp(model.voice);
                SDHAudioSourceMgr.Instance.PlayGiveUpBgm();
                timeTaken += PlayGiveUpAnim();
            }
            else
            {
                ToggleGiveUpButton(model.canGiveUp);
                if (model.canGiveUp)
                {
                    // Added after ToggleGiveUpButton removed every listener, so only this model's
                    // callback can fire.
                    _btnGiveUp.onClick.AddListener(() => {
                        model.onGiveUp?.Invoke();
                    });
                }
            }
        }

        /// <summary>
        /// Listeners are always cleared, even when the button is being shown, so handlers from
        /// earlier models never pile up.
        /// </summary>
        void ToggleGiveUpButton(bool canGiveUp)
        {
            _btnGiveUp.onClick.RemoveAllListeners();
            _btnGiveUp.gameObject.SetActive(canGiveUp);
        }

        /// <returns>动画时长</returns>
        float PlayGiveUpAnim() {
            float tw;
            // The effect reports its full length through the out parameter.
            _giveUpFx.FadeInOut(_fxShowDuration, out tw);
            return tw;
        }
    }
}
