/*
 * Keys for a big-win event, both under the event/ prefix.
 */
namespace Nornerio.Bamboo.ServerEvent
{
    public static class BigWinEventNameSpace
    {
        public const string Money = "event/money";
        public const string Score = "event/score";
    }
}
