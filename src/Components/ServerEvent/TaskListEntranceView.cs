/*
 * Shows or hides the task-list entry button and routes its click to the model's callback. The
 * click handler is set again on every update.
 */
using System;
using System.Threading.Tasks;
using Components.UI;
using UnityEngine;

namespace Components.ServerEvent
{
    public class TaskListEntranceView : ModelingView<TaskListEntranceView.Model>
    {
        public class Model
        {
            public bool IsShow;
            public Action OnClick;
        }

        [SerializeField] private FlagView showBtn;

        public override Task UpdateView(Model model)
        {
            showBtn.Show(model.IsShow).SetSingleListener(() => { model.OnClick(); });
            return Task.CompletedTask;
        }
    }
}
