/*
 * Carries the bidding state posted to the view event queue. It holds one bid per seat (three
 * slots, each starting at -1 for no bid yet), the lowest allowed bid, whether the local player may
 * bid, the bidding phase, and callbacks for the bid button and speech bubbles.
 */
using System;
using DDZ.Model.View;
using GameBase;
using GameBase.Clojure.Runtime;
using UnityEngine;

namespace DDZ.Model
{
    [Serializable]
    [EventQueueMessage("", "game.ddz.view")]
    public class AskScoreModel
    {
        public int[] askScores;
        public int minScore = int.MinValue;
        public bool canNotAskScore = true;
        public AskScoreState AskScoreState;
        public Action<int> onAskScoreClick;
        public Action<int,string> onUpdateBubble;   //int 是Server seat value，需要返回seat value， string 是气泡内容。

        public AskScoreModel()
        {
            askScores = new int[] { -1, -1, -1 };
            AskScoreState = AskScoreState.NotStart;
        }

        /// <summary>
        /// askScores is copied through SysImport.ArrayCopy. onAskScoreClick is carried over, but
        /// onUpdateBubble is not and stays null in the clone.
        /// </summary>
        public AskScoreModel Clone()
        {
            return new AskScoreModel
            {
                askScores = SysImport.ArrayCopy(askScores),
                minScore = minScore,
                canNotAskScore = canNotAskScore,
                AskScoreState = this.AskScoreState, 
                onAskScoreClick = onAskScoreClick,
            };
        }
    }
}
