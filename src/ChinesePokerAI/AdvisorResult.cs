/*
 * Holds a hint's two card lists. Null in either means no change there, and Empty, like
 * default(AdvisorResult), has both null.
 */
namespace ChinesePokerAI
{
    /// <summary>
    /// 出牌提示的结果：needAdd 是要再选上的牌，needRemove 是要取消选择的牌，
    /// 两者都可以为 null（表示不变）。
    /// </summary>
    public struct AdvisorResult
    {
        public static readonly AdvisorResult Empty = new AdvisorResult(null, null);

        public TCardNo[] needAdd;
        public TCardNo[] needRemove;

        public AdvisorResult(TCardNo[] needAdd, TCardNo[] needRemove = null)
        {
            this.needAdd = needAdd;
            this.needRemove = needRemove;
        }
    }
}
