/*
 * Shows or hides a prop package shortcut bar from a Model. Showing activates the bar, applies the
 * layout for the requested ShowMode and plays the playlist's out animation. Hiding forces the
 * folded layout and plays the in animation.
 */
using System;
using Components.UIAnimation;
using Components.UI;
using Map;
using UnityEngine;

namespace Components.Prop.View
{
    public class PropPackageShortcutBarView : ModelingViewInTime<PropPackageShortcutBarView.Model>
    {
        [Serializable]
        public class Model
        {
            public bool isShow = false;
            public ShowMode ShowMode = ShowMode.Expand;
            public Model(bool isShow, ShowMode showMode = ShowMode.Expand)
            {
                this.isShow = isShow;
                this.ShowMode = showMode;
            }
        }

        public enum ShowMode
        {
            Fold,
            Expand
        }

        [SerializeField]
        UIAnimationInOutPlaylist uiAnim;

        [SerializeField]
        ScrollGrid scrollGrid;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (model.isShow)
            {
                gameObject.SetActive(true);
                ChangeScrollGridLayout(model.ShowMode);
                uiAnim.PlayOut();
            }
            else
            {
                // Hiding ignores model.ShowMode and always applies the Fold layout.
                ChangeScrollGridLayout(ShowMode.Fold);
                uiAnim.PlayIn();
            }
        }

        void ChangeScrollGridLayout(ShowMode showMode)
        {
            // Expand and Fold differ only in the first ChangeLayout argument, 3 versus 1.
            if (showMode == ShowMode.Expand)
            {
                scrollGrid.ChangeLayout(3, 5);
            }
            else
            {
                scrollGrid.ChangeLayout(1, 5);
            }
        }
    }
}
