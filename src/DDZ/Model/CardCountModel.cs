/*
 * Holds the remaining hand size for each of three seats, with -1 until a count is known, plus a
 * bubble callback. CardCountView keeps clones of this model to detect which counts changed.
 */
using System;
using GameBase;
using GameBase.Clojure.Runtime;

namespace DDZ.Model
{
    [Serializable]
    [EventQueueMessage("", "game.ddz.view")]
    public class CardCountModel
    {
        public int[] cardCount;
        public Action<int,string> onUpdateBubble;   //int 是Server seat value，需要返回seat value， string 是气泡内容。

        public CardCountModel()
        {
            cardCount = new int[] {-1, -1, -1};
        }

        /// <summary>
        /// Only the count array is copied. onUpdateBubble is left null in the clone.
        /// </summary>
        public CardCountModel clone()
        {
            return new CardCountModel
            {
                cardCount = (int[])cardCount.Clone()
            };
        }
    }
}
