/*
 * Serializable game-channel message that pairs a seat index with a yes/no choice.
 */
using System;
using GameBase;
using GameBase.LogModel;
using GameBase.Message.Migration;

namespace Common.GameModel.Flag
{
    [Serializable,EventQueueMessage("","game",Channel = "game")]
    public struct DunFlag
    {
        public int index;
        public bool yes;

        public DunFlag(int index, bool yes)
        {
            this.index = index;
            this.yes = yes;
        }
    }
}
