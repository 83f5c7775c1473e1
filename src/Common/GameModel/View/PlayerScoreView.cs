/*
 * Shows one player's score in the NumberView at the model's index and turns that seat's normal and
 * highlight effects on when the score reaches their thresholds.
 */
using UnityEngine;
using Components;
using Components.UI;

namespace Common.GameModel.View
{
    public class PlayerScoreView : ModelingViewInTime<PlayerScoreModel>
    {
        [SerializeField]
        NumberView[] vScores;

        [Tooltip("数字为0时不显示")]
        [SerializeField]
        bool hideIfZero;

        /// <summary>
        /// Thresholds are inclusive: with minEffectNormal 100, a score of 100 or 150 turns the
        /// normal effect on and 99 turns it off.
        /// </summary>
        public int minEffectNormal;
        public GameObject[] goEffectNormal;
        public int minEffectHighlight;
        public GameObject[] goEffectHighlight;

        protected override void UpdateModel(PlayerScoreModel model, ref float timeTaken)
        {
            // A hidden zero returns early, so that seat's effect objects keep whatever state they
            // had before.
            if (model.score == 0 && hideIfZero)
            {
                vScores[model.index].Clear();
                vScores[model.index].Show(false);
                return;
            }
            else
            {
                vScores[model.index].Show(model.score);
            }

            // Each effect array is optional when null or empty; when filled, it needs an entry at
            // every index that models use.
            if (goEffectNormal != null && goEffectNormal.Length > 0)
            {
                goEffectNormal[model.index].SetActive(model.score >= minEffectNormal);
            }
            if (goEffectHighlight != null && goEffectHighlight.Length > 0)
            {
                goEffectHighlight[model.index].SetActive(model.score >= minEffectHighlight);
            }
        }
    }
}
