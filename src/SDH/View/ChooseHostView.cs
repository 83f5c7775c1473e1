/*
 * Opens or closes the host-choosing window from a model. A reset hides it through the effect
 * component, instantly for history, or deactivates the window when no effect is assigned, and
 * restores the countdown layout; otherwise it plays the choosing audio, shows the window with the
 * model's callback and switches the countdown to its choose-host layout.
 */
using System;
using ChinesePokerAI.SDH;
using Components;
using Components.CountDown;
using GameBase;
using UnityEngine;

namespace SDH.View
{
    public class ChooseHostView : ModelingViewInTime<ChooseHostView.Model>
    {
        [Serializable]
        public struct Model
        {
            public bool reset;
            public bool isHistory;
            public Action<TCardHostType> onChooseHost;
        }

        [SerializeField]
        private ChooseHostWindow _window;
        [SerializeField]
        private ChooseHostWindowEffect _effects;

        CountDownLayoutChanger _countdownLayout
        {
            // May be null when no instance is current, hence the checks at each use.
            get { return SingletonSceneMonoBehaviour<CountDownLayoutChanger>.CurrentInstance; }
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (model.reset)
            {
                if (_countdownLayout != null) _countdownLayout.Reset();
                if (_effects != null)
                {
                    _effects.Hide(model.isHistory);
                }
                else
                {
                    _window.gameObject.SetActive(false);
                }
            }
            else
            {
                SDHAudioSourceMgr.Instance.PlayChoosingHost();
                _window.gameObject.SetActive(true);
                _window.SetCallback(model.onChooseHost);
                if (_effects != null)
                {
                    _effects.Show(model.isHistory);
                }
                if (_countdownLayout != null) _countdownLayout.ApplyChooseHostLayout();
            }
        }
    }
}
