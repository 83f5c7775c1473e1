/*
 * Turns received messages, already split into string lists, into typed message structs. Each
 * parser reads fields from fixed positions starting at index 2. Required fields go through
 * int.Parse, so a non-numeric field throws FormatException and a short list throws
 * ArgumentOutOfRangeException. Some trailing fields are optional and get a default when the list
 * is too short. Card and enum values are cast from ints without a range check. Flags count as true
 * only for the text "1".
 */
using System;
using System.Collections.Generic;
using Components.Cam;
using GameBase;
using Common;
using ScripCardType;

namespace PHZ
{
    public class ParseRoomProtocol
    {
        #region 基础房间协议解析
        //发牌协议
        public static TDealCard ParseDealCard(List<string> strList)
        {
            TDealCard dealCard = new TDealCard();
            dealCard.SeatIndex = int.Parse(strList[2]);
            dealCard.CardNos = TScripCardCommonFunction.StrListToScripCardNos(strList, 3);
            return dealCard;
        }

        //发摸来的牌协议
        public static TDealCardLast ParseDealCardLast(List<string> strList)
        {
            TDealCardLast dealCardLast = new TDealCardLast();
            dealCardLast.SeatIndex = int.Parse(strList[2]);
            dealCardLast.CardNo = (TScripCardNo)int.Parse(strList[3]);
            return dealCardLast;
        }

        //HexStr字符串转换为吃牌类型树
        private static List<TEatType>[] HexStrToEatTypeTree(string eatStr)
        {
            // Decodes 43 hex pairs, so a non-empty string needs at least 86 characters. Each pair
            // is a bitmask in which bit k adds TEatType k to that entry's list. For example, "05"
            // is 5, binary "101", which gives types 0 and 2. An empty or null string returns 43
            // null entries.
            List<TEatType>[] hexArr = new List<TEatType>[43];
            if (!string.IsNullOrEmpty(eatStr))
            {
                var eatBins = new string[hexArr.Length];
                for (int i = 0; i < 43; ++i)
                {
                    eatBins[i] = Convert.ToString(int.Parse(string.Format("{0}{1}", eatStr[i * 2], eatStr[i * 2 + 1]), System.Globalization.NumberStyles.HexNumber), 2);
                    hexArr[i] = new List<TEatType>();

                    // The loop walks the binary string from its last character, which is the
                    // lowest bit. Length - j - 1 turns the character position back into the bit
                    // number.
                    for (int j = eatBins[i].Length - 1; j >= 0; --j)
                    {
                        if (eatBins[i][j] == '1')
                        {
                            hexArr[i].Add((TEatType)(eatBins[i].Length - j - 1));
                        }
                    }
                }
            }
            return hexArr;
        }

        /// <summary>
        /// Fields 4 to 6 are the butt, win and eat flags, field 7 is the hex eat tree and field 8
        /// is the action key.
        /// </summary>
        public static TSelectAction ParseSelectAction(List<string> strList)
        {
            TSelectAction selectAction = new TSelectAction();
            selectAction.SeatIndex = int.Parse(strList[2]);
            selectAction.CardNo = (TScripCardNo)int.Parse(strList[3]);
            selectAction.CanButt = SysImport.strIsEqualIgnoreCase("1", strList[4]);
            selectAction.CanWin = SysImport.strIsEqualIgnoreCase("1", strList[5]);
            selectAction.CanEat = SysImport.strIsEqualIgnoreCase("1", strList[6]);

            selectAction.EatTypeTree = HexStrToEatTypeTree(strList[7]);
            selectAction.ActionKey = int.Parse(strList[8]);
            // Messages with only nine fields still parse: both trailing flags then default to
            // true.
            selectAction.CanCancel = strList.Count > 9 ? SysImport.strIsEqualIgnoreCase("1", strList[9]) : true;
            selectAction.AlwaysCanAction = strList.Count > 10 ? SysImport.strIsEqualIgnoreCase("1", strList[10]) : true;
            return selectAction;
        }

