namespace ScripCardType
{
    /// <summary>
    /// 卡牌的常量
    /// </summary>
    public class TScripCardConst
    {
        #region 常用常量

        /// <summary>
        /// 牌桌上花卡的数量
        /// </summary>
        public static readonly int csHuaCount = 10;

        /// <summary>
        /// Kept as const, unlike the readonly fields, so it can be used where a compile-time
        /// constant is required.
        /// </summary>
        public const int csEatTypeTreeCount = 43;

        /// <summary>
        /// 牌与牌之间的间距
        /// </summary>
        public static readonly int csDistance = 40;

        /// <summary>
        /// 吃的方式种数
        /// </summary>
        public static readonly int csEatTypeEnumCount = 6;

        /// <summary>
        /// 牌背的索引
        /// </summary>
        public static readonly int csIndexBack = 0;

        /// <summary>
        /// 小牌起始索引
        /// </summary>
        public static readonly int csXiaoCardIndex = 1;

        /// <summary>
        /// 大牌起始索引
        /// </summary>
        public static readonly int csDaCardIndex = 11;

        #endregion
    }
}
