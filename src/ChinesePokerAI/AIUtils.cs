/*
 * Maps card numbers to TSITUANUCardNo points and matches a point against one of the server's card
 * classes.
 */
namespace ChinesePokerAI
{
    /// <summary>
    /// 四团用的点数换算与牌类判断。
    /// </summary>
    public class AIUtils
    {
        public static TSITUANUCardNo no2stuno(TCardNo no)
        {
            // Casts through int, so it relies on TSITUANUCardNo numbering its points the same way
            // as TPDKUCardNo.
            return (TSITUANUCardNo)(int)AiCommon.cardNoToUCardNo[(int)no];
        }

        /// <summary>
        /// 牌类 validCard 是否包含点数 ucardNo。
        /// </summary>
        public static bool contains(TSITUANUCardNo validCard, TSITUANUCardNo ucardNo)
        {
            switch (validCard)
            {
                // Both any-point classes accept every point, while ucYYYZ accepts only the two
                // joker points.
                case TSITUANUCardNo.ucAnySame:
                case TSITUANUCardNo.ucAnyMore:
                    return true;
                case TSITUANUCardNo.ucYYYZ:
                    return ucardNo == TSITUANUCardNo.ucY || ucardNo == TSITUANUCardNo.ucZ;
                default:
                    return validCard == ucardNo;
            }
        }
    }
}
