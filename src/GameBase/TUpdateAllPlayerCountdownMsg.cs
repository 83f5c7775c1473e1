using System;
using UnityEngine;

namespace GameBase
{
    /// <summary>
    /// The countdowns of every seat that has one (&lt;sg_CountDown&gt;).
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdateAllPlayerCountdownMsg
    {
        public TUpdatePlayerCountdownMsg[] Countdowns;

        /// <summary>
        /// The countdown view's model: each seat's deadline, from now (unscaled time), in the slot
        /// of its view seat (seatIndexToView maps a server seat), with the given tip.
        /// </summary>
        public Common.CountdownModel ToViewModel(Func<int, TSeatType> seatIndexToView, string tip)
        {
            var model = new Common.CountdownModel
            {
                expireTimeList = new float[TOnlineGameInfos.instance().minPlayerCount],
                tip = tip,
                gameType = Common.AppController.GameType,
                SeatModel = RoomCommDataBase.GetRoomSeatModel(),
            };
            foreach (var countdown in Countdowns)
            {
                var seat = seatIndexToView(countdown.SeatIndex);
                model.expireTimeList[(int)seat] = Time.unscaledTime + countdown.CountdownTimeMs / 1000f;
            }
            return model;
        }
    }
}
