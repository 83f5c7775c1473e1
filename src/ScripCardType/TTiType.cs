namespace ScripCardType
{
    /// <summary>
    /// Where the cards of a Ti come from: all four from the hand (ttHand4), three from the hand (ttHand3) or
    /// from a Wei (ttWei).
    /// </summary>
    public enum TTiType
    {
        ttHand4 = 0,
        ttHand3 = 1,
        ttWei = 2,
    }
}
