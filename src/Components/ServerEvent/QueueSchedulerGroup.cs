/*
 * Hands out one QueueRunScheduler per key, creating it lazily as a new component on this
 * GameObject and reusing it on later calls with the same key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Components.ServerEvent
{
    public class QueueSchedulerGroup : MonoBehaviour
    {
        private Dictionary<string, QueueRunScheduler> m_Schedulers = new Dictionary<string, QueueRunScheduler>();

        public IScheduler GetScheduler(string key)
        {
            QueueRunScheduler scheduler = null;
            if (!m_Schedulers.TryGetValue(key, out scheduler))
            {
                scheduler = gameObject.AddComponent<QueueRunScheduler>();
                m_Schedulers.Add(key, scheduler);
            }

            return scheduler;
        }
    }
}
