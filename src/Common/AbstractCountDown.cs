/*
 * Abstract MonoBehaviour contract for a seat countdown display: callers set IsPeace and a seat
 * model, start a countdown for a seat with its remaining seconds, and then either only Stop it or
 * Clear it.
 */
using GameBase;
using UnityEngine;

namespace Common
{
    abstract public class AbstractCountDown : MonoBehaviour
    {
        public bool IsPeace
        {
            get;
            set;
        }

        /// <summary>
        /// 通用的倒计时
        /// </summary>
        /// <param name="st"></param>
        /// <param name="remainSec"></param>
        abstract public void Countdown(TSeatType st, float remainSec);

        /// <summary>
        /// 倒计时停止
        /// </summary>
        abstract public void Clear();

        /// <summary>
        /// 仅停止倒计时，不做任何清理工作
        /// </summary>
        public abstract void Stop();

        public abstract void SetSeatModel(Components.PlayerInfo.PlayerSeatModel seatModel);
    }
}
