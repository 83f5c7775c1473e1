/*
 * Parses the end-of-game scores into one entry per seat. Each entry carries a PlayerGameData
 * copied from PlayerGameData.Empty, with the values sent overwriting its fields.
 */
using System.Collections.Generic;
using GameBase;

namespace NCGZ.Comm.Resp
{
    /// <summary>
    /// 赢分：from index 2 one field a seat,
    /// "seat;grade;baseScore;gotScore;givenScore;dunScore;jokerScore;gradeScore;totalScore".
    /// Each seat's values are merged into its game data; the fields not sent stay unset (Empty).
    /// </summary>
    [EventQueueMessage("", NCGZRoomComm.Channel)]
    [CommHeader("<sg_Win_Fan>")]
    public struct WinFan : IResponse
    {
        public struct Data
        {
            public int seatIndex;
            public PlayerGameData gameData;
        }

        public Data[] dataList;

        public void Parse(List<string> strList, long ticks = 0)
        {
            dataList = new Data[strList.Count - 2];
            for (int i = 0; i < dataList.Length; i++)
            {
                var values = strList[i + 2].Split(';');
                // A copy of Empty is made, so the fields not set here keep Empty's values;
                // values[0] is the seat and is kept outside gameData.
                var gameData = new PlayerGameData(PlayerGameData.Empty)
                {
                    grade = (WinGrade)int.Parse(values[1]),
                    baseScore = int.Parse(values[2]),
                    gotScore = int.Parse(values[3]),
                    givenScore = int.Parse(values[4]),
                    dunScore = int.Parse(values[5]),
                    jokerScore = int.Parse(values[6]),
                    gradeScore = int.Parse(values[7]),
                    totalScore = int.Parse(values[8]),
                };
                // For "1;2;10;5;0;3;1;4;23", this gives seat 1, grade 2 cast to WinGrade,
                // baseScore 10 and so on through totalScore 23.
                dataList[i] = new Data { seatIndex = int.Parse(values[0]), gameData = gameData };
            }
        }
    }
}
