/*
 * Connects the game's server responses to handlers on the dispatcher held by RoomCommBase, and
 * passes outgoing requests to the base's AssembleAndSend. registerMsgProcs runs the base
 * registration before its own. It registers none of the game's responses when there is no
 * dispatcher. Each send method forwards its request and its ticks value unchanged, adding no
 * checks or conversions of its own.
 */
using GameBase;

namespace SITUAN.Comm
{
    /// <summary>
    /// Room comm of the game: registers the server messages of SITUAN.Comm.Resp and sends the
    /// requests of SITUAN.Comm.Req that the room controller queues.
    /// </summary>
    public class SITUANRoomComm : RoomCommBase
    {
        public const string Channel = "game.situan.comm";

        protected override void registerMsgProcs()
        {
            // The base's registrations run first, so the game's responses are added after whatever
            // the base has already set up.
            base.registerMsgProcs();
            // With no dispatcher the method ends after the base call, and none of the game's
            // response handlers are registered.
            if (m_Dispatcher != null)
            {
                //注册所有响应
                RegisterResponseProc<Resp.FanPai>();
                RegisterResponseProc<Resp.FaPai>();
                RegisterResponseProc<Resp.Dun>();
                RegisterResponseProc<Resp.XiaYu>();
                RegisterResponseProc<Resp.DaPaiSelect>();
                RegisterResponseProc<Resp.DaPai>();
                RegisterResponseProc<Resp.NullPai>();
                RegisterResponseProc<Resp.PaiFen>();
                RegisterResponseProc<Resp.Achievement>();
                RegisterResponseProc<Resp.DaPaiResult>();
                RegisterResponseProc<Resp.CardCountHint>();
                RegisterResponseProc<Resp.HandPai>();
                RegisterResponseProc<Resp.BasePai>();
                RegisterResponseProc<Resp.WinFan>();
                RegisterResponseProc<Resp.WinNone>();
                RegisterResponseProc<Resp.WinNoneMoney>();
                // The liang-pai and pop responses come as question, answer and select messages;
                // the select ones share their names with the request types sent below.
                RegisterResponseProc<Resp.LiangPaiQuestionSelect>();
                RegisterResponseProc<Resp.LiangPaiQuestion>();
                RegisterResponseProc<Resp.LiangPaiSelect>();
                RegisterResponseProc<Resp.LiangPai>();
                RegisterResponseProc<Resp.PopQuestion>();
                RegisterResponseProc<Resp.PopAnswer>();
                RegisterResponseProc<Resp.PopQuestionSelect>();
                RegisterResponseProc<Resp.PopAnswerSelect>();
            }
        }

        /// <summary>
        /// The send methods differ only in the request type they accept; each hands the message and
        /// ticks straight to AssembleAndSend.
        /// </summary>
        public void sendDaPai(Req.DaPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendNullPai(Req.NullPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendLiangPaiQuestionSelect(Req.LiangPaiQuestionSelect msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendLiangPaiSelect(Req.LiangPaiSelect msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendPopQuestionSelect(Req.PopQuestionSelect msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendPopAnswerSelect(Req.PopAnswerSelect msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }
    }
}
