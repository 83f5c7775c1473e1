/*
 * Switches two object groups by whether the hall 3D scene is active: showGroup objects are active
 * inside it, hideGroup objects outside it, and a null array is skipped.
 */
using Components;
using UnityEngine;

namespace Home3D
{
    public class Home3DShowHideView : ModelingViewInTime<Home3DShowHideView.Model>
    {
        [SerializeField]
        private GameObject[] showGroup;
        [SerializeField]
        private GameObject[] hideGroup;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            showGroup?.ForEach(x =>
            {
                x.SetActive(model.inHome3D);
            });
            hideGroup?.ForEach(x =>
            {
                x.SetActive(!model.inHome3D);
            });
        }

        public class Model
        {
            public bool inHome3D;
        }
    }
}
