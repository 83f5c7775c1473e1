using System;
using GameBase;
using Mahjong.Messages;

namespace Mahjong.Model
{
    /// <summary>
    /// The end of a round on screen: a draw (callback runs once the draw screen has faded out) or
    /// a win, whose screen shows only when the winner is the own seat.
    /// </summary>
    [EventQueueMessage("", MahjongChannels.csChannelView)]
    public class GameOverModel
    {
        public bool isDrawGame;
        public TSeatType winnerWind;
        public Action callback;
    }
}
