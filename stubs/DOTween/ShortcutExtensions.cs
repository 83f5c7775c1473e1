// Stand-in for DOTween (DG.Tweening.ShortcutExtensions, DOTweenModuleUI's RectTransform part): the DO... shortcuts on
// Transform and RectTransform that the files call, each a tween of one property with the component as its target.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        internal static Tweener Axis(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => DOTween.To(getter, setter, endValue, duration).SetTarget(target);

        // Transform: position

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target);

        /// <summary>
        /// The snapping argument is ignored here and in every shortcut of this stub that takes it,
        /// unlike DOTween, where true rounds each tweened value to a whole number.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Axis(target, () => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Axis(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Axis(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Axis(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);

        // Transform: scale

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => Axis(target, () => target.localScale.x, x => { var s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration);

        // Transform: rotation (Euler angles blended on the shortest way in RotateMode.Fast, as DOTween does)

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => DOTween.Make<Quaternion, Quaternion, NoOptions>(() => target.rotation, x => target.rotation = x, endValue, duration, Quaternion.SlerpUnclamped).SetTarget(target);

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => DOTween.Make<Quaternion, Quaternion, NoOptions>(() => target.localRotation, x => target.localRotation = x, endValue, duration, Quaternion.SlerpUnclamped).SetTarget(target);

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter,
            Vector3 endValue, float duration, RotateMode mode)
        {
            var t = DOTween.Make<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration, Vector3.LerpUnclamped);
            t.toT2 = q => q.eulerAngles;
            t.toT1 = Quaternion.Euler;
            t.plugOptions.rotateMode = mode;
            t.onStartup = () =>
            {
                // In this stub both axis-add modes just add endValue to the starting Euler angles,
                // unlike DOTween, which turns the target by the added rotation around world or
                // local axes.
                if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) { t.endValue = t.startValue + endValue; return; }
                if (mode != RotateMode.Fast) return;
                var d = endValue - t.startValue;
                t.endValue = t.startValue + new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
            };
            t.SetTarget(target);
            return t;
        }

        static float Wrap(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            else if (angle < -180f) angle += 360f;
            return angle;
        }

        // Transform: jump (a straight move with numJumps arcs of height jumpPower on top)

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var start = Vector3.zero;
            var move = DOTween.To(k => target.position = Vector3.LerpUnclamped(start, endValue, k) + Vector3.up * Arc(k, jumpPower, numJumps), 0f, 1f, duration);
            ((TweenerCore<float, float, FloatOptions>)move).onStartup = () => start = target.position;
            return DOTween.Sequence().Append(move.SetTarget(target)).SetTarget(target);
        }

        internal static float Arc(float k, float power, int numJumps)
        {
            if (numJumps < 1) numJumps = 1;
            // Each hop here is the arch of a sine wave, unlike DOTween, whose hops rise and fall
            // by eased relative tweens that loop as a yoyo. For example, k 0.25 with one jump
            // gives power times sin(π/4), about 0.71 of the full height.
            return power * Mathf.Abs(Mathf.Sin(k * numJumps * Mathf.PI));
        }

        // Kill

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    public static partial class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration).SetTarget(target);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => ShortcutExtensions.Axis(target, () => target.anchoredPosition.x, x => { var p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => ShortcutExtensions.Axis(target, () => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.anchorMax, x => target.anchorMax = x, endValue, duration).SetTarget(target);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration).SetTarget(target);

        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var start = Vector2.zero;
            var move = DOTween.To(k => target.anchoredPosition = Vector2.LerpUnclamped(start, endValue, k) + Vector2.up * ShortcutExtensions.Arc(k, jumpPower, numJumps), 0f, 1f, duration);
            ((TweenerCore<float, float, FloatOptions>)move).onStartup = () => start = target.anchoredPosition;
            return DOTween.Sequence().Append(move.SetTarget(target)).SetTarget(target);
        }
    }
}
