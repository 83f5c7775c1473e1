namespace Components.Card
{
    /// <summary>
    /// The layout of a card area: a layout over card lists, as the areas and animations take it.
    /// </summary>
    public interface ICardsLayout : ICardsLayout<CardListObject>
    {
    }
}
