/*
 * Base class for area listeners. Its hooks are empty virtual methods that CardArea calls, so a
 * subclass overrides only the events it needs.
 */
using UnityEngine;
namespace Components.Card
{
    /// <summary>
    /// 区域监听
    /// </summary>
    public abstract class CardAreaListener : MonoBehaviour, ICardAreaListener
    {
        public virtual void OnCardsPreIn(CardListObject currentCards, CardListObject inCards)
        {
            
        }
        /// <summary>
        /// 添加卡牌
        /// </summary>
        public virtual void OnCardsIn(CardListObject currentCards, CardListObject inCards, float inTime)
        {
            
        }

        /// <summary>
        /// 卡牌移除
        /// </summary>
        public virtual void OnCardsOut(CardListObject currentCards, CardListObject outCards)
        {

        }
    }
}
