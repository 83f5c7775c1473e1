/*
 * Handles room communication for this game by extending RoomCommBase with request timeouts, exit
 * requests and a great-win handler. It passes the same dispatcher, event source and event receiver
 * to a TGameComm instance. That lets the TGameComm message handlers run alongside the base ones.
 */
using UnityEngine;
using System.Collections.Generic;
using GameBase;
using Components.GameLib.CrossPlatforming;
using Components.GameLib.GameEngine.Network;
using System.Linq;

namespace PHZ
{
    public class PHZRoomComm : RoomCommBase
    {
       protected ModelBase.TModelCommBase m_Comm = new TGameComm();
       protected override void AddDelayCounterProtocols(RequestDelayCounter delayCounter)
        {
            base.AddDelayCounterProtocols(delayCounter);
            // Each of the five client requests is paired with the server message that answers it.
            // All five are counted with the same 3000 timeout.
            var timeout = 3000;

            new [] {
                (Protocol.cg_Da_Pai, Protocol.sg_Da_Pai),
                (Protocol.cg_Eat_Pai, Protocol.sg_Eat_Pai),
                (Protocol.cg_Pen_Pai, Protocol.sg_Pen_Pai),
                (Protocol.cg_Win_Pai, Protocol.sg_Win_Pai),
                (Protocol.cg_Null_Pai, Protocol.sg_Select_Action_Cancel)}
            .ForEach(p => delayCounter.Count(p.Item1, p.Item2, timeout));

        }

        public override void analyzePlayerBaseInfo(ref GameUserInfoMsg chr, List<string> strList)
        {
            chr.Parse(strList, 0);
        }

       
        public override bool requireExitRoom(TRequestLogoutRoomMsg msg, long receiveTimeTicks)
        {
            // Sends the exit request only when a client connection exists, and returns whether it
            // was sent.
            if (m_Client != null)
            {
                var strList = RoomClientMsgFormat.formatRequireExitRoom(msg.RoomName, msg.UserName, msg.SeatIndex); 
                sendData(strList);
                return true;
            }
            return false;
        }

        protected override void registerMsgProcs()
        {
            // Base handlers are registered first. The great-win handler needs a dispatcher, but
            // m_Comm is wired up and registers its handlers even when there is none.
            base.registerMsgProcs();
            if (m_Dispatcher != null)
            {
                m_Dispatcher.registerMsgProc(RoomSrvMsgType.s_Great_Win, didReceiveGreatWin);
            }
            m_Comm.SetDispatch(m_Dispatcher);
            m_Comm.SetSendListener(this);
            m_Comm.RegisterAllMsgProcs();
        }
        public override void setClientEventSource(IReadableEventQueue eventQueue)
        {
            base.setClientEventSource(eventQueue);
            m_Comm.setClientEventSource(eventQueue);
        }
        public override void setCommEventReceiver(IWritableEventQueue receiver)
        {
            base.setCommEventReceiver(receiver);
            m_Comm.setCommEventReceiver(receiver);
        }
  
        private void didReceiveGreatWin(List<string> strList, long receivedTimeTicks)
        {
        }
    }
}
