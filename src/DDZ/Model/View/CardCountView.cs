/*
 * Announces seats whose remaining hand size has just changed to 1, 2 or 3. For each such seat it
 * plays the matching voice line and shows a bubble through the model's onUpdateBubble callback. A
 * clone of the last model is kept, so a count that stays the same is not announced again.
 */
using Common;
using Components;
using GameBase;
using GameBase.Clojure.Runtime;
using JetBrains.Annotations;
using SysSocket;
using UnityEngine;
using UnityEngine.Assertions;

namespace DDZ.Model.View
{
    [PrettyLog.Provider("DDZ", "score view", "red", "white")]
    public class CardCountView : ModelingViewInTime<CardCountModel>
    {
        CardCountModel cache;
        [TestModel("剩余手牌模型")]
        public CardCountModel AskModel;
        
        protected override void UpdateModel([NotNull] CardCountModel model, ref float timeTaken)
        {
           // The seat index i is cast to TSeatType for audio and passed as an int to the bubble.
           // The cached array must be at least as long as the new one.
           for(int i = 0; i < model.cardCount.Length; i++)
           {
                if (cache == null || model.cardCount[i] != cache.cardCount[i])
                {
                    var information = "剩" + model.cardCount[i] + "张";
                    // For example, going from [5,3,2] to [5,2,2] changes only seat 1. That seat
                    // gets PlayLiangzhang and the bubble "剩2张". Counts other than 1 to 3 only
                    // update the cache. onUpdateBubble must be set whenever a count reaches 1 to
                    // 3.
                    switch (model.cardCount[i])
                    {
                        case 1:
                            DDZ.View.DDZAudioSourceMgr.Instance.PlayYizhang((TSeatType)i);
                            model.onUpdateBubble(i, information);
                            break;
                        case 2:
                            DDZ.View.DDZAudioSourceMgr.Instance.PlayLiangzhang((TSeatType)i);
                            model.onUpdateBubble(i, information);
                            break;
                        case 3:
                            DDZ.View.DDZAudioSourceMgr.Instance.PlaySanzhang((TSeatType)i);
                            model.onUpdateBubble(i, information);
                            break;
                    }
                    
                }               
            }
            // The cache is updated after the loop. Because cache starts null, the first model
            // announces every seat that is already at 1 to 3.
            cache = model.clone();
        }
    }
}
