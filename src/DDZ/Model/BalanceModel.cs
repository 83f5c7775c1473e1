/*
 * Describes the end-of-round settlement for the view event queue. It holds each player's score and
 * isFengDing flag, whether the dealer won, the bid, the bomb count, spring, tax, the DaoFanModel,
 * and a callback named afterBalance.
 */
using System;
using Common.GameModel;
using Components.PlayerInfo;
using GameBase;
using GameBase.Clojure.Runtime;

namespace DDZ.Model
{
    [Serializable]
    [EventQueueMessage("", "game.ddz.view")]
    public class BalanceModel
    {
        [Serializable]
        public class Player : PlayerInfoModel
        {
            public int score;
            public bool isFengDing;
        }

        public ulong serverBet;
        public long tax; //税收
        public Player[] playerInfos;
        public bool isDealerWin;
        public int askedScore;
        public int bombCount;
        public bool isSpring;
        public Action afterBalance;
        public DaoFanModel daofan;
    }
}
