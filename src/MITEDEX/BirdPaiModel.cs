/*
 * Holds the bird-tile result for one round: the drawn tiles, which of them hit, the bird score,
 * and a held-back balance message plus the callback that forwards it when the view closes.
 */
using System.Collections.Generic;
using GameBase;

namespace MITEDEX
{
    /// <summary> 扎鸟牌界面数据
    [EventQueueMessageAttribute("", "game.mj.view")]
    public class BirdPaiModel
    {
        /// <summary> 自己是否胡牌 
        public bool isWinner;
        /// <summary> 买的8张鸟列表 
        public List<int> tiles;
        /// <summary> 命中的鸟列表 
        public List<int> hits;
        /// <summary> 鸟得分数
        public int birdScore;
        public System.Action<TGameBalanceMsg, long> onReceiveGameBalance;
        public TGameBalanceMsg balanceMsg;
        public long receiveTimeTicks;
        
        public Components.Game.NextGameModel NextGameModel;
    }
}
