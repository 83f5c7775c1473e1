/*
 * Shows the last game's scores on a scoreboard, or clears and hides it when the model is a reset.
 */
using Common.GameModel.ServerLimit;
using Components;
using Components.UI;
using GameBase;
using UnityEngine;

namespace Common.GameModel.View
{
    public class LastGameScoreView : ModelingViewInTime<LastGameScoreModel>
    {
        [SerializeField]
        private ScoreboardView vScoreboard;
        protected override void UpdateModel(LastGameScoreModel model, ref float timeTaken)
        {
            // A reset clears the board before hiding it, so stale scores don't reappear when it is
            // shown again.
            if (model.isReset)
            {
                vScoreboard.Clear();
                vScoreboard.Show(false);
            }
            else
            {
                vScoreboard.Show(model.scores);
            }

        }
    }
}
