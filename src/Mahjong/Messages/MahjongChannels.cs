/*
 * Channel name constants for mahjong messages: comm, view and UI under game.mahjong. They are
 * const, so attributes such as EventQueueMessage can use them.
 */
using GameBase;
using LitJson;
using Logger = DebugWrapper.Logger;

namespace Mahjong.Messages
{
    public static class MahjongChannels
    {
        public const string csChannelComm = "game.mahjong.comm";
        public const string csChannelView = "game.mahjong.view";
        public const string csChannelUI   = "game.mahjong.ui";
    }
}
