/*
 * Static helpers that convert card data to and from strings: semicolon-joined card numbers,
 * compact rank strings with 'S' ranges, and '|'-separated rank groups. They also convert between
 * combinations and table indices or bit positions, map absolute seat indices to seats relative to
 * the local player, and parse vectors. Numeric fields are read with int.Parse, so a non-numeric
 * field throws FormatException.
 */
using System;
using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;
using UnityEngine;

/// <summary>
/// 跑得快牌型数据上行保存工具
/// 因为跑得快玩法复杂,不能用普通数写,所以把牌编号分开用分号隔开
/// </summary>
public class GameImport
{
    public static readonly string csCardsSeparator = ";";
    public static readonly string[] csCardsSeparators = { csCardsSeparator };

    /// <summary>
    /// Converts the items from startIdx onward. For example, ["x","3","7"] with start 1 gives
    /// [3,7]. A negative startIdx, or one not below Count, gives an empty array.
    /// </summary>
    public static TCardNo[] stringListToCardNoArray(List<string> strList, int startIdx)
    {
        int count = strList.Count - startIdx;
        if (count > 0 && startIdx >= 0) {
            TCardNo[] cards = new TCardNo[count];
            for (int i = startIdx; i < strList.Count; i++) { cards[i - startIdx] = (TCardNo)int.Parse(strList[i]); }
            return cards;
        }
        return new TCardNo[0]; //返回一个空的数组.
    }
    public static void appendCardNosToArray(List<string> strList, TCardNo[] cards)
    {
        if (cards != null && strList != null) {
            for (int i = 0; i < cards.Length; i++) { strList.Add(((int)cards[i]).ToString()); }
        }
    }

    public static TCardNo[] stringToCardNoArray(string str)
    {
        // Null, "" and "0" all mean no cards. "3;17;40" gives [3,17,40], while an empty segment
        // such as a trailing ";" makes int.Parse throw.
        if (null != str && str != "" && str != "0") { //有些时候,容错性真是没办法要啊.
            string[] cards = str.Split(csCardsSeparators, StringSplitOptions.None);
            TCardNo[] cardArray = new TCardNo[cards.Length];
            for (int i = 0; i < cards.Length; i++) { cardArray[i] = (TCardNo)int.Parse(cards[i]); }
            return cardArray;
        }
        return new TCardNo[0]; //返回一个空的数组.
    }

    public static string cardNoArrayToString(TCardNo[] cards)
    {
        // Joins with ";" and no trailing separator. Null or empty input gives "", which
        // stringToCardNoArray reads back as no cards.
        string str = "";
        if (null != cards) { //教验下数据.
            for (int i = 0; i < cards.Length; i++) {
                int no = (int)cards[i];
                str += no;
                if (i < cards.Length - 1) { str += csCardsSeparator; } //追加分隔符
            }
        }
        return str;
    }

    //把非跑得快服务器的牌型转换为跑得快的卡牌.
    private static readonly TPDKUCardNo[] cardNoToUCardNo = {
        TPDKUCardNo.ucError, //占位用.
        TPDKUCardNo.ucA,TPDKUCardNo.uc2,TPDKUCardNo.uc3,TPDKUCardNo.uc4,TPDKUCardNo.uc5,TPDKUCardNo.uc6,TPDKUCardNo.uc7,TPDKUCardNo.uc8,TPDKUCardNo.uc9,TPDKUCardNo.ucT,TPDKUCardNo.ucJ,TPDKUCardNo.ucQ,TPDKUCardNo.ucK,
        TPDKUCardNo.ucA,TPDKUCardNo.uc2,TPDKUCardNo.uc3,TPDKUCardNo.uc4,TPDKUCardNo.uc5,TPDKUCardNo.uc6,TPDKUCardNo.uc7,TPDKUCardNo.uc8,TPDKUCardNo.uc9,TPDKUCardNo.ucT,TPDKUCardNo.ucJ,TPDKUCardNo.ucQ,TPDKUCardNo.ucK,
        TPDKUCardNo.ucA,TPDKUCardNo.uc2,TPDKUCardNo.uc3,TPDKUCardNo.uc4,TPDKUCardNo.uc5,TPDKUCardNo.uc6,TPDKUCardNo.uc7,TPDKUCardNo.uc8,TPDKUCardNo.uc9,TPDKUCardNo.ucT,TPDKUCardNo.ucJ,TPDKUCardNo.ucQ,TPDKUCardNo.ucK,
        TPDKUCardNo.ucA,TPDKUCardNo.uc2,TPDKUCardNo.uc3,TPDKUCardNo.uc4,TPDKUCardNo.uc5,TPDKUCardNo.uc6,TPDKUCardNo.uc7,TPDKUCardNo.uc8,TPDKUCardNo.uc9,TPDKUCardNo.ucT,TPDKUCardNo.ucJ,TPDKUCardNo.ucQ,TPDKUCardNo.ucK,
        TPDKUCardNo.ucY,TPDKUCardNo.ucZ,
    };

    /// <summary>
    /// Index 0 is a placeholder. Indices 1 to 52 cycle through A to K four times, so 14 gives ucA
    /// and 26 gives ucK; 53 and 54 give ucY and ucZ. Any number outside 0 to 54 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static TPDKUCardNo noToUno(TCardNo no)
    {
        return cardNoToUCardNo[(int)no];
    }

