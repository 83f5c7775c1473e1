/*
 * Reads a played hand from the server: the seat, the cards and, when present, their kind.
 */
using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 出牌：the seat, the cards it played and their kind.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Da_Pai>")]
    public struct DaPai : IResponse
    {
        public int seatIndex;
        public TCardNo[] cards;
        public TSITUANUCardNo uCardType;

        /// <summary>
        /// Fields start at index 2, after the header and room name.
        /// </summary>
        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            cards = GameImport.stringToCardNoArray(strList[3]);
            // A message with only four fields gives ucError as the kind instead of failing.
            uCardType = strList.Count > 4 ? (TSITUANUCardNo)int.Parse(strList[4]) : TSITUANUCardNo.ucError;
        }
    }
}
