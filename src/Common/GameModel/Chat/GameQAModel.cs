/*
 * Defines the two message structs sent on the game channel for table chat. GameQAModel carries one
 * question or answer to show for a seat. GameQASelectModel carries the question and answer ids a
 * player may pick from, plus a callback that reports the pick. The SITUAN chat views take these
 * models and use the ids both as enum values and as indexes into their title arrays.
 */
using System;
using GameBase;
using UnityEngine;

namespace Common.GameModel.Chat
{
    /// <summary>
    /// 问话消息数据
    /// </summary>
    [Serializable]
    [EventQueueMessage("", "game", Channel = "game")]
    public struct GameQAModel
    {
        /// <summary>
        /// Seat index, which the views cast to TSeatType and also use as the bubble slot.
        /// </summary>
        public int index;
        /// <summary>
        /// 问题Id
        /// </summary>
        public int qaId;

        /// <summary>
        /// 是问话
        /// 否则为答话
        /// </summary>
        public bool isAsk;

        /// <summary>
        /// 是否显示头像
        /// </summary>
        public bool showPortrait;
        
        /// <summary>
        /// isAsk defaults to false, so a model built with only two arguments is an answer;
        /// showPortrait defaults to true.
        /// </summary>
        public GameQAModel(int index, int qaId, bool isAsk = false, bool showPortrait = true)
        {
            this.index = index;
            this.qaId = qaId;
            this.isAsk = isAsk;
            this.showPortrait = showPortrait;
        }
    }

    [Serializable]
    [EventQueueMessage("", "game", Channel = "game")]
    public struct GameQASelectModel
    {
        /// <summary>
        /// 问话数据
        /// </summary>
        public int[] questionIds;

        /// <summary>
        /// 答话数据
        /// </summary>
        public int[] answerIds;

        /// <summary>
        /// Called with true and a question id, or with false and an answer id, when the player
        /// picks an option.
        /// </summary>
        public Action<bool, int> onSelect;

        public GameQASelectModel(int[] questions, int[] answers, Action<bool, int> onSelect)
        {
            questionIds = questions;
            answerIds = answers;
            this.onSelect = onSelect;
        }
    }
}
