/*
 * Runs scheduled tasks one at a time as coroutines, in the order they were queued. On enable it
 * hands itself to each IScheduleable found on the tasks objects and starts a loop that drains the
 * queue and then checks again every frame. Schedule only enqueues. Clear drops the queue and, if a
 * task is mid-run, restarts the loop so that run is abandoned. onRunning and onIdle bracket each
 * batch of work drained in one pass.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Components.ServerEvent
{

    public class QueueRunScheduler : MonoBehaviour, IScheduler
    {
        [SerializeField] private GameObject[] tasks;
        private IScheduleable[] scheduleables;

        private Queue<IScheduleable> m_TaskQueue = new Queue<IScheduleable>();

        private IScheduleable m_Current = null;
        private void OnEnable()
        {
            InitScheduleables();
            StartCoroutine(WorkingLoop());
        }

        private void InitScheduleables()
        {
            if (tasks == null)
            {
                return;
            }

            tasks.Where(t => t != null).Select(t => t.GetComponent<IScheduleable>()).Where(s => s != null)
                .ForEach(s =>
                {
                    s.SetScheduler(this);
                });
        }

        private void PushStatusEvent(bool isRunning)
        {
            var onEvent = isRunning ? onRunning : onIdle;
            onEvent?.Invoke();
        }

        IEnumerator WorkingLoop()
        {
            while (true)
            {
                var needPushEvent = m_TaskQueue.Count > 0;
                if (needPushEvent) PushStatusEvent(true);
                while (m_TaskQueue.Count > 0)
                {
                    m_Current = m_TaskQueue.Dequeue();
                    // Back-to-back entries of the same task collapse into one run, so a queue of
                    // A, A, B, A runs A, B, A.
                    while (m_TaskQueue.Count > 0 && m_TaskQueue.Peek() == m_Current)
                    {
                        m_TaskQueue.Dequeue();
                    }

                    PushStatusEvent(true);
                    yield return m_Current.Run();
                }
                // onIdle fires only after a pass that found work, so an empty queue does not
                // repeat it every frame.
                if (needPushEvent) PushStatusEvent(false);
                m_Current = null;
                yield return null;
            }
        }
        
        public void Schedule(IScheduleable task)
        {
            m_TaskQueue.Enqueue(task);
        }

        public void Clear()
        {
            m_TaskQueue.Clear();
            if (m_Current != null)
            {
                StopAllCoroutines();
                StartCoroutine(WorkingLoop());
            }
        }

        [SerializeField] public UnityEvent onIdle;
        [SerializeField] public UnityEvent onRunning;
    }
    
}
