namespace ScripCardType
{
    /// <summary>
    /// How a hand wins: which move makes the winning group, as numbered by the server; htNormal is the
    /// cleared value.
    /// </summary>
    public enum THuType
    {
        htNormal = 0,
        htTianHu,
        htTi,
        htPao,
        htWei,
        htButt,
        htWeiPao,
        htButtPao,
        htEatHead,
        htEatMiddle,
        htEatTrail,
        htEatSingle,
        htEatButt,
        htEat2710,
        htSingle,
    }
}
