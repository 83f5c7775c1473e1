/*
 * Shows a table score, blanking zero when hideIfZero is set, and turns an extra effect on once the
 * score reaches highFloor.
 */
using Components;
using Components.UI;
using UnityEngine;

namespace Common.GameModel.View
{
    public class ScoreInTableView : ModelingViewInTime<ScoreInTableModel>
    {
        [SerializeField]
        private NumberView vScore;

        [Tooltip("数字为0时不显示")]
        [SerializeField]
        private bool hideIfZero;

        [Header("二级效果")]

        [Tooltip("二级效果的粒子物体")]
        [SerializeField]
        private GameObject highEffectGo;


        [Tooltip("二级效果的最低门槛")]
        [SerializeField]
        private int highFloor;

        protected override void UpdateModel(ScoreInTableModel model, ref float timeTaken)
        {
            // A hidden zero only clears the number and does not return, so the effect check below
            // still runs.
            if (model.score == 0 && hideIfZero)
            {
                vScore.Clear();
            }
            else
            {
                vScore.Show(model.score);
            }

            // The floor is inclusive: with highFloor 0, a score of 0 turns the effect on even
            // while the number is blanked.
            if (highEffectGo != null)
            {
                highEffectGo.SetActive(model.score >= highFloor);
            }
        }
    }
}
