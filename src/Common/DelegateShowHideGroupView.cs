/*
 * Applies one visibility flag to a whole group: every object in views is activated or deactivated
 * together from the model's isShow, and an unassigned array is ignored.
 */
using UnityEngine;

namespace Common
{
    public class DelegateShowHideGroupView : Components.ModelingViewInTime<DelegateShowHideGroupView.Model>
    {
        public GameObject[] views;

        protected override void UpdateModel(DelegateShowHideGroupView.Model model, ref float timeTaken)
        {
            if (views == null)
            {
                return;
            }
            views.ForEach(v => v.SetActive(model.isShow));
        }

        public class Model
        {
            public bool isShow;
        }
    }
}
