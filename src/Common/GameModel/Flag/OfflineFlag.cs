/*
 * Serializable game-channel message reporting a seat's offline state and whether that seat counts
 * as having run away.
 */
using System;
using GameBase;
using GameBase.LogModel;
using GameBase.Message.Migration;

namespace Common.GameModel.Flag
{
    [Serializable,EventQueueMessage("","game",Channel = "game")]
    public struct OfflineFlag
    {
        public int index;
        /// <summary>
        /// 状态
        /// </summary>
        public bool isOffline;
        /// <summary>
        /// 是否逃跑
        /// </summary>
        public bool isRunAway;

        /// <summary>
        /// isRunAway defaults to false, so a plain disconnect is not marked as a runaway.
        /// </summary>
        public OfflineFlag(int index, bool Offline, bool isRunAway = false)
        {
            this.index = index;
            isOffline = Offline;
            this.isRunAway = isRunAway;
        }
    }
}
