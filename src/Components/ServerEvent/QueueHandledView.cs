/*
 * Base for views that queue incoming models and play them one at a time through DoUpdateModel.
 * Without a scheduler, UpdateModel activates the object and starts a loop that drains the shared
 * queue, unless one is already running. With a scheduler, the view schedules itself, and Run
 * drains a snapshot of the queue. HandleFinish runs after each drain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Components.ServerEvent
{
    public struct ViewModel<T>
    {
        public T modelData;
        public Action onComplete;
    }

    public abstract class QueueHandledView<T> : ModelingViewObservable<T>, IScheduleable
    {
        Queue<ViewModel<T>> m_WaitingQueue = new Queue<ViewModel<T>>();
        Coroutine m_MsgHandler;
        protected abstract IEnumerator DoUpdateModel(T model, System.Action onComplete);
        protected abstract void HandleFinish();

        public IScheduler Scheduler { get; set; }

        public override void UpdateModel(T model, Action onComplete)
        {
            m_WaitingQueue.Enqueue(new ViewModel<T>
            {
                modelData = model,
                onComplete = onComplete
            });

            if (Scheduler != null)
            {
                Scheduler.Schedule(this);
            }
            else
            {
                // The running loop reads m_WaitingQueue itself, so models added while it runs are
                // picked up without a new coroutine. Deactivation stops coroutines, and OnDisable
                // clears the handle, so the next call restarts the loop.
                if (!gameObject.activeSelf || m_MsgHandler == null)
                {
                    gameObject.SetActive(true);
                    m_MsgHandler = StartCoroutine(HandleMessageLoop(m_WaitingQueue));
                }
            }
        }
        protected virtual void OnDisable()
        {
            m_MsgHandler = null;
        }

        public IEnumerator Run()
        {
            if (m_WaitingQueue.Count > 0)
            {
                // Copying and clearing means models that arrive during playback wait for the next
                // Run.
                var messages = new Queue<ViewModel<T>>(m_WaitingQueue);
                m_WaitingQueue.Clear();
                if (!gameObject.activeSelf)
                    gameObject.SetActive(true);
                yield return HandleMessageLoop(messages);
            }
        }

        public void SetScheduler(IScheduler scheduler)
        {
            Scheduler = scheduler;
        }

        IEnumerator HandleMessageLoop(Queue<ViewModel<T>> messages)
        {
            while (messages.Count > 0)
            {
                var modelData = messages.Dequeue();
                // Each model's coroutine finishes before the next one starts; the subclass decides
                // when to call onComplete.
                yield return DoUpdateModel(modelData.modelData, modelData.onComplete);
            }

            HandleFinish();
            m_MsgHandler = null;
        }

        /// <summary>
        /// Plays startState on layer 0 and waits until it is current. It then waits until endState
        /// is current and finally for endState's length.
        /// </summary>
        public static IEnumerator PlayAndWait(Animator animator, int startState, int endState)
        {
            animator.Play(startState, 0);
            while (animator.GetCurrentAnimatorStateInfo(0).shortNameHash != startState)
            {
                yield return null;
            }

            var info = default(AnimatorStateInfo);
            while ((info = animator.GetCurrentAnimatorStateInfo(0)).shortNameHash != endState)
            {
                yield return null;
            }

            yield return new WaitForSeconds(info.length);
        }
    }
}
