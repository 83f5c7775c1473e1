/*
 * Shows a speech bubble over a seat with that seat's remaining trump count and pair count for
 * showTime seconds.
 */
using Components;
using Components.UI;
using Game.Scripts.Helper;
using UnityEngine;

namespace Common.GameModel.View
{
    public class HostCountView : ModelingViewInTime<HostCountInfo>
    {
        [SerializeField] float showTime = 3f;

        [SerializeField] BubbleViewHub view;

        public string sTxt = "剩 <color=yellow> {0}</color> 张主\n有 <color=yellow> {1}</color> 对";

        protected override void UpdateModel(HostCountInfo model, ref float timeTaken)
        {
            // A total of 0 shows the fixed no-trump text whatever the pair count; otherwise e.g. 5
            // and 2 fill slots {0} and {1} of sTxt.
            var txt = model.totalCount == 0 ? "无主" : string.Format(sTxt, model.totalCount, model.pairCount);
            view.ShowBubble(model.index, txt, showTime);
        }
    }
}
