/*
 * Keys of a button under button/; InteractionNameSpace repeats the same three under interaction/.
 */
namespace Nornerio.Bamboo.ServerEvent
{
    public static class ButtonNameSpace
    {
        public const string Title = "button/title";
        public const string OnClick = "button/on-click";
        public const string HoldEventWhenClick = "button/hold-event-when-click";
    }
}
