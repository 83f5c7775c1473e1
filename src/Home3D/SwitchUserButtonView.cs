/*
 * Binds the switch-user button's click to the model's onClick, which is read when the click
 * happens; visibility is left unchanged.
 */
using System;
using Components.UI;
using UnityEngine;
using Components;

namespace Home3D
{
    public class SwitchUserButtonView : ModelingViewInTime<SwitchUserButtonView.Model>
    {
        [SerializeField]
        private FlagView btn;
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            btn.SetSingleListener(()=> model.onClick());
        }

        public class Model
        {
            public Action onClick;
        }
    }
}
