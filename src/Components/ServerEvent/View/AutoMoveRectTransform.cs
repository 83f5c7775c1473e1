/*
 * Scrolls a RectTransform horizontally when it is wider than its visible range. It loops forever:
 * reset to x = 0, pause, slide linearly left by the overflow, pause again. Killing the tween,
 * through Stop or a restart, puts the target back at x = 0. StartMoveX returns the length of one
 * loop in seconds, or 0 when the content fits.
 */
using Cheers;
using DG.Tweening;
using UnityEngine;

namespace Components.ServerEvent.View
{
    public class AutoMoveRectTransform : MonoBehaviour
    {
        [SerializeField] RectTransform validRange;
        [SerializeField] RectTransform target;
        [SerializeField] float startPauseSeconds = 0.3f;
        [SerializeField] float stopPauseSeconds = 0.3f;
        [SerializeField] float timePerUnit = 0.02f;

        [ClickMe]
        public float StartMoveX()
        {
            // Tweens are tagged with this component as their id, so a restart first clears the
            // earlier loop.
            DOTween.Kill(this, false);
            int start = 0;
            // This value is negative when the target is wider than the range. For example, a range
            // of 200 and a target of 300 give -100, and with 0.02 per unit that is a 2-second
            // slide, so the method returns 0.3 + 2 + 0.3 = 2.6.
            var xMove = validRange.sizeDelta.x - target.sizeDelta.x;
            if (xMove >= 0)
            {
                SetNewPosX();
                return 0;
            }

            var duration = Mathf.Abs(xMove - start) * timePerUnit;

            void SetNewPosX() =>
                target.anchoredPosition = target.anchoredPosition.WithNewX(start);

            // The same reset runs at the start of every loop and on kill, so the target never
            // stays left mid-scroll.
            var onKill = new TweenCallback(SetNewPosX);
            DOTween
                .Sequence()
                .SetId(this)
                .AppendCallback(onKill)
                .AppendInterval(startPauseSeconds)
                .Append(target.DOAnchorPosX(xMove, duration).SetEase(Ease.Linear))
                .AppendInterval(stopPauseSeconds)
                .SetLoops(-1)
                .onKill = onKill;

            return startPauseSeconds + duration + stopPauseSeconds;
        }

        [ClickMe]
        public void Stop()
        {
            DOTween.Kill(this);
        }
    }
}
