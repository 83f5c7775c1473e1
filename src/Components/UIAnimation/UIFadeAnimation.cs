/*
 * Fades opacity from startAlpha to endAlpha over duration. It uses the CanvasGroup when present
 * and otherwise the Graphic's color alpha. With both alphas at their default of 1, nothing visibly
 * changes.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Components.UIAnimation {
    [Serializable]
    public class UIFadeAnimation : UIAlphaAnimation {
        public float startAlpha = 1;
        public float endAlpha = 1;

        public override void ResetToStartState() {
            if (_canvasGrp != null) {
                _canvasGrp.alpha = this.startAlpha;
            }
            else {
                if (_graphic != null) {
                    var c = _graphic.color;
                    c.a = this.startAlpha;
                    _graphic.color = c;
                }
            }
        }

        protected override Tween GetTween() {
            // Stays null when neither component exists, though Initialize marks the step supported
            // only when one does.
            Tween t = null;
            if (_canvasGrp != null) {
                t = _canvasGrp.DOFade(endAlpha, duration);
            }
            else if (_graphic != null) {
                t = _graphic.DOFade(endAlpha, duration);
            }

            return t;
        }
    }
}
