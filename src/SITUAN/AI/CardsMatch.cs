/*
 * Builds card-picking helpers that the AI uses against a set of ValidCard patterns. They include
 * advisors that turn a clicked card into a proposed selection, a validator that tests a candidate
 * set against any pattern, and a filter for scoring cards. The search helpers group hand cards by
 * TSITUANUCardNo and visit groups by size, then key, so every client reaches the same choice from
 * the same hand.
 */
using ChinesePokerAI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SITUAN.AI
{
    /// <summary>
    /// AI模块 卡牌的匹配模块。匹配手牌中的卡，以响应UCardNo的请求
    /// </summary>
    public class CardsMatch
    {


        /// <summary>
        /// 返回用来操作不要牌的委托。Advisor为敏感区提供第一个建议。
        /// </summary>
        /// <param name="isRoundLeader">是否是该轮主导，是否为此轮出牌第一人</param>
        /// <returns></returns>
        public static Advisor GetUnPickAdvisor( TCardNo[] hand, IEnumerable<ValidCard> valids, bool isRoundLeader )
        {
            // This advisor ignores its inputs and always returns an empty AdvisorResult.
            return new Advisor( ( TCardNo[] picked, TCardNo selection ) =>
            {
                return new AdvisorResult();
            } );
        }

        #region 压牌拖牌 GetAdvisor

        /// <summary>
        /// The ranks uc5, ucT and ucK count as scoring cards for GetPointCards.
        /// </summary>
        static TUCardNo[] csPointCards = new[] { TUCardNo.uc5, TUCardNo.ucT, TUCardNo.ucK };
        /// <summary>
        /// This is the fixed answer for the ucYYYZ pattern: three black jokers and one red joker.
        /// </summary>
        static TCardNo[] csYYYZ = new[] { TCardNo.crBlackJoker, TCardNo.crBlackJoker, TCardNo.crBlackJoker, TCardNo.crRedJoker };
        

        /// <summary>
        /// 返回用来操作压牌拖牌的委托。Advisor为敏感区提供第一个建议。
        /// </summary>
        /// <param name="isRoundLeader">是否是该轮主导，是否为此轮出牌第一人</param>
        /// <returns></returns>
        public static Advisor GetAdvisor( TCardNo[] hand, IEnumerable<ValidCard> valids, bool isRoundLeader )
        {
            return new Advisor( ( TCardNo[] picked, TCardNo selection ) =>
            {
                TCardNo[] newPicked = null, scoreCards = null;
                // With no patterns, picked passes through as scoreCards and newPicked stays null.
                // With a selection, every hand card of the selection's type becomes the new pick.
                // With neither, both stay null.
                if ( valids == null )
                {
                    //.. 无有效牌，保持picked， 通常为AI失误
                    scoreCards = picked;
                }
                else if ( selection != TCardNo.crInvalid ) //.. 结合picked的AI
                {
                    var uc = AIUtils.no2stuno( selection );
                    // Clicking one card proposes all its same-type cards; for example, clicking
                    // one of three same-type cards picks all three.
                    newPicked = filterByUCardNo( hand, uc ).ToArray();
                }
                return new AdvisorResult( newPicked, scoreCards );
            } );
        }

        /// <summary>
        /// 返回hand中满足uc的牌
        /// </summary>
        /// <param name="uc"></param>
        /// <returns></returns>
        private static IEnumerable<TCardNo> filterByUCardNo( TCardNo[] hand, TSITUANUCardNo uc )
        {
            return hand.Where( c => AIUtils.no2stuno( c ) == uc );
        }

        /// <summary>
        /// 返回符合card的ValidCard中计分牌最少数量（组数）。
        /// </summary>
        /// <param name="validList"></param>
        /// <param name="ucardNo"></param>
        /// <returns></returns>
        private static int getMinValidCount( IEnumerable<ValidCard> validList, TSITUANUCardNo ucardNo )
        {
            // The result stays int.MaxValue when no pattern contains ucardNo, so that value means
            // none.
            var result = int.MaxValue;
            foreach ( var valid in validList )
            {
                if (AIUtils.contains(valid.Card, ucardNo) && result > valid.Count)
                {
                    result = valid.Count;
                }

            }
            return result;
        }

        /// <summary>
        /// 从手牌hand中找到满足作为合法牌valid的一组牌
        /// </summary>
        /// <param name="hand"></param>
        /// <param name="valid"></param>
        /// <returns></returns>
        private static TCardNo[] getValidFromHand( Dictionary<TSITUANUCardNo, List<TCardNo>> hand, ValidCard valid )
        {
            // ucYYYZ returns the fixed jokers without checking the hand. Other patterns sort
            // groups by count*1000 + key, so the smallest groups come first and key breaks size
            // ties while keys stay below 1000: a 2-card group scores 2000 plus its key and
            // precedes every 3-card group. The first group with enough cards of a fitting type is
            // returned whole, even when it holds more than valid.Count cards.
            if ( valid.Card == TSITUANUCardNo.ucYYYZ )
                return csYYYZ;

            //	这里直接用FirstOrDefault可能会因为Dictionary的播放顺序不一致导致不同客户端不同牌的问题
            //  为了保证每次获得的Dictionary排序一致，加入了OrderBy 后续重构尽量把游戏状态和显示分开操作，这样经常需要调所有的AI操作不好
            return hand.OrderBy( kv => kv.Value.Count * 1000 + (int)kv.Key ).
                First( kv => kv.Value.Count >= valid.Count && ( valid.Card == TSITUANUCardNo.ucAnySame || valid.Card == kv.Key ) ).Value.ToArray();
        }

        /// <summary>
        /// 将hand整理成用与搜索合法牌的Dictionary集合
        /// </summary>
        /// <param name="hand"></param>
        /// <returns></returns>
        private static Dictionary<TSITUANUCardNo, List<TCardNo>> formatHandCards( TCardNo[] hand )
        {
            var result = new Dictionary<TSITUANUCardNo, List<TCardNo>>();
            List<TCardNo> cardList = null;
            foreach ( var card in hand )
            {
                TSITUANUCardNo ucard = AIUtils.no2stuno( card );
                if ( !result.TryGetValue( ucard, out cardList ) )
                {
                    cardList = new List<TCardNo>();
                    result.Add( ucard, cardList );
                }
                // Cards keep their hand order inside each group.
                cardList.Add( card );
            }
            return result;
        }

        /// <summary>
        /// 返回最小的ValidCard
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static ValidCard? getMinValid( IEnumerable<ValidCard> list )
        {
            // Empty input yields null. Otherwise the lowest Count wins, ties go to the lower Card
            // value, and a full tie keeps the earlier entry.
            if ( list.Count() == 0 )
                return default(ValidCard?);

            var minValid = list.First();
            foreach ( var v in list )
            {
                if ( v.Count < minValid.Count )
                    minValid = v;
                else if ( v.Count == minValid.Count && (int)v.Card < (int)minValid.Card )
                    minValid = v;
            }
            return minValid;
        }

        /// <summary>
        /// 从valids中选择符合handCards最佳的牌
        /// </summary>
        /// <param name="handCards"></param>
        /// <param name="valids"></param>
        /// <returns></returns>
        private static KeyValuePair<ValidCard, IEnumerable<TCardNo>> getPrefectValid( Dictionary<TSITUANUCardNo, List<TCardNo>> handCards, IEnumerable<ValidCard> valids )
        {
            List<TCardNo> cards;

            //  排序valids 对其中的yyyz做特殊处理，出蒙奇奇或者王炸，（如果有3大可以出）
            //  排序handCards，对之后的有效牌进行筛选
            var orderedValids = valids.OrderBy( v => (int)v.Card );
            // Holds the first oversized match seen; it is used only if no pattern finds an
            // exact-size group.
            KeyValuePair<ValidCard, IEnumerable<TCardNo>>? found = default( KeyValuePair<ValidCard, IEnumerable<TCardNo>>? );

            // Patterns are tried in Card enum order. ucYYYZ is answered with the fixed jokers only
            // when the hand holds exactly three ucY and one ucZ.
            foreach ( var valid in orderedValids )
            {
                //	3大一小的牌特殊处理[恶心]
                if ( valid.Card == TSITUANUCardNo.ucYYYZ && handCards.TryGetValue( TSITUANUCardNo.ucY, out cards ) && cards.Count == 3 && handCards.TryGetValue( TSITUANUCardNo.ucZ, out cards ) && cards.Count == 1 )
                {
                    return new KeyValuePair<ValidCard, IEnumerable<TCardNo>>( valid, new List<TCardNo>( csYYYZ ) );
                }

                // Groups are visited smallest first. ucAnyMore takes the whole first group with at
                // least Count cards, and an exact-size match returns at once. A larger group is
                // trimmed with Take and kept as a fallback. For example, a 2-card pattern against
                // groups of 2 and 3 of that type returns the 2-card group.
                foreach ( var kv in handCards.OrderBy(i => i.Value.Count * 1000 + (int)i.Key) )
                {
                    //  1. 任意张不同组合
                    if ( valid.Card == TSITUANUCardNo.ucAnyMore )
                    {
                        if ( kv.Value.Count >= valid.Count )
                            return new KeyValuePair<ValidCard, IEnumerable<TCardNo>>( valid, kv.Value );
                    }
                    else if ( kv.Key == valid.Card || valid.Card == TSITUANUCardNo.ucAnySame )
                    {
                        //	2. 完全符合
                        if ( kv.Value.Count == valid.Count )
                            return new KeyValuePair<ValidCard, IEnumerable<TCardNo>>( valid, kv.Value );

                        //	3. 大于合法牌张数，作为最终选择
                        if ( kv.Value.Count > valid.Count && found == null)
                            found = new KeyValuePair<ValidCard, IEnumerable<TCardNo>>( valid, kv.Value.Take( valid.Count ) );
                    }
                }
            }
            // Reaching here means no exact match was found, so the first trimmed fallback is
            // returned.
            if ( found == null )
                PrettyLog.Log("#Advisor#error find valid card!");
            return found.Value;
        }


        #endregion

        /// <summary>
        /// 返回用于验证node节点合法的委托
        /// </summary>
        /// <param name="valid"></param>
        /// <returns></returns>
        public static Func<TCardNo[], bool> GetValidator( IEnumerable<ValidCard> valid )
        {
            // Returns true when any pattern accepts the cards; an empty pattern list rejects
            // everything.
            return cards => valid.Any( vc => vc.Valid( cards ) );
        }

        /// <summary>
        /// 返回cards中计分的牌
        /// </summary>
        /// <param name="cards"></param>
        /// <returns></returns>
        public static TCardNo[] GetPointCards( IEnumerable<TCardNo> cards )
        {
            return cards.Where( c =>
            {
                // Comparison uses the no2uno rank, so suit does not matter.
                var ucn = CardsCommon.no2uno( c );
                return csPointCards.Contains( ucn );
            } ).ToArray();
        }
    }
}
