/*
 * Carries whether the queue overlay should show, plus the optional action run when queueing is
 * cancelled.
 */
using System;

namespace Components.Queue
{
    [Serializable]
    public struct QueueModel
    {
        public bool isQueue;
        public Action onCancel;

        public QueueModel(bool isQueue, Action onCancel = null)
        {
            this.isQueue = isQueue;
            this.onCancel = onCancel;
        }
    }
}
