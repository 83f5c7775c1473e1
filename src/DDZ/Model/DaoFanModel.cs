/*
 * Records the DaoFanType choices of a round. opType holds the option offered to each seat, infos
 * holds the chosen type and multiplier per seat, and dealerSeat holds the dealer. Seats here come
 * from server data as 0, 1 or 2 and are used directly as array positions. SetOpType and
 * SetPlayerDaoFan both create their arrays on first use with three slots.
 */
using System;
using System.Linq;
using GameBase;
using GameBase.Clojure.Runtime;

namespace DDZ.Model
{
    [Serializable]
    [EventQueueMessage("", "game.ddz.view")]
    public class DaoFanModel
    {
        [Serializable]
        public class Info
        {
            public TSeatType seat = TSeatType.stInvalid;    //此处的seatType是Server date with 0
            public DaoFanType type;
            public int multiplier;
        }

        /// <summary>
        /// Indexed by the seat cast to int. A seat outside 0 to 2 throws IndexOutOfRangeException
        /// in SetOpType.
        /// </summary>
        public DaoFanType[] opType;
        public Info[] infos;
        public TSeatType dealerSeat;
        public Action onRequest;
        public Action<int, string> onUpdateBubble;   //int SeatType是Server seat value，需要返回seat value， string 是气泡内容。

        public DaoFanModel Clone()
        {
            return new DaoFanModel
            {
                opType = SysImport.ArrayCopy(opType),
                infos = SysImport.ArrayCopy(infos), 
                dealerSeat = dealerSeat,
            };
        }

        /// <summary>
        /// 此处要注意 seat 是Server Date运算得到，所以是 0，1，2，不是枚举的值
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="type"></param>
        public void SetOpType(TSeatType seat, DaoFanType type)
        {
            if (opType == null)
            {
                opType = new DaoFanType[3];
            }
            opType[(int)seat] = type;
        }

        /// <summary>
        /// Returns the entry whose seat matches. If there is none, it returns the first free slot:
        /// a null entry, or one whose seat casts to a negative number. It returns null when infos
        /// is null, or when no slot matches and none is free.
        /// </summary>
        public Info FindInfo(TSeatType seat)
        {
            if(infos == null)
                return null;
            var info = infos.FirstOrDefault(i => i != null && i.seat == seat);
            return info ?? infos.FirstOrDefault(i => i == null || (int)i.seat < 0);
        }

        public void SetPlayerDaoFan(TSeatType seat, DaoFanType type, int multiplier)
        {
            // Three empty Info objects are created up front, each with seat stInvalid, so FindInfo
            // has slots to hand out.
            if(infos == null)
                infos = new Info[] { new Info(), new Info(), new Info() };
            // A seat seen before reuses its slot. A new seat claims the next free one, so at most
            // three distinct seats can be recorded before FindInfo returns null here.
            var info = FindInfo(seat);
            info.seat = seat;
            info.type = type;
            info.multiplier = multiplier;
        }
    }
}
