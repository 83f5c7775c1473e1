namespace ChinesePokerAI
{
    /// <summary>
    /// 四团的点数：与 TPDKUCardNo 同一编号（3 最小，2 在 A 之上，ucY 小王，ucZ 大王），
    /// 其后是服务器合法牌里用到的牌类：三小王一大王、任意同点、任意同点多张。
    /// </summary>
    public enum TSITUANUCardNo
    {
        ucError = 0,
        uc3 = 1,
        uc4 = 2,
        uc5 = 3,
        uc6 = 4,
        uc7 = 5,
        uc8 = 6,
        uc9 = 7,
        ucT = 8,
        ucJ = 9,
        ucQ = 10,
        ucK = 11,
        ucA = 12,
        uc2 = 13,
        ucY = 14,
        ucZ = 15,
        ucYYYZ = 16,
        ucAnySame = 17,
        ucAnyMore = 18,
    }
}
