/*
 * Serializable per-seat dealer flag queued on the game channel, carrying a seat index, a
 * three-state choice and a dealer count, plus a lookup of which game signs start with the flag
 * hidden.
 */
using System;
using Common.GameModel.Flag;
using GameBase;
using GameBase.LogModel;
using GameBase.Message.Migration;

namespace Common.GameModel.Flag
{
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public struct DealerFlag
    {
        public int index;
        public bool? setYes;

        public int dealerTimes;

        public DealerFlag(int index, bool? setYes, int dealerTimes = 0)
        {
            this.index = index;
            this.setYes = setYes;
            this.dealerTimes = dealerTimes;
        }

        /// <summary>
        /// Returns false only for the seven listed signs; any other value, including null, matches
        /// no case and falls through to true.
        /// </summary>
        public static bool IsInitShow(string gameSign)
        {
            switch (gameSign)
            {
                case "3DDDZ":
                case "3DNCGZ":
                case "3DSDH":
                case "3DEDH":
                case "3DEQW":
                case "3DSREQW":
                case "3DSITUAN":

                    return false;
            }

            return true;
        }
    }
}
