using GameBase;

namespace PDK
{
    /// <summary>
    /// The server asks the client to show the review guide (sg_Review_Guide); it carries nothing.
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TReviewGuideMsg
    {
    }
}
