/*
 * Flies a reward object to an anchor while scaling it to the anchor's world scale, then destroys
 * it and runs the callback. A trail effect is spawned as the reward's child, and the timeline
 * director plays after a fixed delay that does not depend on the flight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using System;
using Components.Attributes;

namespace Components.UI
{
    public class PlayerPanelReceiveEffect : MonoBehaviour
    {
        [SerializeField]
        private float flyDuration = 0.5f;

        [SerializeField]
        private float playTimelineDelay = 0.5f;

        [AllowNone]
        [SerializeField]
        private Transform anchor;

        [AllowNone]
        [SerializeField]
        private PlayableDirector director;

        [AllowNone]
        [SerializeField]
        private Transform trailEffPrefab;

        /// <summary>
        /// Only director is null-checked; anchor and trailEffPrefab are used here directly.
        /// </summary>
        public void Receive(Transform rewardTrans, Action onFinishReceive) {
            var trail = UnityEngine.Object.Instantiate(trailEffPrefab, rewardTrans);
            trail.localPosition = trailEffPrefab.localPosition;
            trail.gameObject.SetActive(true);

            // The anchor and the reward can sit under canvases with different cameras, so the
            // anchor position is taken to screen space with one camera and brought back with the
            // other, keeping the reward's own depth.
            var anchorScreenPos = anchor.GetRootCanvas().worldCamera.WorldToScreenPoint(anchor.position);
            var anchorWorldPos = rewardTrans.GetRootCanvas().worldCamera.ScreenToWorldPoint(anchorScreenPos);
            anchorWorldPos.z = rewardTrans.position.z;

            rewardTrans.DOMove(anchorWorldPos, flyDuration).OnComplete(() => {
                UnityEngine.Object.Destroy(rewardTrans.gameObject);
                onFinishReceive?.Invoke();
            });

            var rewardScale = rewardTrans.lossyScale;
            var anchorScale = anchor.lossyScale;
            // The target is the ratio of the world scales; for example, a reward at 2 and an
            // anchor at 1 give 0.5, which is tweened as the local scale.
            var destScale = new Vector3(anchorScale.x / rewardScale.x, anchorScale.y / rewardScale.y, anchorScale.z / rewardScale.z);
            rewardTrans.DOScale(destScale, flyDuration);
            DOTween.Sequence()
                .AppendInterval(playTimelineDelay)
                .AppendCallback(() => {
                    if (director != null) {
                        director.Play();
                    }
                });
        }
    }
}
