using System;
using Components.PlayerInfo;

namespace Components.Balance
{
    /// <summary>
    /// The first (big-win) balance screen: playerInfos and balanceInfos go pairwise, one entry
    /// per player shown. isShow false closes the screen; finishCallback runs when it has played.
    /// </summary>
    [Serializable]
    public class BalanceFirstModel
    {
        public bool isShow;
        public PlayerInfoModel[] playerInfos;
        public PlayerBalance[] balanceInfos;
        public Action finishCallback;
    }
}
