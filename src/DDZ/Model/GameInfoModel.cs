/*
 * Snapshot of the bid, bomb count, base cards and give-up, spring and history flags, built by
 * DDZRoomData.MakeGameInfo for the view event queue.
 */
using System;
using ChinesePokerAI;
using GameBase;
using GameBase.Clojure.Runtime;

namespace DDZ.Model
{
    [Serializable]
    [EventQueueMessage("", "game.ddz.view")]
    public class GameInfoModel
    {
        public int askedScore;
        public int bombCount;
        public TCardNo[] baseCards;
        public bool isGiveUp;
        public bool isSpring;
        public bool isHistory;
    }
}
