/*
 * Match-three keys carry no prefix, unlike the event/ keys, so lookups must use bare strings such
 * as now-score.
 */
namespace Nornerio.Bamboo.ServerEvent
{
    public static class MatchThreeNameSpace
    {
        public const string LastScore = "last-score";
        public const string NowScore = "now-score";
        public const string MatchCount = "match-count";
        public const string MatchHits = "match-hits";
        public const string RemainTimeCount = "remain-time-count";
        public const string TotalTimeCount = "total-time-count";
    }
}
