using GameBase;

namespace DDZ
{
    /// <summary>
    /// Room comm of the game: registers every response nested in DDZ.Comm.Resp and sends the
    /// requests of DDZ.Comm.Req that the room controller queues.
    /// </summary>
    public class DDZRoomComm : RoomCommBase
    {
        protected override void registerMsgProcs()
        {
            base.registerMsgProcs();
            if (m_Dispatcher != null)
            {
                //注册所有响应
                RegisterAllResponsesInType<Comm.Resp>();
            }
        }

        public void sendJiaoFenSelect(Comm.Req.JiaoFenSelect msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendDaPai(Comm.Req.DaPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendNullPai(Comm.Req.NullPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendDaoFan(Comm.Req.DaoFan msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }
    }
}
