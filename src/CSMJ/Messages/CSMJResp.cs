/*
 * Parses the server's variant-specific messages from a list of string fields. Each Parse reads
 * fixed positions and converts numbers with int.Parse, so a missing or non-numeric field throws.
 * The game messages start reading at field 2, while PiaoStatus and PiaoSupport start at field 1.
 * The controller's matching recv methods consume the parsed structs.
 */
using System.Collections.Generic;
using GameBase;
using Mahjong;
using Mahjong.Messages;
using CSMJ.Messages;

namespace CSMJ.Messages
{
    public class CSMJResp
    {
        [EventQueueMessage("", "game.mahjong.comm")]
        [CommHeader("<sg_Dice_Drop>")]
        public struct DiceDrop: IResponse
        {
            public int seatIdx;
            public int rndSeed;

            public void Parse(List<string> strList, long ticks)
            {
                seatIdx = int.Parse(strList[2]);
                rndSeed = int.Parse(strList[3]);
            }
        }

        [EventQueueMessage("", "game.mahjong.comm")]
        [CommHeader("<sg_Bird_Pai>")]
        public struct BirdPai : IResponse
        {
            public int tileCode;
            public int seatIndex;
            public BirdType birdType;

            public void Parse(List<string> strList, long ticks)
            {
                this.tileCode = int.Parse(strList[2]);
                this.seatIndex = int.Parse(strList[3]);
                // The controller counts every bird type other than NoEffect as a hit.
                this.birdType = (BirdType)int.Parse(strList[4]);
            }
        }

        [EventQueueMessage("", "game.mahjong.comm")]
        [CommHeader("<sg_KaiPai_Hu>")]
        public struct KaiPaiHu : IResponse
        {
            public int seatIndex; // 开牌胡者座位号
            public string type; // MT115001C 天听，MT115001B 超级(红中杠)
            public int[] tileCodes;

            public void Parse(List<string> strList, long ticks) {
                this.seatIndex = int.Parse(strList[2]);
                this.type = strList[3];
                this.tileCodes = MessageHelper.ParseTileCodeList(strList[4]);
            }
        }

        [EventQueueMessage("", "game.mahjong.comm")]
        [CommHeader("<sg_Win_Fan>")]
        public struct WinFan : IResponse
        {
            public int seatIndex;
            /// <summary>
            /// 总番数，如果有起手胡或旺牌，最高番数不超过 10 分
            /// </summary>
            /// <value>The total score.</value>
            public int totalScore;
            /// <summary>
            /// 起手分数
            /// </summary>
            /// <value>The qishouhu score.</value>
            public int qishouhuScore;
            /// <summary>
            /// 常规分数，如果总番数超过10，则只记录到10
            /// </summary>
            /// <value>The normal score.</value>
            public int normalScore;
            public List<WinInfo> winInfos;

            public void Parse(List<string> strList, long ticks)
            {
                this.seatIndex = int.Parse(strList[2]);
                this.totalScore = int.Parse(strList[3]);
                this.qishouhuScore = int.Parse(strList[4]);
                this.normalScore = int.Parse(strList[5]);
                this.winInfos = new List<WinInfo>();
                // The remaining fields come in type and score pairs starting at field 6. Example:
                // fields 6 to 9 holding "X", "3", "Y", "2" give two entries, X with 3 and Y with
                // 2.
                for (int idx = 6; idx < strList.Count; idx += 2)
                {
                    var type = strList[idx];
                    var score = int.Parse(strList[idx + 1]);
                    winInfos.Add(new WinInfo(type, score));
                }
            }
        }

		[EventQueueMessage("", "game.mahjong.comm")]
		[CommHeader("<s_Piao_Status>")]
		public struct PiaoStatus : IResponse
		{
			public string username;
			public bool isOn;

			public void Parse(List<string> strList, long ticks)
			{
				this.username = strList[1];
				// Field 1 is the username, which the controller matches to a seat; field 2 is
				// turned into a bool by SysImport.strToBool.
				this.isOn = SysImport.strToBool(strList[2]);
			}

			public override string ToString()
			{
				return string.Format("<PiaoStatus> [username = {0}, isOn={1}]", username, isOn);
			}
		}

		[EventQueueMessage("", "game.mahjong.comm")]
		[CommHeader("<s_Piao_Support>")]
		public struct PiaoSupport : IResponse
		{
			public bool isSupported;

			public void Parse(List<string> strList, long ticks)
			{
				this.isSupported = SysImport.strToBool(strList[1]);
			}

			public override string ToString()
			{
				return string.Format("<PiaoSupport> [isSupported={0}]", isSupported);
			}
		}

		[EventQueueMessage("", "game.mahjong.comm")]
		[CommHeader("<s_Piao_Balance>")]
		public struct PiaoBalance : IResponse
		{
			public long[] scores;

			public void Parse(List<string> strList, long ticks)
			{
				// Always allocates four slots. Field 2 goes to slot 0, field 3 to slot 1 and so
				// on, each parsed as int and widened to long; slots with no matching field stay 0.
				scores = new long[4];
				for (int i = 2; i < strList.Count; i++)
				{
					scores[i - 2] = int.Parse(strList[i]);
				}
			}
		}
    }
}
