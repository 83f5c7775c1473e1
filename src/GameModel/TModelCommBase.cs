using GameBase;
using static GameBase.DispatchMessage;

namespace ModelBase
{
    /// <summary>
    /// An inner comm that a room comm carries for one part of a game: it registers its message
    /// procs on the room comm's dispatcher (SetDispatch), pushes what it parses to the room comm's
    /// receiver queue, takes requests from its client queue, and keeps the room comm as its sender
    /// (SetSendListener). Without a dispatcher nothing is registered; without a receiver queue
    /// pushed messages are dropped.
    /// </summary>
    public class TModelCommBase
    {
        protected DispatchMessage m_Dispatcher;
        protected ICommDataSender m_SendListener;
        protected IReadableEventQueue m_clientRequestQueue;
        protected IWritableEventQueue m_receiverQueue;

        public void SetDispatch(DispatchMessage dispatcher)
        {
            m_Dispatcher = dispatcher;
        }

        public void SetSendListener(ICommDataSender sendListener)
        {
            m_SendListener = sendListener;
        }

        public virtual void setClientEventSource(IReadableEventQueue eventQueue)
        {
            if (m_clientRequestQueue != null)
            {
                m_clientRequestQueue.Unregister(this);
            }

            m_clientRequestQueue = eventQueue;

            if (m_clientRequestQueue != null)
            {
                m_clientRequestQueue.Register(this);
            }
        }

        public virtual void setCommEventReceiver(IWritableEventQueue receiver)
        {
            m_receiverQueue = receiver;
        }

        /// <summary>
        /// 注册所有消息处理函数
        /// </summary>
        public virtual void RegisterAllMsgProcs()
        {
        }

        /// <summary>
        /// 删除所有消息处理函数
        /// </summary>
        public virtual void RemoveAllMsgProcs()
        {
        }

        protected bool RegisterMsgProc(string messageID, TMessageProc msgProc, TChannel channel = TChannel.chDefault)
        {
            return m_Dispatcher != null && m_Dispatcher.registerMsgProc(messageID, msgProc, channel);
        }

        protected bool RemoveMsgProc(string messageID)
        {
            return m_Dispatcher != null && m_Dispatcher.removeMsgProc(messageID);
        }

        protected bool PushMsg(object msg)
        {
            return m_receiverQueue != null && m_receiverQueue.PushMsg(msg);
        }
    }
}
