/*
 * Describes one local notification with a delay in seconds and a repeat interval. The two factory
 * methods differ only in setting Repeat.Day or Repeat.None.
 */
using System;
using GameBase;

namespace Components.Notification
{
    public class LocalNotification : INotification
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }

        /// <summary>
        /// Seconds from scheduling until the first firing. NotificationHelper sets long.MaxValue
        /// when no firing time can be worked out.
        /// </summary>
        public long DelaySec;
        public Repeat RepeatInterval;

        public static LocalNotification CreateDaily(int id, string type, string title, string content, long delaySec)
        {
            return new LocalNotification()
                {
                    Type = type,
                    Id = id,
                    Title = title,
                    Content = content,
                    DelaySec = delaySec,
                    RepeatInterval = Repeat.Day
                };
        }

        public static LocalNotification CreateOnce(int id, string type, string title, string content, long delaySec)
        {
            return new LocalNotification()
                {
                    Type = type,
                    Id = id,
                    Title = title,
                    Content = content,
                    DelaySec = delaySec,
                    RepeatInterval = Repeat.None
                };
        }


        public override string ToString()
        {
            // Content is printed under the label Body.
            return string.Format("Id:{0}, Type:{1}, Title:{2}, Body:{3}, DelaySec:{4}, Repeat:{5}",
                Id, Type, Title, Content, DelaySec, RepeatInterval);
        }
    }
}
