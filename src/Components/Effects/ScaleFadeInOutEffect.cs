/*
 * Adds a scale animation to FadeInOutEffect: fading in shrinks or grows the target from inScale
 * back to its recorded scale, and fading out scales it to outScale.
 */
using DG.Tweening;
using UnityEngine;

namespace Components.Effects
{
    public class ScaleFadeInOutEffect : FadeInOutEffect
    {
        [Header("In Settings")]
        public Vector3 inScale = Vector3.one * 2f;

        public float inDuration = 0.5f;
        public Ease inEase;
        [Header("Out Settings")]
        public Vector3 outScale = Vector3.zero;

        public float outDuration = 0.5f;
        public Ease outEase;
        private Vector3 _endScale;
        private Color _endColor;

        /// <summary>
        /// Reports the longer of this scale time and the base class's value.
        /// </summary>
        public override float InDuration => Mathf.Max(inDuration, base.InDuration);
        public override float OutDuration => Mathf.Max(outDuration, base.OutDuration);

        protected override void InitializeInternal()
        {
            base.InitializeInternal();
            // The scale at initialization is the end point of every fade-in.
            _endScale = target.localScale;
        }

        protected override void OnFadeInStart()
        {
            // Jumps to inScale, twice the size by default, so In can animate back to the recorded
            // scale.
            target.localScale = inScale;
        }

        protected override Tween In()
        {
            return target.DOScale(_endScale, inDuration).SetEase(inEase);
        }

        protected override Tween Out()
        {
            return target.DOScale(outScale, outDuration).SetEase(outEase);
        }
    }
}
