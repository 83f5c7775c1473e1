/*
 * Thin wrappers that pass Dou Dizhu picks to AIDelegate.
 */
using System;
using System.Collections.Generic;

namespace ChinesePokerAI
{
    /// <summary>
    /// 斗地主的出牌判断与提示。斗地主与跑得快用同一套点数（TPDKUCardNo，王为 ucY/ucZ），
    /// 服务器同样给出本手可出的牌型，所以交给 AIDelegate；斗地主没有必出的牌。
    /// 不出由“不出”按钮发出，不经过这里的判断。
    /// </summary>
    public class DDZAI : CardsAI
    {
        public static Func<TCardNo[], bool> GetValidator(List<List<TPDKUCardNo>> validCards)
        {
            // canPass is false, so an empty pick never validates here.
            return AIDelegate.GetValidator(false, validCards);
        }

        public static Advisor GetAdvisor(TCardNo[] hand, List<List<TPDKUCardNo>> validCards)
        {
            // A null mustHitCards becomes an empty point list, so no combination is filtered out
            // because of it.
            return AIDelegate.GetAdvisor(hand, validCards, null);
        }
    }
}
