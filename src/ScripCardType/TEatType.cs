namespace ScripCardType
{
    /// <summary>
    /// The ways to eat a card, numbered as the bits of the server's eat-type tree (bit n is value n); etNull
    /// fills the unused places. etTop is etHead: the card at the top of a run of three.
    /// </summary>
    public enum TEatType
    {
        etNull = 0,
        etHead = 1,
        etMiddle = 2,
        etTrail = 3,
        etHitchSingle = 4,
        etHitchDouble = 5,
        et2710 = 6,
        etTop = etHead,
    }
}
