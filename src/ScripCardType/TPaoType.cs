namespace ScripCardType
{
    /// <summary>
    /// Where the three cards of a Pao come from: ptActive onto a group on the table, ptHandCard from the hand.
    /// </summary>
    public enum TPaoType
    {
        ptActive = 0,
        ptHandCard = 1,
    }
}
