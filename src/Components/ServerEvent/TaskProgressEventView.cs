/*
 * Shows one task-progress popup through TaskProgressView and runs the model's before and after
 * callbacks around it. Events with a non-default completion effect return at once, so nothing is
 * shown and neither callback runs.
 */
using System;
using System.Threading.Tasks;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using UnityEngine.UI;
using Components.UI;
using Components.UIAnimation;
using DG.Tweening;
using ViewComponents.Async;

namespace Components.ServerEvent
{
    public class TaskProgressEventView : ModelingView<TaskProgressEventView.Model>
    {
        [Serializable]
        public class Model 
        {
            public TaskProgressModel taskProgressModel;
            public Action onBeforeRefreshView;
            public Action onAfterRefreshView;
            public Property property;
            /// <summary>
            /// Falls back to Default when taskProgressModel is null.
            /// </summary>
            public TaskEffectType TaskEffectType => taskProgressModel?.EffectType ?? TaskEffectType.Default;

        }

        [SerializeField] private TaskProgressView taskProgressView;

        [SerializeField] private float autoCloseCountDown;

        [SerializeField] private FlagView closeBtn;

        private void Awake()
        {
            // The close button zeroes the countdown, so a running UpdateView leaves its wait loop
            // and plays the hide animation.
            closeBtn.SetSingleListener(taskProgressView.CloseImmediately);
        }

        public override async Task UpdateView(Model model)
        {
            if (model.TaskEffectType != TaskEffectType.Default) return;

            model.onBeforeRefreshView?.Invoke();
            // Awaits the whole show, countdown and hide cycle before the after-callback fires.
            await taskProgressView.UpdateViewWithAutoClose(model.taskProgressModel, autoCloseCountDown);
            model.onAfterRefreshView?.Invoke();
        }
    } 
}
