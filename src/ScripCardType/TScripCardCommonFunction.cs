/*
 * Parses card numbers from text into TScripCardNo arrays, either from a list of strings starting
 * at an index or from one string split by a separator. Both return an empty array instead of null
 * when there is nothing to parse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScripCardType
{
    /// <summary>
    /// 卡牌公用功能类
    /// </summary>
    public class TScripCardCommonFunction
    {
        /// <summary>
        /// 将整数string型转成整数型
        /// </summary>
        /// <param name="strList"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public static TScripCardNo[] StrListToScripCardNos(List<string> strList, int startIndex)
        {
            // For 6 entries and startIndex 4, 2 cards are read from entries 4 and 5. A negative
            // start, or one at or past the end, gives an empty array. A non-integer entry makes
            // int.Parse throw, because this method has no catch.
            var cardCount = strList.Count - startIndex;
            if (cardCount > 0 && startIndex >= 0)
            {
                var a = new TScripCardNo[cardCount];
                for (var i = startIndex; i < strList.Count; i++)
                {
                    a[i - startIndex] = (TScripCardNo) int.Parse(strList[i]);
                }

                return a;
            }

            return new TScripCardNo[0];
        }

        public static TScripCardNo[] StrToScripCardNos(string str, string separator)
        {
            TScripCardNo[] a = null;
            if (!string.IsNullOrEmpty(str))
            {
                // StringSplitOptions.None keeps empty pieces, so "1,,2" split on "," holds an
                // empty entry; it fails int.Parse and the whole result becomes empty.
                var strSplit = str.Split(new[] {separator}, StringSplitOptions.None);
                try
                {
                    var t = new TScripCardNo[strSplit.Length];
                    for (var i = 0; i < strSplit.Length; i++)
                    {
                        t[i] = (TScripCardNo) int.Parse(strSplit[i]);
                    }

                    a = t;
                }
                catch (Exception ex)
                {
                    // Any parse failure discards the cards parsed so far and logs a warning; the
                    // empty array is returned below.
                    Debug.LogWarningFormat("Parse Err:{0},{1}", str, ex.Message);
                }
            }

            if (a == null)
            {
                a = new TScripCardNo[0];
            }

            return a;
        }
    }
}
