/*
 * 3D team result screen: it is hidden for spectators. Otherwise it shows either the shuangguan
 * panel or a red/blue score panel with a win/lose/draw marker, and it reports how long the screen
 * should stay up.
 */
using System;
using Game.Scripts.Helper;
using Components;
using Components.UI;
using Game.Pure;
using Common.GameModel.GameResult;
using UnityEngine;

namespace Common.GameModel.GameResult.View
{
    /// <summary>
    /// 需要配置3D版本的View
    /// </summary>
    public class TeamScoreResult3DView : ModelingViewInTime<TeamScoreResult3DView.TeamScoreResultViewModel>
    {

        /// <summary>
        /// 结算界面的配置
        /// </summary>
        [SerializeField] private GameObject shuangGuanView;
        [SerializeField] private GameObject normalTeamScoreView;

        [Header("分数")]
        [SerializeField] private NumberView redTeamScore;
        [SerializeField] private NumberView blueTeamScore;

        // 输赢状态：赢 输 平局
        [SerializeField, ArrayLabel("赢", "输", "平局")] GameObject[] gameOverTypes;

        /// <summary>
        /// 双关结算的显示时间
        /// </summary>
        [SerializeField] private float shuangGuanShowTime = 2.0f;
        /// <summary>
        /// 正常结算显示时间
        /// </summary>
        [SerializeField] private float normalTeamScoreShowTime= 2.0f;
        
        /// <summary>
        /// timeTaken is overwritten, not added to, with the display time of whichever panel is
        /// chosen.
        /// </summary>
        protected override void UpdateModel(TeamScoreResultViewModel model, ref float timeTaken)
        {
            // 如果是观战，不显示
            gameObject.SetActive(model.isShow);
            // Returns right after deactivating, so panels and timing keep their previous state
            // when hidden.
            if (!model.isShow) return;
            // Exactly one of the two panels is active; the shuangguan panel's content comes from
            // its own UI animation, not from this code.
            var isShuangGuan = model.teamScoreResult.isShuangGuan;
            shuangGuanView.SetActive(isShuangGuan);
            normalTeamScoreView.SetActive(!isShuangGuan);
            if (!isShuangGuan)
            {
                // 正常结算的显示
                ShowTeamScores(model.teamScoreResult);
                timeTaken = normalTeamScoreShowTime;
            }
            else
            {
                // 双关的显示，这部分通过UI动画处理，可以显示差异化，通过动画修改
                timeTaken = shuangGuanShowTime;
            }
        }

        private void ShowTeamScores(TeamScoreResult teamScoreResult)
        {
            // gameOverTypes is cleared before the chosen entry is set, so only one outcome object
            // stays active.
            gameObject.SetActive(true);
            gameOverTypes.ForEach(go => go.SetActive(false));
            // 0 win, 1 lose, 2 draw, following the labelled array order.
            var type = teamScoreResult.hasWinner ? (teamScoreResult.isSelfWin ? 0 : 1) : 2;
            gameOverTypes[type].SetActive(true);
            
            redTeamScore.Clear();
            blueTeamScore.Clear();
            
            // Team 0 is shown as red and team 1 as blue, so teamScores needs at least two entries.
            redTeamScore.Show(teamScoreResult.teamScores[0]);
            blueTeamScore.Show(teamScoreResult.teamScores[1]);
        }

        /// <summary>
        /// Wraps the result with the spectator switch the view checks first.
        /// </summary>
        [Serializable]
        public class TeamScoreResultViewModel
        {
            public bool isShow;
            
            public TeamScoreResult teamScoreResult;
        }
    }
}
