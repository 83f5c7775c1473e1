/*
 * Slides a RectTransform by offsets relative to the anchored position captured at its first
 * snapshot. Start and end are that position plus startOffset and endOffset respectively.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Components.UIAnimation {
    [Serializable]
    public class UISlideAnimation : UITransformAnimation {
        public Vector2 startOffset = Vector2.zero;
        public Vector2 endOffset   = Vector2.zero;

        private Vector2 _rawPosition;

        /// <summary>
        /// E.g. a captured position of (200, 0) and a startOffset of (-300, 0) start the slide at
        /// (-100, 0). If no snapshot was taken, the captured position stays zero and the offsets
        /// act as absolute positions.
        /// </summary>
        private Vector2 startPos => _rawPosition + startOffset;

        private Vector2 endPos => _rawPosition + endOffset;

        protected override void SnapshotRawData() {
            base.SnapshotRawData();
            _rawPosition = _rectTransform.anchoredPosition;
        }

        public override void ResetToStartState() {
            _rectTransform.anchoredPosition = startPos;
        }

        protected override Tween GetTween() {
            return _rectTransform.DOAnchorPos(endPos, duration)
                                 .OnKill(() => {
                                     _rectTransform.anchoredPosition =
                                         endPos;
                                     if (_showDebugInfo) {
                                         PrettyLog.Log("UIAnim {0} is killed",
                                             id);
                                     }
                                 });
        }
    }
}
