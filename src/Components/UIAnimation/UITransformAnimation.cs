/*
 * Base for animations that move or resize a RectTransform. It is supported only when the target's
 * transform is a RectTransform, and it caches that cast.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UIAnimation {
    /// <summary>
    /// 此动画需要RectTransform组件
    /// </summary>
    [Serializable]
    public abstract class UITransformAnimation : UIAnimationBase {
        protected RectTransform _rectTransform;

        protected override bool InitComponents() {
            if (_rectTransform == null && gameObject != null) {
                _rectTransform = gameObject.transform as RectTransform;
            }

            return _rectTransform != null;
        }
    }
}
