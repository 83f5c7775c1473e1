/*
 * Room communicator for this variant, bound to NCMJResp's dice and win-score types and naming the
 * channel its responses are queued on.
 */
using GameBase;
using Mahjong;
using NCMJ.Comm;

namespace NCMJ.Comm {
    public class NCMJRoomComm : MahjongRoomComm<NCMJResp.DiceDrop, NCMJResp.WinFan> {
        public const string Channel = "game.ncmj.comm";

        protected override void registerMsgProcs() {
            base.registerMsgProcs();
            if (m_Dispatcher != null) {
                // Both action-key flags are static, so turning them off here affects every reader
                // of these flags.
                Mahjong.Messages.Resp.useActionKey = false;
                Mahjong.Messages.Req.useActionKey = false;
                //注册所有响应
                this.RegisterAllResponsesInType<NCMJResp>();
            }
        }
    }
}
