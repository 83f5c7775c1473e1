/*
 * Shows queued broadcast messages as a scrolling marquee. Each incoming model is queued, and if no
 * run is active a coroutine starts that plays the intro animation, scrolls every queued message in
 * order, plays the outro and hides the object. The coroutine is hosted on the app controller so
 * deactivating this object does not stop it. isRunning stops UpdateModel from starting a second
 * run while one is active.
 */
using System.Collections;
using System.Collections.Generic;
using Components.UIAnimation;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Components.ServerEvent
{
    public class BroadcastView : ModelingViewInTime<BroadcastView.Model>
    {
        [System.Serializable]
        public class Model
        {
            public string message;
            public int cycleCount = 1;
        }

        [SerializeField]
        private UIAnimationInOutPlaylist uiAnim;

        [SerializeField]
        private RectTransform viewPort;

        [SerializeField]
        private Text broadcastText;

        [SerializeField]
        private float moveInViewPortDuration = 3f;

        [SerializeField]
        private float nextLoopDelay = 0.5f;

        private RectTransform broadcastTextRectT;

        void Awake()
        {
            broadcastTextRectT = broadcastText.GetComponent<RectTransform>();
            broadcastText.gameObject.SetActive(false);
            uiAnim.ResetToStartStateIN();
        }

        Queue<Model> broadcastModelQueue = new Queue<Model>();
        bool isRunning = false;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            broadcastModelQueue.Enqueue(model);

            if (!isRunning)
            {
                Common.AppController.Instance.StartCoroutine(RunMargueeCo());
            }
        }

        IEnumerator RunMargueeCo()
        {
            isRunning = true;
            gameObject.SetActive(true);

            // play sound:
            Components.Prop.PropAudioSourceMgr.FindInstance.PlayBroadcastClip();

            // STEP01: play animation
            yield return WaitForTeenFinish(uiAnim.PlayIn().tween);

            // STEP02: play broadcast marquee

            while (broadcastModelQueue.Count > 0)
            {
                // The message is peeked rather than dequeued so the queue stays non-empty while it
                // plays. Messages added during the loop are picked up by this same run.
                var targetModel = broadcastModelQueue.Peek();
                var teen = RunMarquee(targetModel.message, targetModel.cycleCount);

                yield return WaitForTeenFinish(teen);

                broadcastModelQueue.Dequeue();
            }

            yield return WaitForTeenFinish(uiAnim.PlayOut().tween);
            gameObject.SetActive(false);
            isRunning = false;

            // Messages that arrived during the outro, while isRunning was still true and nothing
            // was started for them, get a new run here.
            if (broadcastModelQueue.Count > 0)
            {
                Common.AppController.Instance.StartCoroutine(RunMargueeCo());
            }
        }

        IEnumerator WaitForTeenFinish(Tween teen)
        {
            // Polls once per frame until the tween stops playing, whether it completed or was
            // killed.
            while (teen.IsPlaying())
            {
                yield return null;
            }
        }

        Tween RunMarquee(string message, int cycleCount)
        {
            broadcastText.text = message;
            broadcastText.gameObject.SetActive(true);
        
            var viewPortWidth = viewPort.sizeDelta.x;
            var fromPos = viewPortWidth; // start at right edge from view port
            var endPos = -broadcastText.preferredWidth;// reverse to negative value of its width

            // reset broadcast message text to starting position (right edge of view port)
            var startPos = broadcastTextRectT.anchoredPosition.WithNewX(fromPos);
            broadcastTextRectT.anchoredPosition = startPos;

            // The duration scales with total travel so the scroll speed stays fixed. For example,
            // a 600-wide viewport, 300-wide text and 3 s give 900 / 600 = 1.5, so the scroll takes
            // 4.5 s at 200 units per second.
            var speed = Mathf.Abs(endPos - fromPos) / viewPortWidth;
            var interval = speed * moveInViewPortDuration;

            var teen = DOTween.Sequence();


            // Each loop scrolls the text, waits nextLoopDelay, then snaps it back to the start,
            // repeated cycleCount times.
            teen.Append(broadcastTextRectT.DOAnchorPosX(endPos, interval).SetEase(Ease.Linear))
                .AppendInterval(nextLoopDelay)
                .AppendCallback(() => 
                {
                    broadcastTextRectT.anchoredPosition = startPos;
                })
                .SetLoops(cycleCount);

            return teen;
        }
    }
}
