/*
 * Serializable settlement summary for one unit: name, optional multiple, money change and win
 * flag.
 */
using System;

namespace GameBase
{
    /// <summary>
    /// 简单结算信息
    /// </summary>
    [Serializable]
    public class BalanceSimpleModel
    {
        public string unitName;
        public long? multiple;
        public long moneyChange;
        public bool isWinner;
    }
}
