/*
 * Keys of an interaction under interaction/: the three ButtonNameSpace keys under a new prefix,
 * plus Buttons and EventCloseable.
 */
namespace Nornerio.Bamboo.ServerEvent
{
    public static class InteractionNameSpace
    {
        public const string Title = "interaction/title";
        public const string OnClick = "interaction/on-click";
        public const string HoldEventWhenClick = "interaction/hold-event-when-click";
        public const string Buttons = "interaction/buttons";
        public const string EventCloseable = "interaction/event-closeable";
    }
}
