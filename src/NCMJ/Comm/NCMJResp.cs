/*
 * Defines the response messages for this variant's room channel, each a struct tagged with its
 * wire header and parsed from a list of string fields. Parse reads fixed positions with int.Parse,
 * and several fields pack values separated by semicolons, with empty pieces dropped. Balance
 * messages fill four-seat arrays, one field per seat, and win details turn each style into a
 * display name and a spaced score formula. Every struct is queued on NCMJRoomComm.Channel.
 */
using GameBase;
using Mahjong.Balance;
using Mahjong.Messages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NCMJ.Comm {
    public class NCMJResp : Resp {
        [CommHeader("<sg_Dice_Drop>")]
        [EventQueueMessage("", NCMJRoomComm.Channel)]
        public struct DiceDrop : IResponse {
            public int seatIndex;
            public int[] dicePoints;

            public void Parse(List<string> strList, long ticks) {
                // Field 2 is the seat and fields 3 and 4 are the two dice; fields 0 and 1 are not
                // read.
                seatIndex = int.Parse(strList[2]);
                dicePoints = new int[] { int.Parse(strList[3]), int.Parse(strList[4]) };
            }
        }
        [CommHeader("<sg_Win_Fan>")]
        [EventQueueMessage("", NCMJRoomComm.Channel)]
        public struct WinFan : IResponse {
            public int seatIndex;
            public int baseScore;
            public int[] winScores;
            public WinStyleInfo[] winStyleInfos;

            public void Parse(List<string> strList, long ticks) {
                seatIndex = int.Parse(strList[1]);
                baseScore = int.Parse(strList[3]);
                // Field 4 is split on semicolons, so "10;-5;;-5" gives { 10, -5, -5 } because
                // empty pieces are dropped.
                winScores = strList[4].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select((x) => {
                    return int.Parse(x);
                }).ToArray();
                // Every field from index 5 on is one win style, so a list of 8 fields yields 3
                // styles.
                winStyleInfos = new WinStyleInfo[strList.Count - 5];
                for (int i = 5; i < strList.Count; i++) {
                    // The first piece is the style key; the remaining pieces form the score
                    // formula.
                    string[] results = strList[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    var info = new WinStyleInfo() {
                        raw = results[0],
                        name = NCMJConstants.HuPaiType(results[0])
                    };
                    string score = "";
                    // Each piece is prefixed with a space and "*" is shown as ×, so
                    // "DaQiDui;2;*;3" builds " 2 × 3", and the leading space is then cut to give
                    // "2 × 3".
                    for (int j = 1; j < results.Length; j++) {
                        if (results[j] == "*") {
                            score = score + " " + "×";
                        } else if (results[j] == "+") {
                            score = score + " " + "+";
                        } else {
                            score = score + " " + results[j];
                        }
                    }
                    info.score = score.Substring(1);  // 删除最前面的空格
                    winStyleInfos[i - 5] = info;
                }
            }
        }

        [CommHeader("<sg_Jing>")]
        [EventQueueMessage("", NCMJRoomComm.Channel)]
        public struct Jing : IResponse {
            public int zhengJingCode;
            public int fuJingCode;

            public void Parse(List<string> strList, long ticks) {
                //（ <sg_Jing,1sock,2 正井牌（32代表设有正井），3 副井牌（32代表设有副井），？））
                zhengJingCode = int.Parse(strList[2]);
                fuJingCode = int.Parse(strList[3]);
            }
        }

        [CommHeader("<sg_XiaJing>")]
        [EventQueueMessage("", NCMJRoomComm.Channel)]
        public struct XiaJing : IResponse {
            public int xiaZhengJingCode;
            public int xiaFuJingCode;

            public void Parse(List<string> strList, long ticks) {
                // Same layout as Jing: field 2 holds the main xia-jing tile code and field 3 the
                // secondary one.
                xiaZhengJingCode = int.Parse(strList[2]);
                xiaFuJingCode = int.Parse(strList[3]);
            }
        }

        [CommHeader("<sg_Hand_XiaJing>")]
        [EventQueueMessage("", NCMJRoomComm.Channel)]
        public struct HandXiaJing : IResponse {
            public List<List<int>> xiaJingCodes;

            public void Parse(List<string> strList, long ticks) {
                xiaJingCodes = new List<List<int>>();
                // Fields 1 through 4 each list one seat's codes as semicolon-separated values, so
                // exactly four lists are built, and a list is empty when its field is empty.
                for (int i = 1; i <= 4; ++i) {
                    var manCodes = new List<int>();
                    strList[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ForEach(x => {
                        manCodes.Add(int.Parse(x));
                    });
                    xiaJingCodes.Add(manCodes);
                }
            }
        }

        [CommHeader("<sg_XiaJing_Balance>")]
        [EventQueueMessage("", NCMJRoomComm.Channel)]
        public struct XiaJingBalance : IResponse {
            public bool[] isBaWang;
            public int[] chongGuanCount;
            public int[] xiaJingCount;
            public int[] winCount;
            public int[] winMoney;

            /// <summary>
            /// Allocates fresh four-slot arrays, so each parse starts from false and zero values.
            /// </summary>
            public void init() {
                isBaWang = new bool[4];
                chongGuanCount = new int[4];
                xiaJingCount = new int[4];
                winCount = new int[4];
                winMoney = new int[4];
            }

            public void Parse(List<string> strList, long ticks) {
                init();
                // Field i holds seat i-1 as five semicolon-separated values; for example
                // "1;2;3;1;40" at field 1 fills slot 0 with counts 2, 3 and 1 and money 40.
                for (int i = 1; i < strList.Count; i++) {
                    string[] results = strList[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    isBaWang[i - 1] = SysImport.strToBool(results[0]);
                    chongGuanCount[i - 1] = int.Parse(results[1]);
                    xiaJingCount[i - 1] = int.Parse(results[2]);
                    winCount[i - 1] = int.Parse(results[3]);
                    winMoney[i - 1] = int.Parse(results[4]);
                }
            }
        }

        [CommHeader("<sg_Jing_Balance>")]
        [EventQueueMessage("", NCMJRoomComm.Channel)]
        public struct JingBalance : IResponse {
            public bool[] isBaWang;
            public bool[] killJing;
            public int[] totalCount;
            public int[] winCount;

            public void init() {
                isBaWang = new bool[4];
                killJing = new bool[4];
                totalCount = new int[4];
                winCount = new int[4];
            }

            public void Parse(List<string> strList, long ticks) {
                init();
                // Seat data starts at field 2 here, so field 2 fills slot 0 and field 5 fills slot
                // 3; each field holds four semicolon-separated values.
                for (int i = 2; i < strList.Count; ++i) {
                    string[] results = strList[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    isBaWang[i - 2] = SysImport.strToBool(results[0]);
                    killJing[i - 2] = SysImport.strToBool(results[1]);
                    totalCount[i - 2] = int.Parse(results[2]);
                    winCount[i - 2] = int.Parse(results[3]);
                }
            }
        }

        [CommHeader("<sg_ChongGuan>")]
        [EventQueueMessage("", NCMJRoomComm.Channel)]
        public struct ChongGuan : IResponse {
            public int seatIndex;           // 座位号
            public int chongGuanCount;      // 冲关次数
            public int chongGuanBeiShu;     // 冲关倍数

            public void Parse(List<string> strList, long ticks) {
                // Fields 2, 3 and 4 are read in that order; fields 0 and 1 are not read.
                seatIndex = int.Parse(strList[2]);
                chongGuanCount = int.Parse(strList[3]);
                chongGuanBeiShu = int.Parse(strList[4]);
            }
        }

        [CommHeader("<sg_ChaoZhuang>")]
        [EventQueueMessage("", NCMJRoomComm.Channel)]
        public struct ChaoZhuang : IResponse {
            public int tileCode; // 牌
            public int lastSeatIndex; // 上牌座位号
            public int[] moneyChanges; // 炒庄时，各个位置上牌家扣的钱，根据实际玩家数量决定

            public void Parse(List<string> strList, long ticks) {
                tileCode = int.Parse(strList[1]);
                lastSeatIndex = int.Parse(strList[2]);
                // Every field after index 2 is one money change, so the array length follows the
                // field count; seven fields give four changes.
                moneyChanges = new int[strList.Count - 3];
                for (int i = 3; i < strList.Count; i++) {
                    moneyChanges[i - 3] = int.Parse(strList[i]);
                }
            }
        }
    }
}
