/*
 * Defines the result messages of a finished hand: TWinCard for the winning card, TWinPaiXing for
 * the pattern totals, TWinMingTang with its TSingleMingTangInfo entries, TFenDing, and TFanXing
 * with TFanXingMoney for its per-seat money. Each is a struct carrying the same EventQueueMessage
 * attribute for the game.phz channel. Some build themselves from a server string list with Unpack.
 * Unpack reads fixed positions through int.Parse, so a short list or a non-numeric entry throws.
 * The others are filled elsewhere and reset with Clear.
 */
using UnityEngine;
using Components.GameLib.CrossPlatforming;
using System.Collections.Generic;


namespace PHZ
{
[GameBase.EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TWinCard
    {
        public int SeatIndex;
        public ScripCardType.TScripCardNo CardNo;
        public int FanPaoSeatIndex;
        public int FanPaoViewIndex;
        public ScripCardType.THuType HuType;
        /// <summary>
        /// Clear sets SeatIndex to -1 and FanPaoSeatIndex to -2, so IsZiMo is false after Clear.
        /// </summary>
        public bool IsZiMo { get { return SeatIndex == FanPaoSeatIndex; } }
        /// <summary>
        /// This is true only for a valid seat other than the winner's. For example, SeatIndex 1
        /// with FanPaoSeatIndex 2 and seatLimit 3 gives true. A FanPaoSeatIndex of 3, 1 or the
        /// cleared -2 gives false.
        /// </summary>
        public bool isFanPao(int seatLimit)
        {
            int tmpFanSeat = FanPaoSeatIndex;
            return (!IsZiMo) && tmpFanSeat >= 0 && tmpFanSeat < seatLimit;
        }
        public void Clear()
        {
            SeatIndex = -1;
            CardNo = ScripCardType.TScripCardNo.scBack;
            FanPaoSeatIndex = -2;
            HuType = ScripCardType.THuType.htNormal;
        }
    }

[GameBase.EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TWinPaiXing
    {
        public int HuXiTotalCount;
        public int TunCount;
        public TSinglePaiXing[] SinglePaiXing;
        public void Clear()
        {
            HuXiTotalCount = 0;
            TunCount = 0;
            // Clear sets an empty array rather than null, so code reading SinglePaiXing after
            // Clear can iterate it.
            SinglePaiXing = new TSinglePaiXing[0];
        }
    }
    [GameBase.EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TSingleMingTangInfo
    {
        public string MingTangType;
        public int BaseFanCount; 
        public int CardCount;   
        public int AddFanCount;
        public MingTangType mingTang;
        public static TSingleMingTangInfo[] Unpack(List<string> list)
        {
            // Each entry takes three strings: the first is the type name and the third is the base
            // fan count. CardCount and AddFanCount stay 0. Integer division drops a trailing
            // partial group, so seven strings give two entries.
            int itemSize = 3;
            int itemCount = list.Count / itemSize;
            TSingleMingTangInfo[] tmpSingleMingTangInfo = new TSingleMingTangInfo[itemCount];
            for (int i = 0; i < itemCount; ++i)
            {
                tmpSingleMingTangInfo[i] = new TSingleMingTangInfo()
                {
                    MingTangType = list[i * itemSize],
                    BaseFanCount = int.Parse(list[i * itemSize + 2]),
                };
                // mingTang is derived from the type string through MapMingTang.ParseServerMsg.
                tmpSingleMingTangInfo[i].mingTang = MapMingTang.ParseServerMsg(tmpSingleMingTangInfo[i].MingTangType);
            }
            return tmpSingleMingTangInfo;
        }

    }
    [GameBase.EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TWinMingTang
    {
        public int TotalFanCount;
        public int TunCount;
        public int TotalTunCount;
        public int TotalBetCount;
        public TSingleMingTangInfo[] MingTangInfos;

        public bool ContainsMingTang(string mingTang)
        {
            // MingTangInfos is null in a default struct, so Clear or Unpack must run before this
            // method or MingTangCount is used.
            TSingleMingTangInfo[] tmpS = MingTangInfos;
            for (int i = 0; i < tmpS.Length; ++i)
            {
                if (GameBase.SysImport.strIsEqualIgnoreCase(tmpS[i].MingTangType, mingTang))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 明唐数量
        /// </summary>
        public int MingTangCount { get { return MingTangInfos.Length; } }
        public void Clear()
        {
            TotalFanCount = 0;
            TunCount = 0;
            TotalTunCount = 0;
            TotalBetCount = 0;
            MingTangInfos = new TSingleMingTangInfo[0];
        }
        /// <summary>
        /// TotalBetCount comes from index 2 and TotalTunCount from index 3, and the other totals
        /// stay 0. With 13 strings, six are passed on, which gives two entries. Fewer than seven
        /// strings makes GetRange throw.
        /// </summary>
        public static TWinMingTang Unpack(List<string> strList)
        {
            TWinMingTang model = new TWinMingTang
            {
                TotalBetCount = int.Parse(strList[2]),
                TotalTunCount = int.Parse(strList[3]),
                MingTangInfos = TSingleMingTangInfo.Unpack(strList.GetRange(7, strList.Count - 7))//从下标七开始获取明堂信息

            };

            return model;
        }

    }

    [GameBase.EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TFenDing
    {
        public bool IsFenDing;
        public int TunCount;
        public void Clear()
        {
            IsFenDing = false;
            TunCount = 0;
        }
    }

    [GameBase.EventQueueMessage("", "game", Channel = "game.phz")]
    [System.Serializable]
    public struct TFanXing
    {
        public const string Header = Protocol.sg_FanXing;

        public int SeatIndex;
        public ScripCardType.TScripCardNo Card;
        public ScripCardType.TScripCardNo XingCard;
        public int XingCount;

        /// <summary>
        /// Reads four integers at indices 2 to 5, so the first two strings are not used here.
        /// </summary>
        public static TFanXing Unpack (List<string> list)
        {
            return new TFanXing
            {
                SeatIndex = int.Parse(list[2]),
                Card = (ScripCardType.TScripCardNo)int.Parse(list[3]),
                XingCard = (ScripCardType.TScripCardNo)int.Parse(list[4]),
                XingCount = int.Parse(list[5])
            };
        }
    }

    [GameBase.EventQueueMessage("", "game", Channel = "game.phz")]
    [System.Serializable]
    public struct TFanXingMoney
    {
        public const string Header = Protocol.sg_FanXing_Money;

        public Data[] datas;

        public static TFanXingMoney Unpack(List<string> list)
        {
            // Always builds three records, read as seat and money pairs at indices 2–3, 4–5 and
            // 6–7, so the list needs at least eight strings.
            int size = 3;
            Data[] ds = new Data[size];
            for (int i = 0; i < size; i++)
            {
                ds[i] = new Data(list.GetRange(2 + 2 * i, 2));
            }
            return new TFanXingMoney
            {
                datas = ds,
            };
        }

        [System.Serializable]
        public struct Data
        {
            public int SeatIndex;
            public int Money;

            /// <summary>
            /// Takes a two-string slice, with the seat first and the money second.
            /// </summary>
            public Data(List<string> list)
            {
                SeatIndex = int.Parse(list[0]);
                Money = int.Parse(list[1]);
            }
        }

    }
}
