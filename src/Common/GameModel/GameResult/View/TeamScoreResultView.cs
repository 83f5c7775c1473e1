/*
 * 2D team result view: it can play a shuangguan win/lose effect, and unless configured to show
 * only that, it shows team totals with an outcome marker. The scoreboard is hidden after tShow
 * seconds.
 */
using Components;
using Components.Attributes;
using Components.UI;
using UnityEngine;
using UnityEngine.UI;
using GameBase.LogModel;

namespace Common.GameModel.GameResult.View
{
    public class TeamScoreResultView : ModelingViewInTime<TeamScoreResult>
    {
        [SerializeField] ScoreboardView scores;

        [SerializeField] private float tShow;

        // 输赢状态：赢 输 平局
        [SerializeField, ArrayLabel("赢", "输", "平局")] GameObject[] result;

        [Header("双关")]
        [SerializeField] bool showShuangGuan = false;
        [SerializeField] bool showShuangGuanOnly = false;
        [SerializeField] GameObject shuangGuanWinActive;
        [SerializeField] GameObject shuangGuanLoseActive;

        protected override void UpdateModel(TeamScoreResult model, ref float timeTaken)
        {
            // A true result means the shuangguan effect replaces the normal board completely.
            if (ShowShuangGuan(model))
            {
                return;
            }

            scores.Show(model.teamScores);
            var type = model.hasWinner ? (model.isSelfWin ? 0 : 1) : 2;
            for (int i = 0; i < result.Length; i++)
            {
                result[i].SetActive(i == type);
            }

            // Delayed hide of the scoreboard; tShow defaults to 0 unless set in the inspector.
            StartCoroutine(GameBase.EngineImport.PureCoroutine.Delay(() => { scores.Show(false); }, tShow));
        }

        /// <summary>
        /// Runs only when showShuangGuan is enabled and the result is a shuangguan. It returns
        /// showShuangGuanOnly so the caller knows whether to skip the board, and returns false
        /// otherwise.
        /// </summary>
        private bool ShowShuangGuan(TeamScoreResult model)
        {
            if (showShuangGuan && model.isShuangGuan)
            {
                // Picks the win or lose object from the viewer's side; either may be unassigned,
                // hence the null checks.
                GameObject goActive = model.isSelfWin ? shuangGuanWinActive : shuangGuanLoseActive;
                if (goActive != null)
                {
                    goActive.SetActive(true);
                }

                StartCoroutine(GameBase.EngineImport.PureCoroutine.Delay(() =>
                {
                    if (goActive != null)
                    {
                        goActive.SetActive(false);
                    }
                }, tShow));

                return showShuangGuanOnly;
            }

            return false;
        }
    }
}
