/*
 * Animation step that needs no components, so it is supported on any object. It resets nothing and
 * provides no tween of its own.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Components.UIAnimation {
    [Serializable]
    public class UIAnimationInterval : UIAnimationBase {
        protected override bool InitComponents() {
            return true;
        }

        public override void ResetToStartState() { }

        protected override Tween GetTween() {
            return null;
        }
    }
}
