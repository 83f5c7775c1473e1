/*
 * Tells whether a card is trump and maps a card to its host type, using a suit plus a set of trump
 * ranks. It also defines the serializable clip-name records that SDHAudioSourceMgr searches to
 * pick a voice clip.
 */
using SITUAN.AI;

using ChinesePokerAI;
using ChinesePokerAI.SDH;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SDH
{
    [Serializable]
    public class HostInfo
    {
        public TUCardNo[] hostPoints;
        public TCardColor hostColor;
        public bool IsHost(TCardNo cardNo)
        {
            // A card is trump if its suit equals hostColor or its rank is in hostPoints; either
            // test alone is enough.
            return ( hostColor == CardsCommon.cardNoToCardColor[(int)cardNo] ||
                Array.IndexOf( hostPoints, CardsCommon.cardNoToUCardNo[(int)cardNo] ) != -1 );
        }

        /// <summary>
        /// HostCount = cards中有几张主牌
        /// </summary>
        /// <param name="cards"></param>
        /// <returns></returns>
		public int HostCount(IEnumerable<TCardNo> cards)
		{
			return 	cards.Count(c => IsHost(c));
		}

		/// <summary>
		/// 返回牌的种类
		/// </summary>
		/// <param name="cardNo"></param>
		/// <returns></returns>
		public TCardHostType GetHostTypeOfCard(TCardNo cardNo)
		{
			if (IsHost (cardNo))
				return TCardHostType.chtHost;
			// A non-trump card is cast from its suit value, so this relies on TCardHostType
			// sharing its numbers with the suit enum.
			return (TCardHostType)CardsCommon.no2color(cardNo);
		}

        /// <summary>
        /// Client和Bridge初始化创建
        /// </summary>
        /// <returns></returns>
        public static HostInfo Create(TCardColor hostColor = TCardColor.ccBack)
        {
            var result = new HostInfo();
            // Every instance starts with these same four trump ranks; only hostColor varies,
            // defaulting to ccBack.
            result.hostPoints = new[] { TUCardNo.ucR, TUCardNo.ucB, TUCardNo.uc7, TUCardNo.uc2 };
            result.hostColor = hostColor;
            return result;
        }


    }

    /// <summary>
    /// 花色的音效记录
    /// </summary>
    [Serializable]
    public class CardColorClipName
    {
        [Flags]
        public enum Phase
        {
            /// <summary>
            /// These are bit flags, so forPhases can hold both phases at once (value 3).
            /// </summary>
            ChoosingHost = 1,
            Playing = 1 << 1
        }

        public TCardHostType type;
        public string clipName;
        [Cheers.Help("在哪个游戏阶段播放该音效")]
        [Cheers.FlagEnum]
        public Phase forPhases;
    }

    /// <summary>
    /// 计分音效记录
    /// </summary>
    [Serializable]
    public class ScoreRankClipName
    {
        public ScoreRank rank;
        public int level;
        public string clipName;

        public bool IsMatch(ScoreRank r, int l)
        {
            // An entry whose rank is Invalid matches on level alone. Otherwise level counts only
            // when the queried rank is Three or above and l is positive: an entry (Three, 2)
            // matches a query (Three, 2) but not (Three, 1), while a query (Three, 0) matches any
            // Three entry.
            if ( rank == ScoreRank.Invalid )
            {
                return l == level;
            }
            else
            {
                if ( r >= ScoreRank.Three && l > 0 )
                {
                    return r == rank && l == level;
                }
                else
                {
                    return r == rank;
                }
            }
        }
    }
}
