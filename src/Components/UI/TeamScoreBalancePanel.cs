/*
 * Fills a team game result screen with players, flags, team colors, the score line, money and
 * grade changes, and tax. Show first calls CalculateIdx, which groups player model indices by team
 * and can move the winner's or the own team to the first group. That step builds the mappings
 * every later Show step uses to find a view slot as [group][position in group]. SetConitnueClick
 * is a coroutine that gates the continue button and can press it automatically; OnClickContinue
 * hides the panel and runs the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.GameModel;
using Common.GameModel.GameBalance;
using GameResult = Common.GameModel.GameResult;
using Components.Attributes;

namespace Components.UI
{
    public class TeamScoreBalancePanel : MonoBehaviour
    {
        #region 继续按钮
        [SerializeField]
        Button btnContinue;
        [SerializeField]
        GameObject goCanContinue;
        Action onClickContinue;
        #endregion

        #region 玩家
        [Header("玩家布局"), SerializeField]
        bool winnerTeamAsTop;
        [SerializeField]
        bool selfTeamAsTop;
        //<玩家模型Id,队伍Id>
        int[] modelIdToTeamId;
        //<队伍Id,布局中的队伍Id>，因为不同队伍中玩家个数可能不同，这里用一维数组表示
        int[] teamIdToGroupId;
        //<玩家模型Id,在排布中的位置（堆叠中的第几个）>，用于表示多张玩家图片的 view 如何堆叠在一起
        int[] modelIdToIdxInGroup;

        /// <summary>
        /// Indexed by layout group, then by position within that group, not by team id.
        /// </summary>
        [Header("玩家信息"), SerializeField]
        PlayerPanelViewArray[] teamPlayers;

        [Header("玩家的队伍标记"), SerializeField]
        FlagViewArray[] teamFlags;
        /// <summary>
        /// Indexed by team id.
        /// </summary>
        [SerializeField]
        Sprite[] teamFlag;

        [Header("队伍主色"), SerializeField]
        Image[] teamCloud;
        /// <summary>
        /// Indexed by team id, while teamCloud is indexed by layout group.
        /// </summary>
        [SerializeField]
        Color[] teamCloudColor;
        #endregion

        #region 牌局悟性结算
        /// <summary>
        /// Indexed like teamPlayers: [group][position in group].
        /// </summary>
        [SerializeField]
        NumberViewArray[] nvMoneyChanges;
        [SerializeField]
        Color[] cMoneyWin;
        [SerializeField]
        Color[] cMoneyLose;
        /// <summary>
        /// A negative value leaves the own player's money text at its default size.
        /// </summary>
        [Header("悟性结算"), SerializeField]
        int selfMoneySize = -1;
        #endregion

        #region 税收
        [Header("税收"), SerializeField]
        Text txtTax;
        [SerializeField]
        string sTax = "牌局消耗:{0}";
        #endregion

        #region 比分结果
        [Header("比分结果"), SerializeField]
        bool winnerScoreAsTop;
        /// <summary>
        /// A negative value leaves the score font sizes unchanged.
        /// </summary>
        [SerializeField]
        int winnerScoreSize = -1;
        [SerializeField]
        ScoreboardView scores;
        [SerializeField]
        Text resultInfo;
        /// <summary>
        /// Indexed by team id; ShowResult reorders a copy when the winner is put first.
        /// </summary>
        [SerializeField]
        ColorArray[] colorTeam;
        #endregion

        #region 赢家效果
        [Header("赢家效果"), SerializeField]
        GameObject activeIfhasWinner;
        [SerializeField]
        Color noWinnerColor;
        /// <summary>
        /// Indexed by team id, so it needs an entry for every team that can win.
        /// </summary>
        [SerializeField]
        Color[] winnerTeamColor;
        [SerializeField]
        Image winnerBar;
        #endregion

        public void Show(TeamScoreBalanceModel model)
        {
            // Must run before the Show calls below, since they all look up views through the
            // mappings it builds.
            CalculateIdx(model.gameResult);

            gameObject.SetActive(true);
            ShowPlayer(model.players);
            ShowWinnerAndLoser(model.gameResult);
            ShowTeamFlag();
            ShowTeam();
            ShowResult(model.gameResult);
            ShowWinnerTeam(model.gameResult);
            ShowMoneyChange(model.moneyChanges, model.gameResult.selfIndex);
            ShowGradeChange(model.players, model.gradeChanges);
            ShowTax(model.taxCost);
        }

        /// <summary>
        /// With the defaults, the button stays disabled for 2 seconds, then is enabled and pressed
        /// automatically 3 seconds later. If tAutoClick is below tCanClick there is no automatic
        /// press. A non-positive tCanClick enables the button at once and waits the full
        /// tAutoClick.
        /// </summary>
        public IEnumerator SetConitnueClick(Action onClick, float tCanClick = 2f, float tAutoClick = 5f)
        {
            onClickContinue = onClick;
            if (tCanClick > 0)
            {
                goCanContinue.SetActive(false);
                btnContinue.interactable = false;
                yield return new WaitForSeconds(tCanClick);
            }
            goCanContinue.SetActive(true);
            btnContinue.interactable = true;
            if (tAutoClick >= tCanClick)
            {
                tCanClick = Math.Max(tCanClick, 0);
                yield return new WaitForSeconds(tAutoClick - tCanClick);
                OnClickContinue();
            }
        }

        public void OnClickContinue()
        {
            // The panel is hidden before the callback runs.
            gameObject.SetActive(false);
            onClickContinue?.Invoke();
        }

        private int GroupId(int modelId)
        {
            // Maps the model index to its team id, then the team id to its layout group.
            return teamIdToGroupId[modelIdToTeamId[modelId]];
        }

        void CalculateIdx(GameResult.TeamScoreResult result)
        {
            // Keeps a reference to the result's own array rather than a copy.
            modelIdToTeamId = result.teamId;
            int[] teamId = (int[])result.teamId.Clone();
            //记录每一组玩家分别在 models 中的位置
            List<int>[] groupIdxer = new List<int>[teamPlayers.Length];
            // groupIdxer is sized by teamPlayers, so every team id must be below
            // teamPlayers.Length, and each group needs at least one player or the index loop below
            // reads a null list.
            for (int i = 0; i < teamId.Length; i++)
            {
                int t = teamId[i];
                if (groupIdxer[t] == null)
                {
                    groupIdxer[t] = new List<int>();
                }
                groupIdxer[t].Add(i);
            }
            //排布：需要被置顶的队伍Id
            int topTeamId = -1;
            // A winner takes precedence. With no winner, or with winnerTeamAsTop off, the own team
            // goes first if selfTeamAsTop is set; otherwise groups stay in team id order.
            if (winnerTeamAsTop && result.hasWinner)
            {
                topTeamId = result.winnerTeamId;
            }
            else if (selfTeamAsTop)
            {
                topTeamId = result.selfTeamId;
            }
            // Example: teamId [0,1,0,1] gives groups [[0,2],[1,3]]; with team 1 on top they become
            // [[1,3],[0,2]], so team 1 maps to group 0 and team 0 to group 1, and models 1, 3, 0,
            // 2 get positions 0, 1, 0, 1.
            SetTopInArray(groupIdxer, topTeamId);
            //设置索引
            teamIdToGroupId = new int[groupIdxer.Length];
            modelIdToIdxInGroup = new int[modelIdToTeamId.Length];
            for (int i = 0; i < groupIdxer.Length; ++i)
            {
                for (int j = 0; j < groupIdxer[i].Count; ++j)
                {
                    int modelId = groupIdxer[i][j];
                    int teamId1 = modelIdToTeamId[modelId];
                    // Written once per player but with the same value each time, since all players
                    // in a group share one team.
                    teamIdToGroupId[teamId1] = i;
                    modelIdToIdxInGroup[modelId] = j;
                }
            }
        }

        void ShowPlayer(PlayerModel[] players)
        {
            for (int i = 0; i < players.Length; i++)
            {
                int modelId = players[i].index;
                // players[i].index is the model index, not i, so the players array may arrive in
                // any order.
                teamPlayers[GroupId(modelId)][modelIdToIdxInGroup[modelId]].Show(players[i]);
            }
        }

        void ShowWinnerAndLoser(GameResult.TeamScoreResult result)
        {
            for (int modelId = 0; modelId < modelIdToTeamId.Length; ++modelId)
            {
                int teamId = modelIdToTeamId[modelId];
                bool isWin = result.winnerTeamId == teamId;
                PlayerPanelView view = teamPlayers[GroupId(modelId)][modelIdToIdxInGroup[modelId]];
                //玩家是否胜利的显示
                view.ShowWinOrLose(isWin);
                //悟性道具是否可用的显示
                view.ShowWithItem(false, isWin);
            }
        }


        void ShowTeamFlag()
        {
            for (int i = 0; i < modelIdToTeamId.Length; ++i)
            {
                int teamId = modelIdToTeamId[i];
                // The slot is chosen by layout while the flag sprite is chosen by team id.
                teamFlags[GroupId(i)][modelIdToIdxInGroup[i]].Show(teamFlag[teamId]);
            }
        }

        void ShowTeam()
        {
            if (!teamCloud.IsNullOrEmpty())
            {
                for (int i = 0; i < teamIdToGroupId.Length; i++)
                {
                    // Gives each group's cloud the color of the team placed in that group.
                    teamCloud[teamIdToGroupId[i]].color = teamCloudColor[i];
                }
            }
        }

        private void ShowGradeChange(PlayerModel[] players, GradeChangeModel model)
        {
            for (int i = 0; i < model.changes.Length; ++i)
            {
                GradeChangeModel.Change change = model.changes[i];
                int modelId = change.index;
                teamPlayers[GroupId(modelId)][modelIdToIdxInGroup[modelId]].ShowUpgrade(change.newGrades);
            }
        }
        private void ShowMoneyChange(MoneyChangeModel model, int selfIndx)
        {
            for (int i = 0; i < model.changes.Length; ++i)
            {
                MoneyChangeModel.Change change = model.changes[i];
                int modelId = change.index;
                int grpId = GroupId(modelId);
                int idxId = modelIdToIdxInGroup[modelId];
                // Only a positive delta uses the win colors; a zero delta gets the lose colors.
                nvMoneyChanges[grpId][idxId].SetColor(change.delta > 0 ? cMoneyWin : cMoneyLose);
                nvMoneyChanges[grpId][idxId].Show(change.delta);
                //自己的大小不同
                if(selfMoneySize >= 0 && selfIndx == modelId)
                {
                    nvMoneyChanges[grpId][idxId].text.fontSize = selfMoneySize;
                }
            }
        }

        void ShowTax(TaxCostModel model)
        {
            if (txtTax != null)
            {
                txtTax.text = string.Format(sTax, model.number);
            }
        }

        void ShowResult(GameResult.TeamScoreResult result)
        {
            if (scores != null)
            {
                // Scores are shown only for a winner without isShuangGuan; in every other case the
                // board is cleared.
                if (result.hasWinner && !result.isShuangGuan)
                {
                    int[] teamScores = result.teamScores;
                    ColorArray[] teamColors = colorTeam;
                    int scoreSizeIdx = result.winnerTeamId;
                    if (winnerScoreAsTop)
                    {
                        // Copies are reordered so result.teamScores and colorTeam keep team order.
                        // After the move the winner's score sits at index 0, which is why the font
                        // size index becomes 0.
                        teamScores = (int[])result.teamScores.Clone();
                        SetTopInArray(teamScores, result.winnerTeamId);
                        teamColors = (ColorArray[])teamColors.Clone();
                        SetTopInArray(teamColors, result.winnerTeamId);
                        scoreSizeIdx = 0;
                    }
                    //设置赢家队伍比分更大
                    if (winnerScoreSize >= 0)
                    {
                        scores.SetFontSize(scoreSizeIdx, winnerScoreSize);
                    }
                    //设置队伍颜色
                    for (int i = 0; i < teamColors.Length; i++)
                    {
                        scores.SetColor(i, teamColors[i].array);
                    }
                    scores.Show(teamScores);
                }
                else
                {
                    scores.Clear();
                }
            }
            if (resultInfo != null)
            {
                // No winner shows the "平手" text, an isShuangGuan win shows its own label, and any
                // other win clears the text.
                resultInfo.text = result.hasWinner ? (result.isShuangGuan ? "双关" : "") : "平手";
            }
        }

        void ShowWinnerTeam(GameResult.TeamScoreResult result)
        {
            if (winnerBar != null)
            {
                winnerBar.color = result.hasWinner ? winnerTeamColor[result.winnerTeamId] : noWinnerColor;
            }
            if (activeIfhasWinner != null)
            {
                activeIfhasWinner.SetActive(result.hasWinner);
            }
        }

        //把第 topIdx 个数置顶，（其左方的数字向右平移）
        private void SetTopInArray<T>(T[] array, int topIdx)
        {
            // Works in place; for example, [A,B,C,D] with topIdx 2 becomes [C,A,B,D], and a
            // negative topIdx leaves the array unchanged, which CalculateIdx uses when no team
            // goes on top.
            if (topIdx >= 0)
            {
                T top = array[topIdx];
                for (int i = topIdx; i > 0; i--)
                {
                    array[i] = array[i - 1];
                }
                array[0] = top;
            }
        }
    }
}
