/*
 * Extends the shared mahjong room communicator with this variant's dice and win-score response
 * types, and adds three piao request senders that each hand the message and tick count to
 * AssembleAndSend.
 */
using CSMJ.Messages;
using GameBase;
using Mahjong;
using UnityEngine;

namespace CSMJ.Logic {
    public class CSMJRoomComm : MahjongRoomComm<CSMJResp.DiceDrop, CSMJResp.WinFan> {
        protected override void registerMsgProcs() {
            base.registerMsgProcs();
            // Response registration is skipped when no dispatcher exists, and it runs after the
            // base handlers are set up.
            if (m_Dispatcher != null) {
                //注册所有响应
                this.RegisterAllResponsesInType<CSMJResp>();
            }
        }

        public void sendPiaoSupport(CSMJReq.PiaoSupport msg, long ticks) {
            this.AssembleAndSend(msg, ticks);
        }

        public void sendPiaoJoin(CSMJReq.PiaoJoin msg, long ticks) {
            this.AssembleAndSend(msg, ticks);
        }

        public void sendPiaoExit(CSMJReq.PiaoExit msg, long ticks) {
            this.AssembleAndSend(msg, ticks);
        }
    }
}
