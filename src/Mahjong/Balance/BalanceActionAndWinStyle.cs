/*
 * Follow-up action for the balance screen (None, Queue, Exit), and a serializable win style that
 * holds raw, name and score as strings.
 */
using System;

namespace Mahjong.Balance
{
    [Serializable]
    public enum BalanceAction
    {
        None,
        Queue,
        Exit
    }

    /// <summary>
    /// 胡牌牌型信息
    /// </summary>
    [Serializable]
    public struct WinStyleInfo
    {
        public string raw;
        public string name;
        public string score;
    }
}
