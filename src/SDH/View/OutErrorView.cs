/*
 * Shows or hides a per-seat error marker from a bool array. In 3D mode the markers are GameObjects
 * that are toggled and paired with a haptic pulse. Otherwise they are fade effects. Flags are read
 * in seat order and applied to the view slot that the optional mapper gives. One error sound plays
 * when any flag is set, and the model's delay is reported as the time taken.
 */
using System;

using UnityEngine;
using GameBase.EngineImport;
using Components.Effects;
using GameBase;
using Components.Avatar;
using Components;
using Components.UI;
using Common;
using PokerGames;
using Components.PlayerInfo;
using PokerGames.SDH.Room.View;
using UnityEngine.Test;
using MoreMountains.NiceVibrations;
using ExtUI.Animations;
using Components.Attributes;
using Components;


namespace SDH.View
{
    using Components.UI.VersusScreen;

    public class OutErrorView : ModelingViewInTime<OutErrorView.Model>
    {
        [SerializeField]
        FadeInOutEffect[] _effects;

        [SerializeField]
        bool is3D;

        [SerializeField]
        GameObject[] errorViews;

        [SerializeField]
        [AllowNone]
        AngleIndexMapper indexMapper;

        [TestModel]
        public Model testModel;

        [EventQueueMessage("", "game.sdh.view")]
        [Serializable]
        public class Model
        {
            public bool[] errors;
            public float delaySec;
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            var hasError = false;

            // The mode decides which array sets the seat count, and the other array is ignored.
            int count = is3D ? errorViews.Length : _effects.Length;
            for (int i = 0; i < count; i++)
            {
                // Without a mapper, the seat index is used as the view index.
                var index = indexMapper?[i] ?? i;
                // A null or short errors array counts as no error, so a model without flags hides
                // every marker.
                var isError = model.errors != null
                    && i < model.errors.Length
                    && i > -1
                    && model.errors[i];
                if (isError)
                {
                    hasError = true;
                }

                // Mapped indices out of range or pointing at empty slots are skipped, but their
                // flags still count toward hasError.
                if (isValid(index))
                {
                    Toggle(isError, index);
                }
            }

            if (hasError)
            {
                SDHAudioSourceMgr.Instance.PlayShuaiError();
            }
            timeTaken = model.delaySec;
        }

        bool isValid(int index)
        {
            if (index > -1)
            {
                return is3D
                    ? index < errorViews.Length && errorViews[index] != null
                    : index < _effects.Length && _effects[index] != null;
            }

            return false;
        }

        private void Toggle(bool show, int index)
        {
            if (is3D)
            {
                errorViews[index].SetActive(show);
                if (show)
                {
                    // Two heavy impacts, each paired with a timing value of 100.
                    MMVibrationManager.HapticPattern(
                        new int[] { 100, 100 },
                        new HapticTypes[] { HapticTypes.HeavyImpact, HapticTypes.HeavyImpact });
                }
                return;
            }

            var effect = _effects[index];
            // Returns early when the effect is already in the wanted state, so an active fade is
            // not restarted.
            if (effect.gameObject.activeSelf == show)
            {
                return;
            }

            if (show)
            {
                effect.FadeIn();
            }
            else
            {
                effect.FadeOut();
            }
        }
    }
}
