/*
 * Lookup helpers that turn card numbers and the server's pattern characters into TPDKUCardNo
 * points.
 */
namespace ChinesePokerAI
{
    /// <summary>
    /// 跑得快（及斗地主）用的点数换算：TCardNo 到 TPDKUCardNo，以及服务器牌型串里的单个字符
    /// （'3'..'9','T','J','Q','K','A','2','Y','Z'，与 TPDKUCardNo 的名字一致）到 TPDKUCardNo。
    /// </summary>
    public class AiCommon
    {
        /// <summary>
        /// Indexed by (int)TCardNo: 0 is the back, 1 to 52 are four runs of A to K, and 53 and 54
        /// are the jokers. For example, indexes 3, 16, 29 and 42 all give uc3. An index outside
        /// 0..54 throws.
        /// </summary>
        public static readonly TPDKUCardNo[] cardNoToUCardNo = {
            TPDKUCardNo.ucError, //牌背
            TPDKUCardNo.ucA,TPDKUCardNo.uc2,TPDKUCardNo.uc3,TPDKUCardNo.uc4,TPDKUCardNo.uc5,TPDKUCardNo.uc6,TPDKUCardNo.uc7,TPDKUCardNo.uc8,TPDKUCardNo.uc9,TPDKUCardNo.ucT,TPDKUCardNo.ucJ,TPDKUCardNo.ucQ,TPDKUCardNo.ucK,
            TPDKUCardNo.ucA,TPDKUCardNo.uc2,TPDKUCardNo.uc3,TPDKUCardNo.uc4,TPDKUCardNo.uc5,TPDKUCardNo.uc6,TPDKUCardNo.uc7,TPDKUCardNo.uc8,TPDKUCardNo.uc9,TPDKUCardNo.ucT,TPDKUCardNo.ucJ,TPDKUCardNo.ucQ,TPDKUCardNo.ucK,
            TPDKUCardNo.ucA,TPDKUCardNo.uc2,TPDKUCardNo.uc3,TPDKUCardNo.uc4,TPDKUCardNo.uc5,TPDKUCardNo.uc6,TPDKUCardNo.uc7,TPDKUCardNo.uc8,TPDKUCardNo.uc9,TPDKUCardNo.ucT,TPDKUCardNo.ucJ,TPDKUCardNo.ucQ,TPDKUCardNo.ucK,
            TPDKUCardNo.ucA,TPDKUCardNo.uc2,TPDKUCardNo.uc3,TPDKUCardNo.uc4,TPDKUCardNo.uc5,TPDKUCardNo.uc6,TPDKUCardNo.uc7,TPDKUCardNo.uc8,TPDKUCardNo.uc9,TPDKUCardNo.ucT,TPDKUCardNo.ucJ,TPDKUCardNo.ucQ,TPDKUCardNo.ucK,
            TPDKUCardNo.ucY,TPDKUCardNo.ucZ,
        };

        private const string csUCardChars = "3456789TJQKA2YZ";

        /// <summary>
        /// 不认识的字符返回 ucError。
        /// </summary>
        public static TPDKUCardNo charToUCardNo(char ch)
        {
            // The character's position plus one is the point: '3' gives (TPDKUCardNo)1, lowercase
            // 't' is upper-cased and gives 8, and 'Z' gives 15.
            int idx = csUCardChars.IndexOf(char.ToUpperInvariant(ch));
            return idx < 0 ? TPDKUCardNo.ucError : (TPDKUCardNo)(idx + 1);
        }
    }
}
