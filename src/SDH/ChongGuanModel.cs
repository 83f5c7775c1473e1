using System;
using Common.GameModel;
using Components.Card;
using Components.PlayerInfo;
using GameBase;

namespace SDH
{
    /// <summary>
    /// 冲关：the seat that played it (screen seat index), its level (1-based), the cards it shows
    /// and every seat's money change.
    /// </summary>
    [EventQueueMessage("game.sdh.view", "game")]
    [Serializable]
    public class ChongGuanModel
    {
        public PlayerSeatModel seatModel;
        public int index;
        public int level;
        public CardCmds cardActon;
        public MoneyChangeModel moneyChange;
    }
}
