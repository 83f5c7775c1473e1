/*
 * Settlement dialog data. Each player row has name, sex, avatar, money, fan, win, seat, self and
 * winner flags, and info and change models. The model also holds tax and display flags, plus an
 * afterBalance callback that receives the chosen PDKBalanceAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static DebugWrapper;
using GameBase;
using ExtSystem;
using Logger = DebugWrapper.Logger;
using GameView;
using Components.Avatar;

namespace PDK.View
{
    [Serializable]
    public enum PDKBalanceAction
    {
        /// <summary>
        /// None is 0, the default.
        /// </summary>
        None,
        Queue,
        Exit
    }
    /// <summary>
    /// 显示结算框的信息
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.pdk")]
    public struct PDKBalanceModel
    {
        public struct PlayerBalance
        {
            public string name;
            public TSex sex;
            public AvatarItemSet avatar;
            public long money;
            public int fan;
            public long win;
            public int seat;
            public bool isSelf;

            // 综合信息
            public Components.PlayerInfo.PlayerInfoViewModel info;
            // 变化信息
            public Components.PlayerInfo.PlayerInfoChangesModel changes;

            // 谁是赢家
            public bool isWinner;
        }

        public PlayerBalance[] playerBalances;
        public int tax;
        public bool selfWin;
        public bool trustOldMoney;
        public bool hideMoney;

        /// <summary>
        /// Called with None, Queue or Exit; null unless assigned.
        /// </summary>
        public Action<PDKBalanceAction> afterBalance;
    }
}
