/*
 * Scales a RectTransform in x and y from startScale to endScale. The current z scale is passed
 * through in both the reset and the tween.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Components.UIAnimation {
    [Serializable]
    public class UIScaleAnimation : UITransformAnimation {
        public Vector2 startScale = Vector2.one;
        public Vector2 endScale = Vector2.one;

        public override void ResetToStartState() {
            _rectTransform.localScale =
                startScale.ToVector3(_rectTransform.localScale.z);
        }

        protected override Tween GetTween() {
            return _rectTransform.DOScale(
                endScale.ToVector3(_rectTransform.localScale.z), duration);
        }
    }
}