        public static TSelectActionCancel ParseSelectActionCancel(List<string> strList)
        {
            TSelectActionCancel selectActionCancel = new TSelectActionCancel();
            selectActionCancel.SeatIndex = int.Parse(strList[2]);
            return selectActionCancel;
        }

        public static TSeizeCard ParseSeizeCard(List<string> strList)
        {
            TSeizeCard seizeCard = new TSeizeCard();
            seizeCard.SeatIndex = int.Parse(strList[2]);
            seizeCard.CardNo = (TScripCardNo)int.Parse(strList[3]);
            return seizeCard;
        }

        public static TTableHuXi ParseTableHuXi(List<string> strList)
        {
            TTableHuXi tableHuXi = new TTableHuXi();
            tableHuXi.SeatIndex = int.Parse(strList[2]);
            tableHuXi.HuXiCount = int.Parse(strList[3]);
            return tableHuXi;
        }

        public static TBaKuai ParseBaKuai(List<string> strList)
        {
            TBaKuai baKuai = new TBaKuai();
            baKuai.SeatIndex = int.Parse(strList[2]);
            // When the flag field is missing, the message itself counts as a ba kuai.
            baKuai.IsBaKuai = strList.Count > 3 ? SysImport.strIsEqualIgnoreCase("1", strList[3]) : true;
            return baKuai;
        }

        public static TWeiCard ParseWeiCard(List<string> strList)
        {
            TWeiCard weiCard = new TWeiCard();
            weiCard.SeatIndex = int.Parse(strList[2]);
            weiCard.CardNo = (TScripCardNo)int.Parse(strList[3]);
            weiCard.IsChouWei = SysImport.strIsEqualIgnoreCase("1", strList[4]);
            return weiCard;
        }

        public static TPaoCard ParsePaoCard(List<string> strList)
        {
            TPaoCard paoCard = new TPaoCard();
            paoCard.SeatIndex = int.Parse(strList[2]);
            paoCard.CardNo = (TScripCardNo)int.Parse(strList[3]);
            paoCard.PaoType = (TPaoType)int.Parse(strList[4]);
            return paoCard;
        }

        public static TTiCard ParseTiCard(List<string> strList)
        {
            TTiCard tiCard = new TTiCard();
            tiCard.SeatIndex = int.Parse(strList[2]);
            tiCard.CardNo = (TScripCardNo)int.Parse(strList[3]);
            tiCard.TiType = (TTiType)int.Parse(strList[4]);
            return tiCard;
        }

        public static TBuZhang ParseBuZhang(List<string> strList)
        {
            TBuZhang buZhang = new TBuZhang();
            buZhang.SeatIndex = int.Parse(strList[2]);
            buZhang.CardNo = (TScripCardNo)int.Parse(strList[3]);
            return buZhang;
        }

        public static TDaCard ParseDaCard(List<string> strList)
        {
            TDaCard daCard = new TDaCard();
            daCard.SeatIndex = int.Parse(strList[2]);
            daCard.CardNo = (TScripCardNo)int.Parse(strList[3]);
            daCard.IsHandCard = SysImport.strIsEqualIgnoreCase("1", strList[4]);
            return daCard;
        }

        public static TEatCard ParseEatCard(List<string> strList)
        {
            TEatCard eatCard = new TEatCard();
            eatCard.SeatIndex = int.Parse(strList[2]);
            eatCard.CardNo = (TScripCardNo)int.Parse(strList[3]);
            // Every field after the card is an eat type. For example, seven fields give three
            // types, and exactly four give an empty array.
            int eatTypeCount = strList.Count - 4;
            eatCard.EatTypeTree = new TEatType[eatTypeCount];
            for (int i = 4; i < 4 + eatTypeCount; ++i)
            {
                eatCard.EatTypeTree[i - 4] = (TEatType)int.Parse(strList[i]);
            }

            return eatCard;
        }

