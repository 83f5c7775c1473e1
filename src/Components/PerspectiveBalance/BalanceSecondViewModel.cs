/*
 * Serializable data for the second balance screen. The screen-level model carries visibility, the
 * per-seat entries, the tax and the actions for continue, next game and return. Each seat entry
 * holds its flags, its balance lines, the player model from before the balance, the info changes
 * and the win, draw and big-win outcome.
 */
using System;
using System.Collections.Generic;
using Components.Game;
using Components.PlayerInfo;

namespace Components.PerspectiveBalance
{
    [Serializable]
    public class PlayerBalanceSecondViewItem
    {
        public int angleIdx;

        public PlayerBalanceSecondView view;
    }

    [Serializable]
    public class BalanceSecondModel
    {
        public bool isShow;

        public PlayerSeatModel seatModel;

        public List<PlayerBalanceSecondModel> playerBalanceSecondModels;

        public long tax;
        
        public Action onContinueGame;

        public NextGameModel nextGameModel;

        public Action onReturn;
    }

    [Serializable]
    public class PlayerBalanceSecondModel
    {
        public GameBase.TSeatType seat;

        public List<PlayerFlagData> playerFlagDatas = new List<PlayerFlagData>();

        public List<BalanceItem> balanceItems = new List<BalanceItem>();

        /// <summary>
        /// Unity also loads values stored under the name playerModel into this field.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("playerModel")]
        public Common.GameModel.PlayerModel playerModelBeforeBalance;
        
        public PlayerInfoChangesModel playerInfoChangesModel;

        public bool isWon;

        public bool isDraw;

        public bool isBigWin;
    }
}
