using GameBase;

namespace SDH.Comm
{
    /// <summary>
    /// Room comm of the game: registers every response nested in Resp and sends the requests the
    /// room controller queues.
    /// </summary>
    public class SDHRoomComm : RoomCommBase
    {
        public const string Channel = "game.sdh.comm";

        protected override void registerMsgProcs()
        {
            base.registerMsgProcs();
            if (m_Dispatcher != null)
            {
                //注册所有响应
                RegisterAllResponsesInType<Resp>();
            }
        }

        public void sendJiaoFenSelect(Req.JiaoFenSelect msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendJiaoZhuSelect(Req.JiaoZhuSelect msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendBasePai(Req.BasePai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendGiveUp(Req.GiveUp msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendDaPai(Req.DaPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }
    }
}
