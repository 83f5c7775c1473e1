namespace Components.Card
{
    /// <summary>
    /// Where a card stands in its hand, as a valuer works it out: its face value, the group it
    /// belongs to, and that group's rank (a higher groupValue sorts first).
    /// </summary>
    public struct CardValue
    {
        public int faceValue;
        public int groupId;
        public int groupValue;
    }
}
