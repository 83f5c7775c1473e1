using System;
using Common.GameModel;

namespace Components.Balance
{
    /// <summary>
    /// One player's line on a first (big-win) balance screen. Games extend it with their own
    /// scores; playerModel carries the money shown before the balance change (forceWuxing).
    /// </summary>
    [Serializable]
    public class PlayerBalance
    {
        public bool isWinner;
        public bool isBigWin;
        public PlayerModel playerModel;
    }
}
