/*
 * Base MonoBehaviour linking a view to two queues: it registers itself on a readable control queue
 * and pushes view requests into a writable receiver queue. Subclasses react through the empty
 * virtual hooks, which fire after the receiver is set, before leaving a control queue and after
 * joining one.
 */
using UnityEngine;


namespace GameBase
{
    public class EventQueueView : MonoBehaviour
    {
        protected IWritableEventQueue m_receiverQueue;
        protected IReadableEventQueue m_ctrlEventQueue;

        public void setViewEventReceiver(IWritableEventQueue eventQueue)
        {
            m_receiverQueue = eventQueue;
            OnViewEventQueueSet();
        }

        public virtual void setCtrlEventSource(IReadableEventQueue eventQueue)
        {
            // Passing the current queue again unregisters it and registers it afresh, firing both
            // hooks.
            if (m_ctrlEventQueue != null)
            {
                OnCtrlEventQueueRemoving();

                m_ctrlEventQueue.Unregister(this);
            }

            m_ctrlEventQueue = eventQueue;

            if (m_ctrlEventQueue != null)
            {
                m_ctrlEventQueue.Register(this);

                OnCtrlEventQueueAdded();
            }
        }

        protected virtual void OnCtrlEventQueueRemoving()
        {

        }

        protected virtual void OnCtrlEventQueueAdded()
        {

        }

        protected virtual void OnViewEventQueueSet()
        {

        }

        protected bool PushViewRequestEvent(object viewRequest)
        {
            // Returns false when no receiver queue has been set.
            return m_receiverQueue != null && m_receiverQueue.PushMsg(viewRequest);
        }

        protected virtual void OnDestroy()
        {
            // Leaves the control queue so a destroyed view stays registered nowhere.
            setCtrlEventSource(null);
        }
    }
}
