using System;
using System.Collections.Generic;
using System.Text;
using GameBase.EngineImport;

namespace GameBase
{
    /// <summary>
    /// A connection to a game server in messages: its CardNetClient sends, its DispatchMessage
    /// hands each received message to the proc registered for its head. initComm sets both up (a
    /// hall hands its client and dispatcher on to the room this way) and registers the procs;
    /// update pumps the dispatcher.
    /// </summary>
    public class CommBase : ICommBase, ICommDataSender
    {
        protected CardNetClient m_Client;
        protected DispatchMessage m_Dispatcher;
        protected bool m_IsNeedNet;
        protected CommTimer m_Timer;
        private Encoding m_Encoding;

        public CardNetClient netCtrl
        {
            get { return m_Client; }
        }

        public DispatchMessage dispatcher
        {
            get { return m_Dispatcher; }
        }

        /// <summary>
        /// The text encoding of the messages; the game server's (SysImport) unless set.
        /// </summary>
        public Encoding CommunicationEncoding
        {
            get { return m_Encoding ?? SysImport.getCommunicationEncoding(); }
            set
            {
                m_Encoding = value;
                if (m_Dispatcher != null)
                {
                    m_Dispatcher.CommunicationEncoding = value;
                }
            }
        }

        /// <summary>
        /// A null netCtrl makes a client of its own when the net is needed; a null dispatcher
        /// makes a dispatcher of its own.
        /// </summary>
        public void initComm(CardNetClient netCtrl = null, DispatchMessage dispatcher = null, bool isNeedNet = true, bool isClearDispatcher = true)
        {
            m_IsNeedNet = isNeedNet;
            m_Client = netCtrl ?? (isNeedNet ? new CardNetClient() : null);
            if (m_Client != null)
            {
                m_Client.setNetIODelegate(this);
            }
            m_Dispatcher = dispatcher ?? new DispatchMessage();
            if (isClearDispatcher)
            {
                m_Dispatcher.clear();
            }
            m_Dispatcher.setNetIO(m_Client);
            if (m_Encoding != null)
            {
                m_Dispatcher.CommunicationEncoding = m_Encoding;
            }
            m_Timer = new CommTimer();
            registerMsgProcs();
        }

        protected virtual void registerMsgProcs()
        {
        }

        /// <summary>
        /// Registers a proc for a message head on the dispatcher initComm set up.
        /// </summary>
        public void RegisterMsgAfterInitComm(string header, DispatchMessage.TMessageProc msgProc)
        {
            if (m_Dispatcher != null && header != null)
            {
                m_Dispatcher.registerMsgProc(header, msgProc);
            }
        }

        public bool connectComm(string hostName, int port)
        {
            return m_Client != null && m_Client.connect(hostName, port);
        }

        public void retainSuperBlockCount()
        {
            if (m_Dispatcher != null)
            {
                m_Dispatcher.retainSuperBlockCount();
            }
        }

        public void releaseSuperBlockCount()
        {
            if (m_Dispatcher != null)
            {
                m_Dispatcher.releaseSuperBlockCount();
            }
        }

        public void RetainBlockCount(DispatchMessage.TChannel channel)
        {
            if (m_Dispatcher != null)
            {
                m_Dispatcher.RetainBlockCount(channel);
            }
        }

        public void ReleaseBlockCount(DispatchMessage.TChannel channel)
        {
            if (m_Dispatcher != null)
            {
                m_Dispatcher.ReleaseBlockCount(channel);
            }
        }

        public virtual void closeComm()
        {
            if (m_Client != null)
            {
                m_Client.setNetIODelegate(null);
                m_Client.close();
                m_Client = null;
            }
            if (m_Dispatcher != null)
            {
                m_Dispatcher.setNetIO(null);
                m_Dispatcher = null;
            }
        }

        /// <summary>
        /// Lets go of the client and the dispatcher, which stay open for whoever took them over,
        /// unless isClosed closes them.
        /// </summary>
        public void disableComm(bool isClosed = false)
        {
            if (isClosed)
            {
                closeComm();
                return;
            }
            if (m_Client != null)
            {
                m_Client.setNetIODelegate(null);
            }
            m_Client = null;
            m_Dispatcher = null;
        }

        public virtual void update(long msElapsed)
        {
            if (m_Timer != null)
            {
                m_Timer.update(msElapsed);
            }
            List<string> strList;
            while (m_Dispatcher != null && m_Dispatcher.dispatchMessage(m_IsNeedNet, out strList))
            {
            }
        }

        public virtual bool sendData(List<string> strList)
        {
            if (m_Client == null || strList == null)
            {
                return false;
            }
            UnityImport.printStringList("SendMsg:", strList, DateTime.Now.Ticks);
            return m_Client.sendData(CommunicationEncoding, strList);
        }

        public virtual void didReceiveNetState(TNetStateInfo netStateInfo)
        {
        }

        public virtual void analyzePlayerBaseInfo(ref GameUserInfoMsg chr, List<string> strList)
        {
            chr.Parse(strList, 0);
        }

        protected TGuideMessage parseGuideMessage(List<string> strList)
        {
            return CommHelper.Parse<TGuideMessage>(strList, 0);
        }

        /// <summary>
        /// &lt;sh_Avatar_Item&gt;, user name, category, combine key[, remaining time].
        /// </summary>
        protected Components.Avatar.AvatarItem parseAvatarItem(List<string> strList)
        {
            long remainTime = -1L;
            if (strList.Count > 4)
            {
                long.TryParse(strList[4], out remainTime);
            }
            return Components.Avatar.AvatarItem.Parse(strList[2], strList[3], remainTime);
        }
    }
}
