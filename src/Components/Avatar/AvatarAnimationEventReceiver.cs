/*
 * Forwards string animation events on a GameObject into a UniRx Subject that AvatarAnimation
 * subscribes to.
 */
using UnityEngine;

using UniRx;

// ReSharper disable once CheckNamespace

namespace Components.Avatar
{
    public class AvatarAnimationEventReceiver : MonoBehaviour
    {
        // 此类仅仅是一个中转站，无需事件队列，
        // 事件队列交给播放者来维护
        public Subject<string> Events = new Subject<string>();

        public void OnEvent(string event_id)
        {
            this.Events.OnNext(event_id);
        }

        /// <summary>
        /// Adds the receiver only when absent, so repeated calls on one object share the same
        /// Subject.
        /// </summary>
        public static Subject<string> GetEventsFrom(GameObject obj)
        {
            return obj.GetOrAddComponent<AvatarAnimationEventReceiver>().Events;
        }
    }
}
