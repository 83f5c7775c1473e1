using GameBase;
using UnityEngine;

namespace Components.Notification
{
    public interface INotificationService
    {
        bool Add(LocalNotification notification);
        bool Remove(int id);
        bool CheckPermission();
        void Clear();
        void EnsurePermission();
        string WakeUpNotification();
    }

    public class NotificationService
    {
        private static INotificationService s_instance = null;

        public static INotificationService Instance
        {
            get
            {
                if (s_instance == null)
                {
#if UNITY_EDITOR
                    s_instance = new EditorNotificationService();
#elif UNITY_IOS
                    s_instance = new IOSNotificationService();     
#elif UNITY_ANDROID
					s_instance = new AndroidNotificationService();
#else
                    s_instance = new EditorNotificationService();
#endif
                }
                return s_instance;
            }
        }
        /// <summary>
        /// 通过通知进入应用
        /// </summary>
        /// <returns></returns>
        public static bool IsWakeUpByNotification()
        {
            return (NotificationService.Instance.WakeUpNotification()) != null;
        }

    }
}
