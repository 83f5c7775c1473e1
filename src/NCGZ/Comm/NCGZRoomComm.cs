using GameBase;

namespace NCGZ.Comm
{
    /// <summary>
    /// Room comm of the game: registers the server messages of NCGZ.Comm.Resp (and the play echo,
    /// Req.DaPai) and sends the play request.
    /// </summary>
    public class NCGZRoomComm : RoomCommBase
    {
        public const string Channel = "game.ncgz.comm";

        protected override void registerMsgProcs()
        {
            base.registerMsgProcs();
            if (m_Dispatcher != null)
            {
                //注册所有响应
                RegisterResponseProc<Resp.FaPai>();
                RegisterResponseProc<Resp.DaPaiSelect>();
                RegisterResponseProc<Req.DaPai>();
                RegisterResponseProc<Resp.QiPai>();
                RegisterResponseProc<Resp.DaPaiResult>();
                RegisterResponseProc<Resp.HandPai>();
                RegisterResponseProc<Resp.UpdateScores>();
                RegisterResponseProc<Resp.CardCountHint>();
                RegisterResponseProc<Resp.WinFan>();
            }
        }

        public void sendDaPai(Req.DaPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }
    }
}
