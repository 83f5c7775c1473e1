using System;
using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace NCGZ.Comm.Resp
{
    /// <summary>
    /// 出牌指示：seat, whether it leads the round, and the plays it may make, each a card list
    /// (';'-joined) and the plays joined by '|'. An empty or missing list means it can only pass.
    /// </summary>
    [EventQueueMessage("", NCGZRoomComm.Channel)]
    [CommHeader("<sg_Da_Pai_Select>")]
    public struct DaPaiSelect : IResponse
    {
        public int seatIndex;
        public bool isRoundLeader;
        public TCardNo[][] validCards;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            isRoundLeader = SysImport.strToBool(strList[3]);
            var options = strList.Count > 4 ? strList[4].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            validCards = Array.ConvertAll(options, GameImport.stringToCardNoArray);
        }
    }
}
