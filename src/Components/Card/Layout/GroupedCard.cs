namespace Components.Card.Layout
{
    /// <summary>
    /// A card as a grouping layout holds it in its rows.
    /// </summary>
    public struct GroupedCard
    {
        public ICardObject card;
    }
}