    public static List<TPDKUCardNo> strToUCardNoArray(String str)
    {
        if (str == null || str == "") {
            return new List<TPDKUCardNo>();
        }
        int i = 0;
        int len = str.Length;
        var validUCards = new List<TPDKUCardNo>();
        while(i < len) {
            char ch = str[i++];
            // 'S' must be followed by two rank characters. It adds every TPDKUCardNo between them
            // inclusive, in ascending enum order, whichever character comes first.
            if('S' == ch) { //S代表一连串.
                char ch1 = str[i++];
                char ch2 = str[i++];
                TPDKUCardNo uno = AiCommon.charToUCardNo(ch1);
                TPDKUCardNo uno2 = AiCommon.charToUCardNo(ch2);
                
                TPDKUCardNo begin = (uno < uno2 ? uno : uno2);
                TPDKUCardNo end = (uno < uno2 ? uno2 : uno);
                for(TPDKUCardNo t = begin; t <= end; t = (TPDKUCardNo)((int)t+1)) {
                    validUCards.Add(t);
                }
            } else {
                TPDKUCardNo uno = AiCommon.charToUCardNo(ch);
                validUCards.Add(uno);
            }
        }
        return validUCards;
    }

    public static void strToUCardSetArray(String strUCards, List<List<TPDKUCardNo>> validUCards)
    {
        // Splits on '|' and parses each group with strToUCardNoArray. Results are appended to the
        // caller's list without clearing it, and an empty group adds an empty list.
        if (strUCards != null && strUCards != "" && strUCards != "0") { //有些时候,容错性真是没办法要啊.
            string[] cards = strUCards.Split(new char[] { '|' }, StringSplitOptions.None);
            foreach (var card in cards) {
                validUCards.Add(strToUCardNoArray(card));
            }
        }
    }

    /// <summary>
    /// Index-to-combination table used by stringToCombination and cardTypeIndex. cbTriplesOfWing
    /// sits at both 10 and 11, so cardTypeIndex returns 10 for it.
    /// </summary>
    public static TCardCombination[] csCardCombs = {
        TCardCombination.cbSingle,TCardCombination.cbPair,TCardCombination.cbTriple,TCardCombination.cbBomb,
        TCardCombination.cbStraight,TCardCombination.cbChopsticks, TCardCombination.cbTriples,TCardCombination.cbTripleOfSingle,TCardCombination.cbTripleOfPair,TCardCombination.cbFourOfThree,
        TCardCombination.cbTriplesOfWing, TCardCombination.cbTriplesOfWing,TCardCombination.cbFourOfTowSingle,};
    public static TCardCombination stringToCombination(string str)
    {
        // An index outside the table gives cbUnknown, while non-numeric text throws.
        int idx = int.Parse(str);
        if (idx >= 0 && idx < csCardCombs.Length ) { return csCardCombs[idx]; }
        return TCardCombination.cbUnknown;
    }
    public static int combinationToInt(TCardCombination comb)
    {
        // Returns the bit position of a single-bit enum value; for example, value 8 gives 3. A
        // value that is not one of the low 16 bits gives 14.
        int tmp = 14;
        for (int i = 0; i < 16; i++) {
            if ((int)comb == 1 << i) {
                tmp = i;
                break;
            }
        }
        return tmp;
    }
    public static int cardTypeIndex(TCardCombination comb)
    {
        int tmp = -1;
        for (int i = 0; i < csCardCombs.Length; i++) {
            if (csCardCombs[i] == comb) {
                tmp = i;
                break;
            }
        }
        return tmp;
    }

    //座位相关.
    public static TSeatType getSeatTypeBySeatIdx(int seatIdx, int selfSeatIdx)
    {
        int playerSeatCount = TOnlineGameInfos.instance().minPlayerCount;
        if (seatIdx < 0 || seatIdx >= playerSeatCount) {
            return TSeatType.stInvalid;
        }

        const int MaxCount = 10000; //强制所有的负数都变为正数,出多大都不应该会超过MaxCount吧.
        // Computes the relative seat as (selfSeatIdx - seatIdx) mod the seat count. Adding 10000
        // times the count keeps the value non-negative. With 3 seats and self at 0: seat 0 gives
        // 0, seat 1 gives 29999 % 3 = 2, and seat 2 gives 1.
        return (TSeatType)((MaxCount * playerSeatCount - (seatIdx - selfSeatIdx)) % playerSeatCount);
    }
    public static int getMapSeatIdx(int selfSeatIdx, TSeatType st)
    {
        // Reverse lookup done by trying each seat index. It returns -1 when no seat maps to st.
        for (int i = 0; i < TOnlineGameInfos.instance().minPlayerCount; i++) {
            if (getSeatTypeBySeatIdx(i, selfSeatIdx) == st) {
                return i;
            }
        }
        return -1;
    }

    public static Vector3 strDataToVector3(string strData, char[] separators)
    {
        Vector3 data = Vector3.zero;
        if(!string.IsNullOrEmpty(strData) && separators != null){
            var strArr = strData.Split(separators);
            if (strArr != null) {
                // Parses at most the first three fields into x, y and z. Fields that are missing
                // or fail to parse stay 0; for example, "1, 2" gives (1,2,0).
                for (int i = 0; i < strArr.Length && i < 3; i++) {
                    float val;
                    if (float.TryParse(strArr[i].Trim(), out val)) {
                        data[i] = val;
                    }
                }
            }
        }
        return data;
    }
}
