/*
 * A serializable seat-layout value holding the seating direction and the player count. Two values
 * are equal when both fields match.
 */
using System;

namespace Components.PlayerInfo
{
    /// <summary>
    /// 玩家座位布局模型
    /// </summary>
    [Serializable]
    public struct PlayerSeatModel
    {
        /// <summary>
        /// 顺时针还是逆时针
        /// </summary>
        public PlayerSeatType seatType;
        /// <summary>
        /// 玩家人数
        /// </summary>
        public int playerCount;

        public override bool Equals(object obj)
        {
            if (!(obj is PlayerSeatModel))
            {
                return false;
            }

            // Only a boxed PlayerSeatModel reaches this cast; null or any other type has already
            // returned false.
            PlayerSeatModel model = (PlayerSeatModel)obj;
            return seatType == model.seatType &&
                   playerCount == model.playerCount;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
