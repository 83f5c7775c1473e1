/*
 * Base for animations that change opacity. It looks up and caches a Graphic and a CanvasGroup on
 * the target, and reports the animation supported when at least one exists.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UIAnimation {
    /// <summary>
    /// 此动画需要Graphic或CanvasGroup组件
    /// </summary>
    [Serializable]
    public abstract class UIAlphaAnimation : UIAnimationBase {
        protected Graphic _graphic;
        protected CanvasGroup _canvasGrp;

        /// <summary>
        /// Components already found are kept, so repeated Initialize calls only look up what is
        /// still missing.
        /// </summary>
        protected override bool InitComponents() {
            if (gameObject != null) {
                if (_graphic == null) {
                    _graphic = gameObject.GetComponent<Graphic>();
                }

                if (_canvasGrp == null) {
                    _canvasGrp = gameObject.GetComponent<CanvasGroup>();
                }
            }

            return _graphic != null || _canvasGrp != null;
        }
    }
}
