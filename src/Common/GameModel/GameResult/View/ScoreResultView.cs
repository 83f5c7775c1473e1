/*
 * Shows a ScoreResult on a scoreboard and switches on exactly one of the win, lose and draw
 * objects.
 */
using Components;
using Game.Pool;
using Common.GameModel.GameResult;
using Components.Attributes;
using Components.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Common.GameModel.GameResult.View
{
    public class ScoreResultView : ModelingViewInTime<ScoreResult>
    {
        [SerializeField] ScoreboardView scores;
        // 输赢状态：赢 输 平局
        [SerializeField, ArrayLabel("赢", "输", "平局")] GameObject[] result;

        protected override void UpdateModel(ScoreResult model, ref float timeTaken)
        {
            scores.Show(model.scores);
            // 0 = self win, 1 = someone else won, 2 = no winner, matching the labelled array
            // order.
            var type = model.hasWinner ? (model.isSelfWin ? 0 : 1) : 2;
            for (int i = 0; i < result.Length; i++)
            {
                result[i].SetActive(i == type);
            }
        }
    }
}
