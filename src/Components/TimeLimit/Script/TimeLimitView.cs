/*
 * Cycles through a list of titled deadlines, showing one at a time with its countdown and a
 * background colour based on time left. UpdateView stores the list and starts a coroutine that
 * shows each entry for turnToNextTime seconds. The coroutine drops entries whose deadline has
 * passed and hides the view once none remain, while a one-second timer refreshes the text in
 * between. The coroutine and the timer share _model and _showIndex, and Reset stops both before
 * each visibility change.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using Cheers;
using Components.TimeTool;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Components.TimeLimit.Script
{
    public class TimeLimitView : ModelingView<TimeLimitView.Model[]>
    {
        public class Model
        {
            public string Title;

            /// <summary>
            /// Compared in milliseconds with App.database.NowMsInPropSvr.
            /// </summary>
            public long DeadlineTimeStamp;
        }

        [SerializeField]
        private Components.UI.FlagView title;

        [SerializeField]
        private Components.UI.FlagView time;

        [SerializeField]
        private float turnToNextTime;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private AnimationClip appearClip;

        [SerializeField]
        private AnimationClip disappearClip;

        [SerializeField]
        private Image bg;

        [SerializeField]
        private Color[] colors;

        [SerializeField]
        private float alertDuration = 0.5f;

        Model[] _model;

        int _showIndex;

        IDisposable _timerDisposable;

        Tweener _colorTweener;

        StringBuilder _sb = new StringBuilder();

        /// <summary>
        /// Stops the coroutine, the per-second timer and any flashing, and restarts from the first
        /// entry. Unity also calls a method with this name when the component is reset in the
        /// editor.
        /// </summary>
        private void Reset()
        {
            transform.localScale = Vector3.one;
            StopAllCoroutines();
            _timerDisposable?.Dispose();
            _colorTweener?.Kill();
            _showIndex = 0;
        }

        public override System.Threading.Tasks.Task UpdateView(Model[] model)
        {
            _model = model;
            // A null list hides the view. An empty list is shown at first and then hidden by the
            // coroutine.
            if (_model == null)
            {
                this.SetVisible(false);
                return System.Threading.Tasks.Task.CompletedTask;
            }
            this.SetVisible(true);
            // SetVisible has just stopped any earlier coroutine, so only one cycle runs at a time.
            this.StartCoroutine(RecycleShowList());
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void SetVisible(bool visible)
        {
            // The appear animation plays only on a change from hidden to shown.
            bool before = gameObject.activeSelf;
            Reset();
            gameObject.SetActive(visible);
            if (visible && !before)
            {
                animator.SetTrigger("appear");
            }
        }

        long GetLeftTimeMs(long timeStamp)
        {
            return timeStamp - App.database.NowMsInPropSvr;
        }

        IEnumerator RecycleShowList()
        {
            var wait = new WaitForSeconds(turnToNextTime);

            // Refreshes only while the component is active and enabled. Reset disposes the
            // subscription, and AddTo also disposes it when this object is destroyed.
            _timerDisposable = Observable.Interval(TimeSpan.FromSeconds(1)).Where(_ => isActiveAndEnabled).Subscribe(_ =>
            {
                UpdateInfo();
            }).AddTo(this);
            while (true)
            {
                if (_model == null || _model.Length == 0)
                {
                    this.SetVisible(false);
                    yield break;
                }

                //超出数组，继续循环
                if (_showIndex >= _model.Length)
                {
                    _showIndex = 0;
                }
                //如果时间到了displayIndex指向的元素，那么从数组中清除，并把displayIndex重置为0
                if (GetLeftTimeMs(_model[_showIndex].DeadlineTimeStamp) <= 0)
                {
                    // Removes every expired entry, not only the current one, and loops again
                    // without waiting. _showIndex is kept and wraps on the next pass if it is now
                    // out of range; for example, index 2 of 3 wraps to 0 once one entry is gone.
                    _model = _model.Where(m => GetLeftTimeMs(m.DeadlineTimeStamp) > 0).ToArray();
                }
                else
                {
                    UpdateInfo();

                    // During the wait the timer keeps the text current, so an entry that expires
                    // meanwhile shows the expired text until the next pass.
                    yield return wait;
                    _showIndex++;
                    // The appear trigger replays only when there is another entry to switch to.
                    if (_model.Length > 1)
                    {
                        animator.SetTrigger("appear");
                    }
                }
            }

        }

        private void UpdateInfo()
        {
            var timeLeft = GetLeftTimeMs(_model[_showIndex].DeadlineTimeStamp);
            title.txtInfo.text = _model[_showIndex].Title;
            time.txtInfo.text = timeLeft <= 0 ? "已过期" : TimeSpanConvert2Str(TimeSpan.FromMilliseconds(timeLeft));
            UpdateColor();
        }

        private void UpdateColor()
        {
            var timeLeft = GetLeftTimeMs(_model[_showIndex].DeadlineTimeStamp);
            // Time-left bands are over 70 minutes for colour 0, over 40 for colour 1 and over 10
            // for colour 2, so colors needs at least four entries. For example, 45 minutes left
            // gives colours[1].
            if (timeLeft > 70 * 1000 * 60)
            {
                _colorTweener?.Kill();
                bg.color = colors[0];
                return;
            }
            if (timeLeft > 40 * 1000 * 60)
            {
                _colorTweener?.Kill();
                bg.color = colors[1];
                return;
            }
            //最后十分钟
            if (timeLeft > 10 * 1000 * 60)
            {
                _colorTweener?.Kill();
                bg.color = colors[2];
                return;
            }

            //如果已经在闪动了，直接返回
            if (_colorTweener != null && _colorTweener.IsActive())
            {
                return;
            }

            //如果最后十分钟还没有开始闪动，那么开始闪动
            bg.color = colors[2];
            // In the final ten minutes the colour loops endlessly between 2 and 3, each way taking
            // alertDuration. The loop is killed once a higher band applies or on Reset.
            _colorTweener = bg.DOColor(colors[3], alertDuration).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        private string TimeSpanConvert2Str(TimeSpan timeSpan)
        {
            _sb.Clear();
            // Days are folded into hours so long spans keep the H:M:S form. For example, 1 day 2 h
            // 3 min 4 s gives 26:03:04.
            _sb.Append($"{timeSpan.Days * 24 + timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}");
            return _sb.ToString();
        }

        /// <summary>
        /// Editor test with five entries from 48 hours down to 20 seconds, covering colour 0,
        /// colour 1 and the flashing state.
        /// </summary>
        [ClickMe]
        public void TestShowNormal5()
        {
            Model[] testModel = new Model[5];
            for (int i = 0; i < testModel.Length; i++)
            {
                testModel[i] = new Model() { Title = $"任务{i}" };
            }
            testModel[0].DeadlineTimeStamp = TimeData.CurrentEpochTime + 48 * 3600 * 1000;
            testModel[1].DeadlineTimeStamp = TimeData.CurrentEpochTime + 24 * 3600 * 1000;
            testModel[2].DeadlineTimeStamp = TimeData.CurrentEpochTime + 1 * 3600 * 1000;
            testModel[3].DeadlineTimeStamp = TimeData.CurrentEpochTime + 1 * 60 * 1000;
            testModel[4].DeadlineTimeStamp = TimeData.CurrentEpochTime + 20 * 1000;
            this.UpdateView(testModel);
        }

        /// <summary>
        /// Editor test with two entries that expire within ten seconds, for checking flashing,
        /// removal on expiry and the final hide.
        /// </summary>
        [ClickMe]
        public void TestShowAlmostExpired()
        {
            Model[] testModel = new Model[2];
            for (int i = 0; i < testModel.Length; i++)
            {
                testModel[i] = new Model() { Title = $"任务{i}" };
            }
            testModel[0].DeadlineTimeStamp = TimeData.CurrentEpochTime + 10 * 1000;
            testModel[1].DeadlineTimeStamp = TimeData.CurrentEpochTime + 6 * 1000;
            this.UpdateView(testModel);
        }
    }
}
