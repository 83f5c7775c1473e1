/*
 * Schedules notifications in the editor as timers only. Each id maps to a coroutine on the
 * AppController that waits DelaySec and then runs an empty action, so nothing is displayed.
 * Permission is always reported as granted, and no launch notification is ever reported.
 */
using System.Collections.Generic;
using Common;
using GameBase;
using UnityEngine;

namespace Components.Notification
{
    internal class EditorNotificationService : INotificationService
    {
        private Dictionary<int, Coroutine> m_Coroutines = new Dictionary<int, Coroutine>();

        public bool Add(LocalNotification notification)
        {
            int id = notification.Id;
            // Adding an id that is already scheduled first stops the old timer, so each id has at
            // most one.
            if (m_Coroutines.ContainsKey(id))
            {
                Remove(id);
            }
            // DelaySec is cast to float, so a value such as long.MaxValue becomes a very long
            // wait.
            Coroutine coroutine = AppController.Instance.StartCoroutine(CoroutineAnimCreator.DelayAction((float)notification.DelaySec, () =>
            {
            }));
            // Entries stay in the map after their wait ends, until they are removed or cleared.
            m_Coroutines.Add(id, coroutine);
            return true;
        }

        public bool Remove(int id)
        {
            if (m_Coroutines.ContainsKey(id))
            {
                AppController.Instance.StopCoroutine(m_Coroutines[id]);
                m_Coroutines.Remove(id);
                return true;
            }
            return false;
        }

        public bool CheckPermission()
        {
            return true;
        }

        public void Clear()
        {
            // Without an AppController instance the coroutines are not stopped, but the map is
            // still emptied.
            if (AppController.HasInstance)
            {
                foreach (var co in m_Coroutines)
                {
                    AppController.Instance.StopCoroutine(co.Value);   
                }
            }
            m_Coroutines.Clear();
        }

        public void EnsurePermission()
        {
        }

        public string WakeUpNotification()
        {
            return null;
        }
    }
}
