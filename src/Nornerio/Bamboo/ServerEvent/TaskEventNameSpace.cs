/*
 * One key, event/task, separate from the plural event/task-ids.
 */
namespace Nornerio.Bamboo.ServerEvent
{
    public static class TaskEventNameSpace
    {
        public const string Task = "event/task";
    }
}
