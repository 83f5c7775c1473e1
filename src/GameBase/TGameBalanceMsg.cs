namespace GameBase
{
    /// <summary>
    /// A hand has ended (&lt;sg_Win_Balance&gt;): the room comm holds further messages (super
    /// block) until the game has shown the balance.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TGameBalanceMsg
    {
    }
}
