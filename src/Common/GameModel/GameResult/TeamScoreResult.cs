/*
 * Team score result: per-player scores, each player's team id and per-team totals. The winner is a
 * team id, and the helpers map a seat or the viewer to a team and its total.
 */
using System;
using GameBase;
using GameBase.LogModel;
using GameBase.Message.Migration;
using UnityEngine;

namespace Common.GameModel.GameResult
{
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public struct TeamScoreResult
    {
        // 一个简单的设计：把参与玩家的分数都写上，然后用winIdx标记赢家
        // 队伍统数量我们还是写上去，避免多对少的情况无法记录
        // 如果 winIdx < 0 或者 超过了玩家总数量，表示没有赢家
        public int[] scores;
        public int[] teamId;
        public int[] teamScores;
        public int winnerTeamId;
        public int selfIndex;
        public bool isShuangGuan;


        /// <summary>
        /// isShuangGuan always starts false here and has to be set on the struct afterwards.
        /// </summary>
        public TeamScoreResult(int[] scores, int[] teamId, int[] teamScores, int winnerTeamId, int selfIdx = 0)
        {
            this.scores = scores;
            this.teamId = teamId;
            this.teamScores = teamScores;
            this.winnerTeamId = winnerTeamId;
            selfIndex = selfIdx;
            isShuangGuan = false;
        }

        public bool hasWinner
        {
            // Team ids index teamScores, so the winner is valid only when it is below
            // teamScores.Length; -1 means no winner.
            get { return winnerTeamId >= 0 && winnerTeamId < teamScores.Length; }
        }

        public bool isSelfWin
        {
            // selfIndex indexes teamId, so it must be within the player count.
            get { return hasWinner && teamId[selfIndex] == winnerTeamId; }
        }

        public bool IsPlayerWin(TSeatType seatType)
        {
            // The seat enum's integer value is used directly as the player index into teamId.
            return hasWinner && teamId[((int) seatType)] == winnerTeamId;
        }


        public int selfTeamId
        {
            get { return teamId[selfIndex]; }
        }

        public int GetTeamId(TSeatType seatType)
        {
            return teamId[((int) seatType)];
        }

        /// <summary>
        /// Seat to team to total: with teamId {0,1,0,1} and teamScores {30,10}, seat 1 maps to team
        /// 1 and returns 10.
        /// </summary>
        public int getTeamScores(TSeatType seatType)
        {
            int tId = GetTeamId(seatType);
            return teamScores[tId];
        }
    }
}
