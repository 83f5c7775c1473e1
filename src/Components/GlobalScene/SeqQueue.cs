/*
 * Publishes view models through an IPub one at a time, in insertion order. SeqPush appends an
 * entry and starts publishing only when the list was empty. Each published entry is removed after
 * Publish completes or throws, and then its onComplete runs. For the single-argument overloads
 * that callback is ContinuePush, which starts the next unpushed head. ForcePush inserts ahead of
 * all waiting entries and publishes at once, so it can run alongside an entry already in flight.
 */
using System;
using System.Collections.Generic;
using Nornerio.Bamboo.PubSub;

namespace Components.GlobalScene
{
    public class SeqQueue
    {
        private const string TAG = "#ViewModelControlller#SeqQueue";

        public class PendingData
        {
            public object modelData;
            public Action onComplete;
            /// <summary>
            /// Set before publishing, so the same entry is not published a second time.
            /// </summary>
            public bool pushed;
        }

        private IPub pub;

        private List<PendingData> pendingList = new List<PendingData>();

        public SeqQueue(IPub pub)
        {
            this.pub = pub;
        }

        public void SeqPush(object model, Action onComplete)
        {
            // When the list is not empty, the new entry waits for a ContinuePush. If a custom
            // onComplete never calls ContinuePush, later entries keep waiting until something
            // does.
            var isFirst = pendingList.Count == 0;
            pendingList.Add(new PendingData() {modelData = model, onComplete = onComplete});
            if (isFirst)
            {
                Push(pendingList[0]);
            }
        }

        public void ContinuePush()
        {
            if (pendingList.Count == 0)
            {
                return;
            }

            var top = pendingList[0];
            if (!top.pushed)
            {
                Push(top);
            }
        }

        public void ForcePush(object model, Action onComplete)
        {
            var pendingData = new PendingData() {modelData = model, onComplete = onComplete};
            // With the list [A pushed, B waiting], the new entry goes in at index 1, ahead of B.
            var firstNotPushIndex = pendingList.FindIndex(d => !d.pushed);
            if (firstNotPushIndex >= 0)
            {
                pendingList.Insert(firstNotPushIndex, pendingData);
            }
            else
            {
                pendingList.Add(pendingData);
            }

            Push(pendingData);
        }

        private async void Push(PendingData data)
        {
            if (data.pushed)
            {
                DebugWrapper.LogError(TAG + data.modelData + " is pushed");
                return;
            }

            data.pushed = true;
            try
            {
                await pub.Publish(data.modelData);
            }
            catch (Exception err)
            {
                DebugWrapper.LogException(err);
            }

            // Removal happens after the await whether publishing succeeded or threw, so a failed
            // model still lets the queue move on.
            pendingList.Remove(data);

            data.onComplete();
        }

        public void SeqPush(object model)
        {
            SeqPush(model, ContinuePush);
        }

        public void ForcePush(object model)
        {
            ForcePush(model, ContinuePush);
        }
    }
}
