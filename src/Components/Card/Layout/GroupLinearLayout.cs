namespace Components.Card.Layout
{
    /// <summary>
    /// The linear layout of a hand shown in rows of groups; the bid views widen or narrow the gap
    /// between its rows (rowMargin) while a hand is on show.
    /// </summary>
    public class GroupLinearLayout : LinearLayout
    {
    }
}
