/*
 * Maps win-pattern names to sprite indexes, server strings to the MingTangType enum, and enum
 * values to display names. The sprite table is filled on the first lookup, and its keys are
 * lower-case, so sprite lookups ignore case. An unknown name gives -1 from the sprite lookup,
 * unknownMingtTang from the parser and a fallback label from FriendlyName.
 */
using UnityEngine;
using System.Collections.Generic;
using GameBase;
using System;

namespace PHZ
{
    public static class MapMingTang
    {
        /// <summary>
        /// Keys are stored lower-case; values index into SingleMingTangInfo.MingTangZiList.
        /// </summary>
        static Dictionary<string, int> m_MingTangDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this must run only while the map is empty.
        /// </summary>
        private static void InitMap()
        {
            m_MingTangDictionary.Add("HongHu".ToLower(), 2);
            m_MingTangDictionary.Add("DianHu".ToLower(), 1);
            m_MingTangDictionary.Add("DuiDuiHu".ToLower(), 5);
            m_MingTangDictionary.Add("WuHu".ToLower(), 3);
            m_MingTangDictionary.Add("DaZi".ToLower(), 6);
            m_MingTangDictionary.Add("XiaoZi".ToLower(), 7);
            m_MingTangDictionary.Add("HaiDiHu".ToLower(), 8);
            m_MingTangDictionary.Add("ShuaHou".ToLower(), 4);
            m_MingTangDictionary.Add("TianHu".ToLower(), 9);
            m_MingTangDictionary.Add("DiHu".ToLower(), 10);
            m_MingTangDictionary.Add("ZiMo".ToLower(), 11);
            m_MingTangDictionary.Add("DianPao".ToLower(), 12);
        }

        public static int GetSpriteByMingTangType(string mingTangType)
        {
            // Filled on first use; this emptiness check is what keeps it from being filled twice.
            if(m_MingTangDictionary.Count == 0)
            {
                InitMap();
            }
            // Lower-casing the input matches the lower-case keys, e.g. "HONGHU" and "HongHu" both
            // give 2.
            if(m_MingTangDictionary.ContainsKey(mingTangType.ToLower()))
            {
                return m_MingTangDictionary[mingTangType.ToLower()];
            }
            // -1 marks a name with no sprite; SingleMingTangInfo treats it as out of range.
            return -1;
        }
       
        public static MingTangType ParseServerMsg(string msg)
        {
            try
            {
                // The text is lower-cased before a case-sensitive parse, so it matches lower-case
                // member names such as honghu.
                return (MingTangType)Enum.Parse(typeof(MingTangType), msg.ToLower());
            }
            catch
            {
                // Any failure, including a null message or an unmatched name, is logged and mapped
                // to unknownMingtTang.
                DebugWrapper.LogErrorFormat("ParseServerMsg:{0}", msg);
                return MingTangType.unknownMingtTang;
            }
        }
        public static string FriendlyName(MingTangType mingtang)
        {
            // Returns the display label for each listed type; any other type, including
            // unknownMingtTang, gets the unknown label.
            switch(mingtang)
            {
                case MingTangType.honghu:
                    return "红胡";
                case MingTangType.dianhu:
                    return "点胡";
                case MingTangType.duiduihu:
                    return "对对胡";
                case MingTangType.wuhu:
                    return "乌胡";
                case MingTangType.dazi:
                    return "大字";
                case MingTangType.xiaozi:
                    return "小字";
                case MingTangType.haidihu:
                    return "海底胡";
                case MingTangType.shuahou:
                    return "耍猴";
                case MingTangType.tianhu:
                    return "天胡";
                case MingTangType.dihu:
                    return "地胡";
                case MingTangType.zimo:
                    return "自摸";
                case MingTangType.dianpao:
                    return "点炮";
                case MingTangType.pengpenghu:
                    return "碰碰胡";
                case MingTangType.jiangjianghu:
                    return "将将胡";
                case MingTangType.qingyise:
                    return "清一色";
                case MingTangType.haidilaoyue:
                    return "海底捞月";
                case MingTangType.quanqiuren:
                    return "全求人";
                case MingTangType.qiqiaodui:
                    return "七巧对";
                case MingTangType.gangshanghua:
                    return "杠上花";
                case MingTangType.qiangganghu:
                    return "抢杠胡";
                case MingTangType.gangshangpao:
                    return "杠上炮";
                case MingTangType.haohuaqiqiaodui:
                    return "豪华七巧对";
				case MingTangType.shuanggangshangpao:
                    return "双杠上炮";
				case MingTangType.shuanggangshanghua:
                    return "双杠上花";
				case MingTangType.sixi:
                    return "四喜";
				case MingTangType.banbanhu:
                    return "板板胡";
				case MingTangType.queyise:
                    return "缺一色";
				case MingTangType.xiaohuzimo:
                    return "小胡自摸";
				case MingTangType.liuliushun:
                    return "六六顺";
                case MingTangType.pinghu:
                    return "小胡";
                case MingTangType.santong:
                    return "三同";
                    default:
                    return "未知名堂";
            }
        }
        public static string FriendlyName(string mingtang)
        {
            // Parses the server string first, so unrecognised text yields the unknown label.
            return FriendlyName(ParseServerMsg(mingtang));
        }

        public static int MingTangSorter(MingTangType a,MingTangType b)
        {
            // Sorts by enum value, largest first; e.g. a = 3 and b = 7 give 7 - 3 = 4, so 7 comes
            // ahead.
            return (int)b - (int)a;
        }
    }
}
