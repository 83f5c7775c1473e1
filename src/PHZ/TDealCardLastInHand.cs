using GameBase;

namespace PHZ
{
    /// <summary>
    /// The last dealt card goes into its owner's hand. It carries no fields: the card and seat are the ones kept from
    /// TDealCardLast.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TDealCardLastInHand
    {
    }
}
