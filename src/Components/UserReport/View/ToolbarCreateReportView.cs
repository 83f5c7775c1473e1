/*
 * Binds the toolbar feedback button to the model's click action and replaces any earlier listener,
 * so pushing a new model changes what the next click does.
 */
using UnityEngine;
using Components.UI;
using System;
using Cheers;

namespace Components.UserReport.View {
    public class ToolbarCreateReportView : Components.ModelingViewInTime<ToolbarCreateReportView.Model> {

    #pragma warning disable
        [SerializeField]
        private FlagView _createReport;
    #pragma warning restore

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            _createReport.SetSingleListener(model.OnClick.Invoke);
        }

        public class Model
        {
            public Action OnClick;
        }
    }
}
