/*
 * Shows or hides the help button's GameObject from the model and binds the button's click to the
 * model's onClick.
 */
using System;
using Components.UI;
using UnityEngine;
using Components;

namespace Home3D
{
    public class GameHelpButtonView : ModelingViewInTime<GameHelpButtonView.Model>
    {
        [SerializeField]
        private FlagView btn;
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            gameObject.SetActive(model.isShow);
            // The lambda reads model.onClick when the click happens, not when it is bound.
            btn.SetSingleListener(()=> model.onClick());
        }

     

        public class Model
        {
            public bool isShow;
            public Action onClick;
        }
    }
}
