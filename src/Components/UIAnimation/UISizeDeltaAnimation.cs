/*
 * Tweens RectTransform.sizeDelta from startSizeDelta to endSizeDelta. Both default to 100 by 100,
 * so the defaults produce no change.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Components.UIAnimation {
    // RectTransform.sizedeltas
    [Serializable]
    public class UISizeDeltaAnimation : UITransformAnimation {
        public Vector2 startSizeDelta = Vector2.one * 100;
        public Vector2 endSizeDelta = Vector2.one * 100;

        public override void ResetToStartState() {
            _rectTransform.sizeDelta = startSizeDelta;
        }

        protected override Tween GetTween() {
            return _rectTransform.DOSizeDelta(endSizeDelta, duration);
        }
    }
}
