using System;
using GameBase;
using Mahjong.Messages;

namespace Mahjong.Model
{
    /// <summary>
    /// The dice on the table: ask the own seat to roll (onRoll sends the request), show a roll
    /// of the given points at a seat, or clear them away.
    /// </summary>
    [EventQueueMessage("", MahjongChannels.csChannelView)]
    public class DiceModel
    {
        public enum Action
        {
            Request,
            Roll,
            Clear,
        }

        public Action action;
        public WindDirection wind;
        public int[] points;
        public bool isHistory;
        public System.Action onRoll;
    }
}
