/*
 * Shows or hides the global top feedback button and binds its click to the model's action. Each
 * model update replaces the previous listener.
 */
using UnityEngine;
using Components.UI;
using System;

namespace Components.UserReport.View {
    public class GlobalTopCreateReportView : Components.ModelingViewInTime<GlobalTopCreateReportView.Model> {

    #pragma warning disable
        [SerializeField]
        private FlagView _createReport;
    #pragma warning restore

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            gameObject.SetActive(model.IsShow);
            _createReport.SetSingleListener(model.OnClick.Invoke);
        }

        public class Model
        {
            public Action OnClick;
            public bool IsShow;

        }
    }
}
