namespace GameModel
{
    /// <summary>
    /// 游戏消息类型
    /// </summary>
    public class TGameCommonMsgType
    {
        /// <summary>
        /// 通知
        /// </summary>
        public const string sg_Begin_Play = "<sg_Begin_Play>";
    }
}
