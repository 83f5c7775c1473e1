/*
 * Plain score result: one score per player plus a winner slot and the viewer's own slot. Both win
 * checks are computed from those indices.
 */
using System;
using Common.GameModel.GameResult;
using GameBase;
using GameBase.LogModel;
using GameBase.Message.Migration;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Common.GameModel.GameResult
{
    [Serializable,EventQueueMessage("","game",Channel = "game")]
    public struct ScoreResult
    {
        // 一个简单的设计：把参与玩家的分数都写上，然后用winIdx标记赢家
        // 如果 winIdx < 0 或者 超过了玩家总数量，表示没有赢家
        // selfIdx 默认值为0 可以不写
        public int[] scores;
        public int winIdx;
        public int selfIdx;

        public ScoreResult(int[] scores, int winIdx = -1, int selfIdx = 0)
        {
            this.winIdx = winIdx;
            this.selfIdx = selfIdx;

            this.scores = scores;
        }

        public bool hasWinner
        {
            // Valid only inside the scores range, e.g. with 4 scores a winIdx of 4 or -1 means no
            // winner; scores must be non-null.
            get { return winIdx >= 0 && winIdx < scores.Length; }
        }

        public bool isSelfWin
        {
            // A draw never counts as a self win, even when selfIdx equals the out-of-range winIdx.
            get { return hasWinner && selfIdx == winIdx; }
        }
    }
}