        public static TButtCard ParseButtCard(List<string> strList)
        {
            TButtCard buttCard = new TButtCard();
            buttCard.SeatIndex = int.Parse(strList[2]);
            buttCard.CardNo = (TScripCardNo)int.Parse(strList[3]);
            return buttCard;
        }

        public static TWinCard ParseWinCard(List<string> strList)
        {
            TWinCard winCard = new TWinCard();
            winCard.SeatIndex = int.Parse(strList[2]);
            winCard.CardNo = (TScripCardNo)int.Parse(strList[3]);
            winCard.FanPaoSeatIndex = int.Parse(strList[4]);
            winCard.HuType = (THuType) int.Parse(strList[5]);
            return winCard;
        }

		public static TChooseHit ParseChooseHit(List<string> strList){
			var val = new TChooseHit ();
			val.actionKey = int.Parse (strList [2]);
			// The seat is optional and becomes -1 when the message has only three fields.
			val.seatIndex = strList.Count > 3 ? int.Parse (strList [3]) : -1;
			return val;
		}

		public static TWinNone ParseWinNone(List<string> strList){
            return new TWinNone
            {
                Count = int.Parse(strList[2]),
                CanLeaveFree=SysImport.strIsEqualIgnoreCase("1", strList[3])
            };
		}

		public static TRunAway ParseRunAway(List<string> strList){
			return new TRunAway () {
                SeatIndex = int.Parse(strList[2]),
                IsOffLine=SysImport.strIsEqualIgnoreCase("1", strList[3])
            };
		}

		/// <summary>
		/// Here the player name comes before the seat index.
		/// </summary>
		public static TReturn ParseReturn(List<string> strList){
			return new TReturn () {
                PlayerName = strList[2],
                SeatIndex = int.Parse(strList[3])
            };
		}

        public static THandCard ParseHandCard(List<string> strList)
        {
            THandCard handCard = new THandCard();
            handCard.SeatIndex = int.Parse(strList[2]);
            // The hand arrives as one ';'-separated field, unlike the deal messages, which spread
            // cards across fields.
            handCard.CardNos = TScripCardCommonFunction.StrToScripCardNos(strList[3], ";");
            // 为了兼容
            if (strList.Count >= 5)
            {
                handCard.WinCardNo = (TScripCardNo)int.Parse(strList[4]);
            }
            return handCard;
        }

        public static THandWeiCard ParseHandWeiCard(List<string> strList)
        {
            THandWeiCard handWeiCard = new THandWeiCard();
            handWeiCard.SeatIndex = int.Parse(strList[2]);
            handWeiCard.CardNos = TScripCardCommonFunction.StrListToScripCardNos(strList, 3);
            return handWeiCard;
        }

        public static THandTiCard ParseHandTiCard(List<string> strList)
        {
            THandTiCard handTiCard = new THandTiCard();
            handTiCard.SeatIndex = int.Parse(strList[2]);
            handTiCard.CardNos = TScripCardCommonFunction.StrListToScripCardNos(strList, 3);
            return handTiCard;
        }

        /// <summary>
        /// Field 2 is the entry count, followed by one triple per entry: seat, seconds and the
        /// bank-time flag. For example, a count of 2 reads indices 3 to 8. Each entry gets the
        /// caller's receive ticks.
        /// </summary>
        public static TMsgCountDown ParseCountDown(List<string> strList, long receiveTimeTicks)
        {
            int count = int.Parse(strList[2]);
            List<TCountDown> countDownList = new List<TCountDown>();
            for (int i = 0; i < count; ++i)
            {
                TCountDown countDown = new TCountDown();
                countDown.SeatIndex = int.Parse(strList[3 + i * 3]);
                countDown.CountDown = int.Parse(strList[3 + i * 3 + 1]);
                countDown.IsBankTime = (int.Parse(strList[3 + i * 3 + 2]) == 1);
                countDownList.Add(countDown);
            }
            TMsgCountDown msgCountDown = new TMsgCountDown();
            msgCountDown.ListCountDown = countDownList;
            msgCountDown.ReceiveTime = receiveTimeTicks;
            return msgCountDown;
        }

