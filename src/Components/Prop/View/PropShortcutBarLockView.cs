/*
 * Copies the model's isLock flag into the scroll grid's LockScroll each time a model arrives.
 */
using System;
using Components.UI;
using UnityEngine;

namespace Components.Prop.View
{
    public class PropShortcutBarLockView : ModelingViewInTime<PropShortcutBarLockView.Model>
    {
        [SerializeField]
        ScrollGrid _scrollGrid;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            _scrollGrid.LockScroll = model.isLock;
        }
        [Serializable]
        public class Model
        {
            public bool isLock;
        }
    }
}
