/*
 * Parses the server's SDH messages into structs, one per CommHeader tag. Each Parse reads fixed
 * positions of the already split field list, using int.Parse, long.Parse or SysImport.strToBool. A
 * required field past the end of the list therefore throws ArgumentOutOfRangeException, and
 * non-numeric text makes int.Parse or long.Parse throw FormatException. The shared helpers Cards
 * and CardGroups read optional trailing card fields and return empty arrays when the list stops
 * short. No Parse here reads its ticks argument.
 */
using System;
using System.Collections.Generic;
using ChinesePokerAI;
using ChinesePokerAI.SDH;
using GameBase;

namespace SDH.Comm
{
    /// <summary>
    /// Server messages, one nested struct per CommHeader tag. Index 0 is the tag and index 1 the
    /// room; the fields start at index 2. Card lists travel as card numbers joined by ';' (see
    /// GameImport), card groups as such lists joined by '|'.
    /// </summary>
    public class Resp
    {
        /// <summary>
        /// Returns an empty array when the message ends before index, so a trailing card field may
        /// be left out entirely. For example, with 7 fields, Cards(list, 7) gives an empty array
        /// instead of throwing. A field that is present but empty goes to
        /// GameImport.stringToCardNoArray unchanged.
        /// </summary>
        static TCardNo[] Cards(List<string> strList, int index)
        {
            return index < strList.Count ? GameImport.stringToCardNoArray(strList[index]) : new TCardNo[0];
        }

        /// <summary>
        /// Splits the field at index on '|' and parses each part as one card list.
        /// RemoveEmptyEntries drops empty parts, so "a||b" yields two groups and an empty field
        /// yields no groups. A missing field also yields an empty outer array, never null.
        /// </summary>
        static TCardNo[][] CardGroups(List<string> strList, int index)
        {
            if (index >= strList.Count) return new TCardNo[0][];
            return Array.ConvertAll(strList[index].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), GameImport.stringToCardNoArray);
        }

        #region Jiao Fen

        //发牌：一个座位一条，座位后面每个字段一张牌
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Fa_Pai>")]
        public struct FaPai : IResponse
        {
            public int seatIndex;
            public TCardNo[] cards;

            public void Parse(List<string> strList, long ticks = 0)
            {
                // Unlike Cards, GameImport.stringListToCardNoArray reads every field from index 3
                // to the end, so the card count follows the number of fields after the seat.
                seatIndex = int.Parse(strList[2]);
                cards = GameImport.stringListToCardNoArray(strList, 3);
            }
        }