        // 胡牌牌型
        // PaiXing => <sg_Win_PaiXing> HuXiTotalCount TunCount {SinglePaiXing}+
        // CardNos CardTypeName HuXiCount
        private static TSinglePaiXing[] PasrsePaiXing(List<string> strLis, int startIndex, int itemCount)
        {
            // Integer division drops any leftover fields. For example, 10 fields with start 4 and
            // groups of 3 give 2 pattern entries.
            int paiXingCount = (strLis.Count - startIndex) / itemCount;
            var paiXings = new TSinglePaiXing[paiXingCount];
            for (int i = 0; i < paiXingCount; ++i)
            {
                var p = new TSinglePaiXing();
                p.CardNos = TScripCardCommonFunction.StrToScripCardNos(strLis[startIndex + i * itemCount], ";");
                p.CardTypeName = strLis[startIndex + i * itemCount + 1];
                p.HuXiCount = int.Parse(strLis[startIndex + i * itemCount + 2]);
                paiXings[i] = p;
            }
            return paiXings;
        }

		public static TWinPaiXing ParseWinPaiXing(List<string> strList){
            var val = new TWinPaiXing
            {
                HuXiTotalCount = int.Parse(strList[2]),
                TunCount = int.Parse(strList[3]),
                SinglePaiXing = PasrsePaiXing(strList, 4, 3)
            };
			return val;
		}


        // MingTang => <sg_Win_MingTang> TotalFanCount TunCount TotalTunCount
        // TotalBetCount {SingleMingTang}+
        // SingleMingTang => MingTangType BaseFanCount;CardCount;AddFanCount
        private static TSingleMingTangInfo[] ParseMingTang(List<string> strList, int startIndex, int itemCount)
        {
            // Each entry is a name field followed by a ';' field that must have at least three
            // integers, or indexing arr throws.
            int mingTangCount = (strList.Count - startIndex) / itemCount;
            var mingTangInfos = new TSingleMingTangInfo[mingTangCount];
            for (int i = 0; i < mingTangCount; ++i)
            {
                var info = new TSingleMingTangInfo();
                info.MingTangType = strList[startIndex + i * itemCount];
                var arr = strList[startIndex + i * itemCount + 1].Split(';');

                info.BaseFanCount = int.Parse(arr[0]);
                info.CardCount = int.Parse(arr[1]);
                info.AddFanCount = int.Parse(arr[2]);

                // The name is also mapped to a parsed value kept with its raw text.
                info.mingTang = MapMingTang.ParseServerMsg(info.MingTangType);
                mingTangInfos[i] = info;
            }
            return mingTangInfos;
        }

        public static TWinMingTang ParseWinMingTang(List<string> strList)
        {
            TWinMingTang msg = new TWinMingTang();
            msg.TotalFanCount = int.Parse(strList[2]);
            msg.TunCount = int.Parse(strList[3]);
            msg.TotalTunCount = int.Parse(strList[4]);
            msg.TotalBetCount = int.Parse(strList[5]);
            msg.MingTangInfos = ParseMingTang(strList, 6, 2);
            //剔除自摸明堂，否则会导致明堂重复
            msg.MingTangInfos = Array.FindAll<TSingleMingTangInfo>(msg.MingTangInfos, (info)=> { return info.MingTangType != "ZiMo"; });
            return msg;
        }

        /// <summary>
        /// This compares with "1" directly and is case-sensitive, unlike the other flags, which go
        /// through the SysImport helper.
        /// </summary>
        public static TFenDing ParseFenDing(List<string> strList){
            return new TFenDing(){
                IsFenDing=strList[2]=="1",
                TunCount=int.Parse(strList[3])
            };
        }

        #endregion
    }
}
