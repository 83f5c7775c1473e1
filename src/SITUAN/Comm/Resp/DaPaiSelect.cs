using System;
using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 出牌指示：the seat that acts (controlSeatIndex) and the seat whose hand it plays (seatIndex; the
    /// partner's when the player controls it), the turn key to send back, whether it leads the round, and
    /// the plays it may make, "ucard;count" joined by '|'. No plays (an empty or missing field) means it can
    /// only pass: ValidCards is null then.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Da_Pai_Select>")]
    public struct DaPaiSelect : IResponse
    {
        public int controlSeatIndex;
        public int seatIndex;
        public int key;
        public bool isRoundLeader;
        public ValidCard[] ValidCards;

        public bool IsSelf { get { return controlSeatIndex == seatIndex; } }

        public void Parse(List<string> strList, long ticks = 0)
        {
            controlSeatIndex = int.Parse(strList[2]);
            seatIndex = int.Parse(strList[3]);
            key = int.Parse(strList[4]);
            isRoundLeader = SysImport.strToBool(strList[5]);
            var options = strList.Count > 6 ? strList[6].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            ValidCards = options.Length == 0 ? null : Array.ConvertAll(options, option =>
            {
                var values = option.Split(';');
                return new ValidCard((TSITUANUCardNo)int.Parse(values[0]), int.Parse(values[1]));
            });
        }
    }
}
