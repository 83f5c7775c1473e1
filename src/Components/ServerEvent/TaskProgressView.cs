/*
 * Builds a display model from a TaskProgressEvent and renders it in TaskProgressView: title style
 * by nesting level, place, description, progress, rewards, destinations and a once-per-second
 * expiry text. UpdateViewWithAutoClose drives a show, wait and hide cycle. It fills the view,
 * plays the show animation, counts down only while the detail panel is not open, then plays the
 * hide animation. Reward loading and the expiry timer are Rx subscriptions kept in fields. Each is
 * disposed before it is replaced, so only the latest model's subscriptions stay live.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.UI;
using Components.Prop;
using Components.UI;
using Components.UIAnimation;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using ViewComponents.Async;

namespace Components.ServerEvent
{
    [Serializable]
    public class TaskProgressModel
    {
        public string    PropID;
        public string    Title;             // 标题
        public string    Place;             // 地点
        public string    Description;       // 描述
        public int       Progress;          // 进度
        public int       Max;               // 任务总量
        public long      ExpiredTimeStampMs; // 过期时间
        public TaskEffectType EffectType;
        public string[]  rewardSeeds;       // 任务奖励
        public int       nestedLevel;       // 任务嵌套层数大小
        public List<TaskDestination> destinations;
        public Action<TaskDestination> onClickTaskDestination;
        public ShowDetailPanelHandle   showDetailBtnOnClick; //查看道具回调
        
        public TaskProgressModel(TaskProgressEvent taskData)
        {
            PropID              = taskData.taskPropId;
            Title               = taskData.taskAddition?.title ?? taskData.taskPropName;
            Place               = taskData.ToPlace();
            Description         = taskData.ToDescription();
            Progress            = taskData.taskFinished;
            Max                 = taskData.taskTarget;
            ExpiredTimeStampMs  = taskData.taskExpiredTimeStamp;
            rewardSeeds         = taskData.taskRewardSeedIDs;
            nestedLevel         = taskData.NestedLevel;
            destinations        = taskData.GetTaskDestinations();
            // The effect is chosen only when Progress equals Max exactly. For example, a finished
            // task with taskEffectLevel 5 gets Middle, with level 2 gets Default, and an
            // unfinished task gets Default at any level.
            EffectType          = Progress == Max ? GetEffectType(taskData.taskAddition?.taskEffectLevel ?? 0) : TaskEffectType.Default;
        }

        private TaskEffectType GetEffectType(long effectLevel)
        {
            // The thresholds are: 7 and above is Strong, 3 to 6 is Middle, and below 3 is Default.
            if (effectLevel >= 7) return TaskEffectType.Strong;
            else if (effectLevel >= 3) return TaskEffectType.Middle;
            return TaskEffectType.Default;
        }
    }

    public class TaskProgressView : MonoBehaviour
    {
        [Header("主任务名")]
        [SerializeField] private Text     titleMainTask; 
        [Header("子任务名")]
        [SerializeField] private Text     titleSubTask;
        [Header("任务名背景")]
        [SerializeField] private Image    taskNameBG;
        
        [Header("显示任务目的地动画")]
        [SerializeField] private UIAnimationInOutPlaylist showPlaceUIAnim;
        [Header("显示任务目的地时间")]
        [SerializeField] private float showPlaceDuration;
        [Header("任务目的地")]
        [SerializeField] private Text     place;
        [Header("执行描述")]
        [SerializeField] private Text     description;
        [Header("任务进度文本")]
        [SerializeField] private Text     progressTip;
        [Header("任务进度条")]
        [SerializeField] private ProgressBar progressBar;
        [Header("过期时间")]
        [SerializeField] private Text     expiredTime;
        [Header("显示详情按钮")]
        [SerializeField] private FlagView showDetailBtn;
        [Header("显示详情面板位置")]
        [SerializeField] private Transform detailPanelAnchor;
        [Header("显示详情等待面板")]
        [SerializeField] private GameObject detailWaitingMask;
        [Header("任务奖励面板")]
        [SerializeField] private TaskRewardsView taskRewardsView;
        [Header("任务嵌套层次配置表")]
        [SerializeField] private TaskNestedLevelConfig taskNestedLevelConfig;
        [Header("主任务切换动画")]
        [SerializeField] private UIAnimationInOutPlaylist mainTaskUIAnim;
        [Header("用于ScrollRect中遮罩要计算的区域")]
        public RectTransform visualRectTrans;
        [Header("ScrollRect中离开ViewPort要关闭的GameObject")]
        [SerializeField] private GameObject[] maskGameObjects;
        [Header("ScrollRect中3D物体遮罩")]
        public ScrollRect3DMask mask3D;
        [Header("显示和关闭动画")]
        public UIAnimationInOutPlaylist showHideAnim;
        [Header("完成动画")]
        [SerializeField] private UIAnimationInOutPlaylist finishAnim;
        [Header("任务目的地面板")]
        [SerializeField] private TaskDestinationsView taskDestinationsView;
        private const     string Tag = "#ProgressTaskView# ";
        
        /// <summary>
        /// Remaining seconds before auto-close. It is shared with CloseImmediately, which ends the
        /// wait loop by setting it to zero.
        /// </summary>
        private float autoCloseCountDown;
        private Sequence showPlaceSeq;
        private IDisposable setTaskRewardSeedsDisposable;
        private IDisposable timerDisposable;
        
        private void ShowPlace()
        { 
            // Kills any running place sequence, so a repeated click restarts the in, hold and out
            // animation instead of stacking it.
            showPlaceSeq?.Kill();
            showPlaceSeq = null;
            if (string.IsNullOrEmpty(place.text)) return;
            showPlaceSeq = DOTween.Sequence()
                .Append(showPlaceUIAnim.PlayIn().tween)
                .AppendInterval(showPlaceDuration)
                .Append(showPlaceUIAnim.PlayOut().tween);
        }
        
        public async Task UpdateViewWithAutoClose(TaskProgressModel model, float autoCloseCountDown)
        {
            if (model == null)
            {
                // A null model only plays the hide animation and waits for its duration; with no
                // tween, the wait is zero.
                await new WaitForSeconds(showHideAnim.PlayOut().tween?.Duration() ?? 0f);
                return;
            }

            this.autoCloseCountDown = autoCloseCountDown;
            UpdateView(model);

            // Captured by the detail-button closures below. The first callback pauses the
            // countdown once the panel is up, and the second resumes it.
            var enableCountDown = true;
            // Replaces the listener that UpdateView just set with one that also pauses the
            // countdown, so this call must come after UpdateView.
            showDetailBtn.SetSingleListener(() =>
            {
                detailWaitingMask.SetActive(true);
                model.showDetailBtnOnClick(model.PropID, detailPanelAnchor.position,
                    () =>
                    {
                        detailWaitingMask.SetActive(false);
                        enableCountDown = false;
                    },
                    () => { enableCountDown = true; });
            });

            await new WaitForSeconds(showHideAnim.PlayIn().tween?.Duration() ?? 0f);
            
            // Each pass waits about one frame and subtracts that time only while counting is
            // enabled. For example, a 3-second countdown at 60 fps runs roughly 180 passes if it
            // is never paused.
            while (this.autoCloseCountDown > 0)
            {
                var dt = Time.deltaTime;
                await new WaitForSeconds(dt);
                if (enableCountDown)
                    this.autoCloseCountDown -= dt;
            }

            await new WaitForSeconds(showHideAnim.PlayOut().tween?.Duration() ?? 0f);
        }

        public void CloseImmediately()
        {
            autoCloseCountDown = 0;
        }

        public void UpdateView(TaskProgressModel model)
        {
            // Uses >= so progress past Max still plays the finish animation, unlike EffectType,
            // which needs exact equality.
            if (model.Progress >= model.Max)
                finishAnim.PlayIn();
            else finishAnim.PlayOut();
                
            
            SetTitle(model);
            place.text        = model.Place ?? string.Empty;
            place.gameObject.SetActive(!string.IsNullOrWhiteSpace(model.Place));
            description.text  = model.Description;
            progressTip.text  = $"{model.Progress}/{model.Max}";
            // The percentage is truncated to an int; for example, 3 of 8 gives 37.
            progressBar.Progress  = (int)((float)model.Progress / (float)model.Max * 100f);

            // Plain listener with no countdown handling, used when UpdateView is called on its
            // own.
            showDetailBtn.SetSingleListener(() =>
            {
                detailWaitingMask.SetActive(true);
                model.showDetailBtnOnClick(model.PropID,
                    detailPanelAnchor.position,
                    () => detailWaitingMask.SetActive(false),
                    () => { });
            });

            // The place banner is hidden on every refresh and shown again only through a
            // destination click.
            showPlaceUIAnim.PlayOut();
            SetTaskRewardSeeds(model);
            SetTaskDestinations(model);
            UpdateExpiredTime(model.ExpiredTimeStampMs);
        }

        private void SetTaskDestinations(TaskProgressModel model)
        {
            taskDestinationsView.UpdateModel(new TaskDestinationsViewModel
            {
                destinations = model.destinations, onClick = (x) =>
                {
                    // A destination click first plays the place banner, then forwards the
                    // destination to the model's handler.
                    ShowPlace();
                    model.onClickTaskDestination(x);
                }
            });
        }

        private void SetTaskRewardSeeds(TaskProgressModel model)
        {
            // With no seeds, the rewards panel is left as it was and no loading state is shown.
            if (model.rewardSeeds == null) return;

            taskRewardsView.ShowLoading(true);
            // Disposing the earlier subscription stops an older, slower seed sync from overwriting
            // the rewards of the current model.
            setTaskRewardSeedsDisposable?.Dispose();
            setTaskRewardSeedsDisposable = App.dataUpdater.MakeSureSeedsSync(model.rewardSeeds).Subscribe( seeds =>
            {
                // Each synced seed is shown as a PropItem with count 1.
                taskRewardsView.UpdateModel(seeds.Select(x => (IPropViewItem) new PropItem(x, 1)));
            }, exp => { DebugWrapper.LogException(exp, this); });
        }

        /// <summary>
        ///     switch title style depending on nestedLevel
        /// </summary>
        private void SetTitle(TaskProgressModel model)
        {
            // The title background material comes from the config by nesting level.
            taskNameBG.material = taskNestedLevelConfig.GetMaterial(model.nestedLevel);
            titleMainTask.text  = model.Title;
            titleSubTask.text   = model.Title;
            // Level 0 is the main task. Both text fields get the title, but only the matching one
            // is active.
            var isMainTask      = model.nestedLevel == 0;
            if (isMainTask)  mainTaskUIAnim.PlayIn();
            else  mainTaskUIAnim.PlayOut();
            titleMainTask.gameObject.SetActive(isMainTask);
            titleSubTask.gameObject.SetActive(!isMainTask);
        }

        private void SetExpiredTime(long expiredTimeInMS)
        {
            // Remaining time is measured against the prop server clock. At zero or below, an
            // expired label is shown; otherwise the time is formatted with day, hour, minute and
            // second units.
            var remainTimeMs = expiredTimeInMS - App.database.NowMsInPropSvr;
            expiredTime.text = remainTimeMs <= 0
                ? "已过期"
                : TimeUtility.ToTimeString(remainTimeMs, 4, new[] { "天 ", "时 ", "分 ", "秒" });
        }

        private void UpdateExpiredTime(long expiredTimeInMS)
        {
            timerDisposable?.Dispose();
            SetExpiredTime(expiredTimeInMS);
            // Rechecks the same timestamp every second until the next UpdateView disposes it. The
            // direct call above fills the text without waiting a second.
            timerDisposable = Observable.Interval(TimeSpan.FromSeconds(1)).Subscribe(_ =>
            {
                SetExpiredTime(expiredTimeInMS);
            });
        }

        public void OnScroll(bool isVisible)
        {
            // Toggles the configured objects when the item scrolls into or out of the viewport.
            maskGameObjects.ForEach(x => x.SetActive(isVisible));
        }
    }
}
