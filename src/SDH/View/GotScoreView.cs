/*
 * Applies a got-score model to the score board. When the model is not visible, the board is hidden
 * without animation; otherwise the model is forwarded and the board's animation time is reported.
 */
using UnityEngine;
using Components;
using GameBase;

namespace SDH.View
{
    public class GotScoreView : ModelingViewInTime<GotScoreView.Model>
    {
        [System.Serializable]
        public struct Model
        {
            public bool visible;
            public int score;
            public ScoreRank rank;
            public bool isRankChanged;
            public bool isHistory;
            public bool isEarlyGameOver;

            public override string ToString()
            {
                return string.Format(
                    "[GotScoreModel](History? {4})\nScore: {0}\tRank: {1}\nRankChanged? {2}\tEarlyGameOver? {3}",
                    score, rank, isRankChanged, isEarlyGameOver,
                    isHistory);
            }
        }

        [SerializeField]
        GotScoreBoard _gotBoard;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // timeTaken is left unchanged when hiding, since no animation runs.
            if (!model.visible)
            {
                _gotBoard.Hide(false);
                return;
            }

            timeTaken = _gotBoard.UpdateModel(model);
        }
    }
}
