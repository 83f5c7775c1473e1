/*
 * Numbers the cards so that a big card's value is its small counterpart's plus ten: scDa_3 is 13,
 * which is scXiao_3 plus 10.
 */
namespace ScripCardType
{
    /// <summary>
    /// 字牌编号：0 是牌背，1-10 是小字一到十，11-20 是大字壹到拾
    /// （与 TScripCardConst.csXiaoCardIndex / csDaCardIndex 一致）。
    /// </summary>
    public enum TScripCardNo
    {
        scBack = 0,
        scXiao_1 = 1,
        scXiao_2 = 2,
        scXiao_3 = 3,
        scXiao_4 = 4,
        scXiao_5 = 5,
        scXiao_6 = 6,
        scXiao_7 = 7,
        scXiao_8 = 8,
        scXiao_9 = 9,
        scXiao_10 = 10,
        scDa_1 = 11,
        scDa_2 = 12,
        scDa_3 = 13,
        scDa_4 = 14,
        scDa_5 = 15,
        scDa_6 = 16,
        scDa_7 = 17,
        scDa_8 = 18,
        scDa_9 = 19,
        scDa_10 = 20,
        /// <summary>
        /// 有效牌（非牌背）的范围
        /// </summary>
        scAliveBegin = scXiao_1,
        /// <summary>
        /// scAliveEnd equals scDa_10 itself, so the face-card range is closed, and a loop over it
        /// must run up to and including this value.
        /// </summary>
        scAliveEnd = scDa_10,
    }
}
