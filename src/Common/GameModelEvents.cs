using GameBase;

namespace Common
{
    /// <summary>
    /// The model events that carry nothing: leaving the hall, and entering and leaving the
    /// settlement.
    /// </summary>
    public partial class GameModelEvents
    {
        /// <summary>
        /// 离开大厅
        /// </summary>
        [EventQueueMessage(Channel = "game.model.common")]
        public struct ExitHall
        {
        }

        /// <summary>
        /// 进入结算
        /// </summary>
        [EventQueueMessage(Channel = "game.model.common")]
        public struct EnterBalance
        {
        }

        /// <summary>
        /// 离开结算
        /// </summary>
        [EventQueueMessage(Channel = "game.model.common")]
        public struct ExitBalance
        {
        }
    }
}
