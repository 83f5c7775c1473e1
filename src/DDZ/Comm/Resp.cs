/*
 * Parsers for the game's server messages. Each nested struct is tagged with a header string and an
 * event queue name, and implements IResponse.Parse, which fills its fields from a list of tokens
 * that has already been split. Most messages read their data from token index 2 onward.
 * JiaoFenResult starts at index 3, and FengDing reads index 1. Values are read with int.Parse and
 * the GameImport card helpers, so a short or malformed token list throws. The exceptions are
 * DaoFan, which fills missing trailing pairs with placeholders, and WinFan's per-player loop,
 * which logs each bad pair and moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameBase;

namespace DDZ.Comm
{
    using DDZCardNo = ChinesePokerAI.TCardNo;
    using UCardNo = ChinesePokerAI.TPDKUCardNo;

    public class Resp
    {

        #region Jiao Fen

        /// <summary>
        /// Deal message. It hands the whole token list to the helper with start index 3, while
        /// BasePaiGet, DaPai and HandPai each convert a single token into cards.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_Fa_Pai>")]
        public struct FaPai : IResponse
        {

            public int seatIndex;
            public                                      DDZCardNo[] cards;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                cards = GameImport.stringListToCardNoArray(strList, 3);
            }
        }

        /// <summary>
        /// Prompt for a seat to bid. It gives the lowest allowed score and a flag that is read from
        /// an integer token.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_JiaoFen_Select>")]
        public struct JiaoFenSelect : IResponse
        {

            public int seatIndex;
            public int minScore;
            public bool canNotAskScore;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                minScore = int.Parse(strList[3]);
                // Convert.ToBoolean on an int is true for any nonzero value, so "0" gives false
                // and "1" or "2" give true.
                canNotAskScore = Convert.ToBoolean(int.Parse(strList[4]));
            }
        }

        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_JiaoFen>")]
        public struct JiaoFen : IResponse
        {
            public int seatIndex;
            public int score;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                score = int.Parse(strList[3]);
            }
        }

        /// <summary>
        /// Final bid outcome. Its seat and score come from tokens 3 and 4, so token 2 is never
        /// read, unlike in JiaoFen.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_JiaoFen_Result>")]
        public struct JiaoFenResult : IResponse
        {
            public int seatIndex;
            public int score;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[3]);
                score = int.Parse(strList[4]);
            }
        }

        #endregion
        #region Da Pai

        /// <summary>
        /// Bottom cards handed to a seat. All the cards arrive in the single token 3.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_Base_Pai_Get>")]
        public struct BasePaiGet : IResponse
        {

            public int seatIndex;
            public                                      DDZCardNo[] cards;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                cards = GameImport.stringToCardNoArray(strList[3]);
            }
        }

        /// <summary>
        /// Prompt for a seat to play. It carries the options the server allows, both as raw strings
        /// and as parsed card lists.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_Da_Pai_Select>")]
        public struct DaPaiSelect : IResponse
        {

            public int seatIndex;
            public bool isLeader;
            public string[] playOptions;
            /// <summary>
            /// 可以出的牌的点数列表
            /// </summary>
            public List<List<UCardNo>> ValidCards;

            /// <summary>
            /// // 必须出牌的时候，isLeader==true && playOptions==null
            /// </summary>
            public bool CanPlay
            {
                // Parse leaves an empty array when token 4 is absent, so CanPlay is false in that
                // case.
                get { return (playOptions != null && playOptions.Length > 0); }
            }

            /// <summary>
            /// Converts each option string into one list of cards, in the same order as
            /// playOptions. If playOptions is null, the method returns early and ValidCards keeps
            /// whatever it held before.
            /// </summary>
            private void ParseValidCards()
            {
                if (playOptions == null) return;

                // The list is built in a local variable and stored on the field only after every
                // option has been converted.
                var ValidCards = new List<List<UCardNo>>();
                // server returns: "4D,4H,4S,4C|3,7|3,6|3,8|3,5", each 4444 is a selectable
                playOptions.ForEach(x => ValidCards.Add(GameImport.strToUCardNoArray(x)));

                this.ValidCards = ValidCards;
            }

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                isLeader = strList[3].strToBool();
                // Token 4 is optional. A count of at least 5 is what guarantees index 4 exists.
                if (strList.Count >= 5)
                {
                    // Empty entries are dropped, so a token "A|B||C" yields the three options A, B
                    // and C, and an empty token yields no options.
                    playOptions = strList[4].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    playOptions = new string[0];
                }

                ParseValidCards();
            }
        }

        /// <summary>
        /// A seat's played cards, with the combo type, a bomb flag and the seat that was bombed,
        /// taken from tokens 3 to 6.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_Da_Pai>")]
        public struct DaPai : IResponse
        {

            public int seatIndex;
            public DDZCardNo[] cards;
            public OutComboType comboType;
            public bool isBomb;
            public int bombedSeatIndex;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                cards = GameImport.stringToCardNoArray(strList[3]);
                // Casting an int to an enum accepts any integer, including values that are not
                // defined members of OutComboType.
                comboType = (OutComboType)(int.Parse(strList[4]));
                isBomb = strList[5].strToBool();
                bombedSeatIndex = int.Parse(strList[6]);
            }
        }

        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_Null_Pai>")]
        public struct NullPai : IResponse
        {
            public int seatIndex;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
            }
        }

        /// <summary>
        /// Has no fields and Parse reads nothing, so the header alone makes up the message.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_Da_Pai_Result>")]
        public struct DaPaiResult : IResponse
        {

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
            }
        }

        /// <summary>
        /// Carries one count from token 2.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_Bomb>")]
        public struct Bomb : IResponse
        {

            public int bombCount;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                bombCount = int.Parse(strList[2]);
            }
        }

        /// <summary>
        /// The full hand of a seat, converted from the single token 3.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_Hand_Pai>")]
        public struct HandPai : IResponse
        {
            public int seatIndex;
            public DDZCardNo[] handCards;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                handCards = GameImport.stringToCardNoArray(strList[3]);
            }
        }

        /// <summary>
        /// 本轮其他座位玩家剩下牌数
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_CardCount_Hint>")]
        public struct CardCount : IResponse
        {
            public int seatIndex;
            public int cardCount;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                cardCount = int.Parse(strList[3]);
            }
        }

        #endregion                                                                                                                  
        #region Tuo Guan

        /// <summary>
        /// Offer of a DaoFan choice to a seat. The type is cast from token 3 with no range check.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_DaoFan_Select>")]
        public struct DaoFanSelect : IResponse
        {
            public int seatIndex;
            public DaoFanType type;

            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                type = (DaoFanType)int.Parse(strList[3]);
            }
        }

        /// <summary>
        /// A seat's DaoFan action, followed by up to two (seat, multiplier) pairs that start at
        /// token 4.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_DaoFan>")]
        public struct DaoFan : IResponse
        {
            public int seatIndex;
            public DaoFanType type;
            public PlayerMultiplier[] playerMultipliers;
            
            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[2]);
                type = (DaoFanType)int.Parse(strList[3]);
                // Always two entries. Pair i starts at index 4 + 2i. For example, with 6 tokens,
                // pair 0 reads tokens 4 and 5, and pair 1 has j = 6, which is at least the count,
                // so it becomes the placeholder.
                playerMultipliers = new PlayerMultiplier[2];
                int start = 4;
                for (int i = 0; i < playerMultipliers.Length; ++i)
                {
                    int j = start + (i * 2);
                    PlayerMultiplier multiplier;
                    if (j >= strList.Count)
                    {
                        multiplier = new PlayerMultiplier
                        {
                            seatIndex = -1,
                            multiplier = 0,
                        };
                    }
                    else
                    {
                        multiplier = new PlayerMultiplier
                        {
                            seatIndex = int.Parse(strList[j + 0]),
                            multiplier = int.Parse(strList[j + 1]),
                        };
                    }
                    playerMultipliers[i] = multiplier;
                }
            }

            /// <summary>
            /// seatIndex -1 with multiplier 0 marks an entry that was not in the message.
            /// </summary>
            public struct PlayerMultiplier
            {
                public int seatIndex;
                public int multiplier;
            }
        }

        #endregion

        /// <summary>
        /// Settlement message. It holds the dealer, whether the dealer won, three multipliers from
        /// tokens 4 to 6, and per-seat scores.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_Win_Fan>")]
        public struct WinFan : IResponse
        {
            public int dealerSeatIndex;
            public bool isDealerWin;
            public int askedScore;
            public int springMultiplier;
            public int bombMultiplier;
            public int[] playerScores;
            /// <summary>
            /// server returns: 
            /// sg_Win_Fan
            /// 庄家座位号 是否庄家胜利 当前倍数  Spring倍数 炸弹倍数 
            /// 座位号0 该玩家得分 座位号1 该玩家得分 座位号2 该玩家得分
            /// </summary>
            /// <param name="strList"></param>
            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                dealerSeatIndex = int.Parse(strList[2]);
                isDealerWin = strList[3].strToBool();
                askedScore = int.Parse(strList[4]);
                springMultiplier = int.Parse(strList[5]);
                bombMultiplier = int.Parse(strList[6]);
                // Scores are stored by the seat number in each pair, not by pair order. For
                // example, tokens 7 onward "2 10 0 -5 1 -5" give playerScores[2]=10, [0]=-5 and
                // [1]=-5.
                playerScores = new int[3];

                int start = 7;
                for (int i = 0; i < playerScores.Length; i++)
                {
                    int index = i * 2 + start;
                    // A missing or malformed pair, or a seat outside 0 to 2, is logged. That slot
                    // stays 0 and the remaining pairs are still parsed.
                    try
                    {
                        var seatIndex = Int32.Parse(strList[index + 0]);
                        var score = Int32.Parse(strList[index + 1]);
                        playerScores[seatIndex] = score;
                    }
                    catch (Exception e)
                    {
                        PrettyLog.Error("Parse WinFan error: {0}\nmsg: {1}; i={2}; iSeat={3}; iMul={4}",
                            e, strList.printArray(","), i, index, index + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other messages, this one reads its seat from token 1.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [CommHeader("<sg_FengDing>")]
        public struct FengDing : IResponse
        {
            public int seatIndex;
            public void Parse(List<string> strList, Int64 ticks = 0)
            {
                seatIndex = int.Parse(strList[1]);
            }
        }
    }
}