        //轮到叫分：座位 可叫的最高分 是否必须叫
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_JiaoFen_Select>")]
        public struct JiaoFenSelect : IResponse
        {
            public int seatIndex;
            public int maxScore;
            public bool mustBid;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                maxScore = int.Parse(strList[3]);
                // mustBid comes from the text flag at index 4; all three fields are required.
                mustBid = SysImport.strToBool(strList[4]);
            }
        }

        //某座位叫的分
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_JiaoFen>")]
        public struct JiaoFen : IResponse
        {
            public int seatIndex;
            public int score;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                score = int.Parse(strList[3]);
            }
        }

        //叫分结果：庄家座位 叫分 倍数
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_JiaoFen_Result>")]
        public struct JiaoFenResult : IResponse
        {
            public int dealerSeatIndex;
            public int score;
            public int multiplier;

            public void Parse(List<string> strList, long ticks = 0)
            {
                dealerSeatIndex = int.Parse(strList[2]);
                score = int.Parse(strList[3]);
                // All three values are required integers; a message shorter than five fields
                // throws.
                multiplier = int.Parse(strList[4]);
            }
        }

        #endregion
        #region Jiao Zhu

        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_JiaoZhu_Select>")]
        public struct JiaoZhuSelect : IResponse
        {
            public int seatIndex;

            public void Parse(List<string> strList, long ticks = 0)
            {
                // The seat is the only field read; anything after index 2 is ignored.
                seatIndex = int.Parse(strList[2]);
            }
        }

        //叫主结果：座位 主花色（TCardHostType的值，与TCardColor同号）
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_JiaoZhu>")]
        public struct JiaoZhu : IResponse
        {
            public int seatIndex;
            public TCardHostType hostType;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                // The cast does not check the number, so a value outside TCardHostType becomes an
                // unnamed enum value instead of an error.
                hostType = (TCardHostType)int.Parse(strList[3]);
            }
        }

        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Base_Pai_Get>")]
        public struct BasePaiGet : IResponse
        {
            public int seatIndex;
            public TCardNo[] cards;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                // The card field is optional; without it, cards is an empty array, not null.
                cards = Cards(strList, 3);
            }
        }

        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Base_Pai>")]
        public struct BasePai : IResponse
        {
            public int seatIndex;
            public TCardNo[] cards;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                // Parsed the same way as BasePaiGet: seat required, cards optional.
                cards = Cards(strList, 3);
            }
        }

        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Give_Up_Allow>")]
        public struct GiveUpAllow : IResponse
        {
            public int seatIndex;
            public bool isAllowed;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                // Both the seat and the flag are required.
                isAllowed = SysImport.strToBool(strList[3]);
            }
        }

        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Give_Up>")]
        public struct GiveUp : IResponse
        {
            public int seatIndex;

            public void Parse(List<string> strList, long ticks = 0)
            {
                // Only the seat index is read.
                seatIndex = int.Parse(strList[2]);
            }
        }

        #endregion
        #region Da Pai

        /// <summary>
        /// 轮到出牌：座位 轮次 是否首出 首出的门 要出的张数 必须出的牌 可跟的对子（后两项可缺）
        /// </summary>
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Da_Pai_Select>")]
        public struct DaPaiSelect : IResponse
        {
            public int seatIndex;
            public int round;
            public bool isRoundLeader;
            public TCardHostType requiredType;
            public int requiredCount;
            public TCardNo[] requiredCards;
            public TCardNo[][] legalPairs;

            public void Parse(List<string> strList, long ticks = 0)
            {
                // Indices 2 to 6 are required. requiredCards (7) and legalPairs (8) go through
                // Cards and CardGroups, so a message of exactly 7 fields leaves both as empty
                // arrays.
                seatIndex = int.Parse(strList[2]);
                round = int.Parse(strList[3]);
                isRoundLeader = SysImport.strToBool(strList[4]);
                // Cast unchecked from the integer, as in JiaoZhu.
                requiredType = (TCardHostType)int.Parse(strList[5]);
                requiredCount = int.Parse(strList[6]);
                requiredCards = Cards(strList, 7);
                // Each group is one card list from the '|'-separated field; empty parts are
                // dropped.
                legalPairs = CardGroups(strList, 8);
            }
        }

        //出牌被拒：座位 要出的牌 服务器接受的牌
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Da_Pai_Error>")]
        public struct DaPaiError : IResponse
        {
            public int seatIndex;
            public TCardNo[] requestedCards;
            public TCardNo[] acceptedCards;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                requestedCards = Cards(strList, 3);
                // Both card fields are optional; a missing one becomes an empty array.
                acceptedCards = Cards(strList, 4);
            }
        }

        //出牌：座位 轮次 牌 当前这一轮最大的座位
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Da_Pai>")]
        public struct DaPai : IResponse
        {
            public int seatIndex;
            public int round;
            public TCardNo[] cards;
            public int winnerSeatIndex;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                round = int.Parse(strList[3]);
                // Although cards goes through Cards, winnerSeatIndex at index 5 is required. A
                // message that really ends before index 4 therefore still throws, and only an
                // empty card field gives empty cards.
                cards = Cards(strList, 4);
                winnerSeatIndex = int.Parse(strList[5]);
            }
        }

        //一轮结束：轮次 赢的座位 是否得分 得分的牌
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Da_Pai_Result>")]
        public struct DaPaiResult : IResponse
        {
            public int round;
            public int winnerSeatIndex;
            public bool isScored;
            public TCardNo[] scoredCards;

            public void Parse(List<string> strList, long ticks = 0)
            {
                round = int.Parse(strList[2]);
                winnerSeatIndex = int.Parse(strList[3]);
                isScored = SysImport.strToBool(strList[4]);
                // The scored cards are the last field and may be left out.
                scoredCards = Cards(strList, 5);
            }
        }

        //抠底：最后一轮赢的座位 底牌 是否得分 得分的牌 抠底倍数
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Dig_Pai_Result>")]
        public struct DigPaiResult : IResponse
        {
            public int winnerSeatIndex;
            public TCardNo[] baseCards;
            public bool isScored;
            public TCardNo[] scoredCards;
            public int multiplier;

            public void Parse(List<string> strList, long ticks = 0)
            {
                winnerSeatIndex = int.Parse(strList[2]);
                // baseCards (3) and scoredCards (5) go through Cards, but indices 4 and 6 are
                // parsed directly. Both card fields must therefore be present, though their text
                // may hold no cards.
                baseCards = Cards(strList, 3);
                isScored = SysImport.strToBool(strList[4]);
                scoredCards = Cards(strList, 5);
                multiplier = int.Parse(strList[6]);
            }
        }

        //闲家得分：分数 得分等级（ScoreRank的值）
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Achievement>")]
        public struct Achievement : IResponse
        {
            public int earnedScore;
            public ScoreRank rank;

            public void Parse(List<string> strList, long ticks = 0)
            {
                earnedScore = int.Parse(strList[2]);
                // The rank is cast from its integer without a range check.
                rank = (ScoreRank)int.Parse(strList[3]);
            }
        }

        //主牌数：座位 主牌张数 主对数
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Zhu_Info>")]
        public struct ZhuInfo : IResponse
        {
            public int seatIndex;
            public int hostCount;
            public int hostPairCount;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                hostCount = int.Parse(strList[3]);
                // All three counts are required integers.
                hostPairCount = int.Parse(strList[4]);
            }
        }

        /// <summary>
        /// 冲关：座位 等级 台费 亮出的牌，后面每个座位（按座位号）一个金豆变化
        /// </summary>
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_ChongGuan>")]
        public struct ChongGuan : IResponse
        {
            public int seatIndex;
            public int level;
            public long tax;
            public TCardNo[] cards;
            public long[] moneyChanges;

            public void Parse(List<string> strList, long ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                level = int.Parse(strList[3]);
                tax = long.Parse(strList[4]);
                // The shown cards are optional, but only when no money changes follow, since the
                // money changes start right after them.
                cards = Cards(strList, 5);
                // There is one money change per field after index 5. For 10 fields, the length is
                // 4 and the changes come from indices 6 to 9. Math.Max keeps the length at 0 when
                // the list has 5 or 6 fields, so those messages give an empty array instead of a
                // negative size.
                moneyChanges = new long[Math.Max(0, strList.Count - 6)];
                for (int i = 0; i < moneyChanges.Length; i++)
                {
                    // The changes are stored in message order, so moneyChanges[i] is the field at
                    // 6 + i; a non-numeric field throws FormatException.
                    moneyChanges[i] = long.Parse(strList[6 + i]);
                }
            }
        }

        //结果：庄家座位 闲家得分 得分等级 赢的级数 庄家是否投降
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<sg_Win_Fan>")]
        public struct WinFan : IResponse
        {
            public int dealerSeatIndex;
            public int earnedScore;
            public ScoreRank rank;
            public int level;
            public bool isGivenUp;

            public void Parse(List<string> strList, long ticks = 0)
            {
                dealerSeatIndex = int.Parse(strList[2]);
                earnedScore = int.Parse(strList[3]);
                // The rank is cast unchecked, as in Achievement.
                rank = (ScoreRank)int.Parse(strList[4]);
                level = int.Parse(strList[5]);
                // All five fields are required; the give-up flag is the last one.
                isGivenUp = SysImport.strToBool(strList[6]);
            }
        }

        #endregion
    }
}
