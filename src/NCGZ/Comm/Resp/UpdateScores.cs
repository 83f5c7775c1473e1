using System.Collections.Generic;
using GameBase;

namespace NCGZ.Comm.Resp
{
    /// <summary>
    /// 积分：from index 2 one field a seat, "seat;dunCount;jokerCount;gotScore".
    /// </summary>
    [EventQueueMessage("", NCGZRoomComm.Channel)]
    [CommHeader("<sg_Update_Scores>")]
    public struct UpdateScores : IResponse
    {
        public struct Data
        {
            public int seatIndex;
            public int dunCount;
            public int jokerCount;
            public int gotScore;
        }

        public Data[] dataList;

        public void Parse(List<string> strList, long ticks = 0)
        {
            // One entry per field after the first two; a message with only two fields yields an
            // empty array.
            dataList = new Data[strList.Count - 2];
            for (int i = 0; i < dataList.Length; i++)
            {
                // A field "2;1;0;15" gives seat 2, dunCount 1, jokerCount 0 and gotScore 15; a
                // field with fewer parts throws.
                var values = strList[i + 2].Split(';');
                dataList[i] = new Data
                {
                    seatIndex = int.Parse(values[0]),
                    dunCount = int.Parse(values[1]),
                    jokerCount = int.Parse(values[2]),
                    gotScore = int.Parse(values[3]),
                };
            }
        }
    }
}
