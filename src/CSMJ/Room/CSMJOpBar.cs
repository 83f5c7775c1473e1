/*
 * Adds an optional gang tip to the operation bar. The tip fades in over one second when the bar
 * opens with a gang choice and fades out over one second when the bar hides.
 */
using System;
using Components;
using Components.Attributes;
using DG.Tweening;
using Mahjong;
using UnityEngine;

namespace CSMJ.Room
{
    // ST- 四川麻将的操作栏
    public class CSMJOpBar : MahjongOpBar
    {
        [AllowNone][SerializeField]
        private GameObject _gangTip;

        private CanvasRenderer _gangTipRenderer;

        /// <summary>
        /// Caches the tip's CanvasRenderer on first use. It stays null while no tip object is
        /// assigned, so every caller checks it before fading.
        /// </summary>
        private CanvasRenderer GangTipRenderer
        {
            get
            {
                if (_gangTipRenderer == null && _gangTip != null)
                {
                    _gangTipRenderer = _gangTip.GetComponent<CanvasRenderer>();
                }
                return _gangTipRenderer;
            }
        }
        
        void Start()
        {
            // Starts the tip fully transparent, so it only appears after a gang offer.
            if (GangTipRenderer != null)
            {
                GangTipRenderer.SetAlpha(0f);
            }
        }

        public override void ShowOperation(float time, bool timeoutStillShow, bool eat, bool peng, bool gang, bool bu,
            bool win, bool cancel, Action opBarCloseCallback)
        {
            base.ShowOperation(time, timeoutStillShow, eat, peng, gang, bu, win, cancel, opBarCloseCallback);

            if (gang && GangTipRenderer != null)
            {
                DOTween.To(() => GangTipRenderer.GetAlpha(), (a) => GangTipRenderer.SetAlpha(a), 1, 1);
            }
        }

        public override void HideOperationBar()
        {
            // The fade-out starts before the base hide runs, and it tweens from whatever alpha the
            // tip currently has.
            if (GangTipRenderer)
            {
                DOTween.To(() => GangTipRenderer.GetAlpha(), (a) => GangTipRenderer.SetAlpha(a), 0, 1);
            }

            base.HideOperationBar();
        }
    }
}
