/*
 * Serializable game-channel message that pairs a seat index with a numeric youID.
 */
using System;
using GameBase;
using GameBase.LogModel;
using GameBase.Message.Migration;

namespace Common.GameModel.Flag
{
    [Serializable,EventQueueMessage("","game",Channel = "game")]
    public struct YouFlag
    {
        public int index;
        public int youID;

        public YouFlag(int index, int youID)
        {
            this.index = index;
            this.youID = youID;
        }
    }
}
