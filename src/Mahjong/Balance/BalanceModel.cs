/*
 * Serializable data sent to the mahjong balance views: each player's result, plus the callbacks a
 * view calls when its phases finish. MJPlayerBalance adds scores, win flags, the winning hand and
 * its win styles to the player info. MahjongBalanceView.detectBigWin writes isBigWin before the
 * phases read it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameBase;
using Common;
using Common.GameModel;
using Components.PlayerInfo;

namespace Mahjong.Balance
{
    [System.Serializable]
    [EventQueueMessage("", "game.mj.view")]
    public class WinBalanceModel
    {
        public MJPlayerBalance[] playerBalances;
        public Action callback;
    }


    [System.Serializable]
    [EventQueueMessage("", "game.mj.view")]
    public class BalanceModel
    {
        public MJPlayerBalance[] playerBalances;
        public int tax;
        public Action<BalanceAction> callback;
        public Action enterIntroCall;
        public Action toBalance2;
    }

    [System.Serializable]
    public class MJPlayerBalance : PlayerInfoModel
    {
        public int gameScore;
        public int normalScore;
        public bool isWinner;
        public bool isPao;
        public bool isZimo;

        public PlayerModel playerModel;
        public HandGroupInfo[] handGroups;
        public int[] handTileCodes;

        public bool isBigWin;

        /// <summary>
        /// baseScore is the value MahjongBalanceRow shows as a player's row score; totalScore
        /// simply returns gameScore.
        /// </summary>
        public virtual int totalScore { get { return gameScore; } }

        public virtual int baseScore { get { return normalScore; } }

        public List<WinStyleInfo> winStyleInfos = new List<WinStyleInfo>();
    }
}
