/*
 * Declares the repeat intervals, the shared identity and text of a notification, and id ranges set
 * aside for particular uses.
 */
using UnityEngine;

namespace Components.Notification
{
    public enum Repeat
    {
        None = 0,
        Minute,
        Hour,
        Day,
        Week,
        Month
    }

    public interface INotification
    {
        int Id { get; set; }
        string Type { get; set; }
        string Title { get; set; }
        string Content { get; set; }
    }

    public class DefaultId
    {
        //1xxx系统保留值，用作测试
        public const int Reserved = 1000;
        //2xxx道具次日提醒
        public const int PropBegin = 2000;
        /// <summary>
        /// Upper bound of the prop reminder range that starts at PropBegin.
        /// </summary>
        public const int PropEnd = 3000;
    }
}
