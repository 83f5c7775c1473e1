using GameBase;

namespace PDK
{
    /// <summary>
    /// The server ended the run of games in this room (sg_Game_Over); it carries nothing.
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TGameOverMsg
    {
    }
}
