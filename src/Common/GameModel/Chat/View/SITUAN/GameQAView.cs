/*
 * Shows one question or answer from a GameQAModel as a speech bubble over a seat, optionally after
 * a portrait animation. The bubble's duration comes from the voice clip the SITUAN audio manager
 * plays for that seat and id. It falls back to the bubble hub's default when no audio manager
 * exists or the clip time is near zero. Init must run before models arrive, because it fills the
 * bubble array by looking up a child path under each player slot.
 */
using Cheers;
using Common.GameModel.View;
using Components.PlayerInfo;
using Components;
using Components.UI;
using GameBase;
using SITUAN;
using SITUAN.Comm;
using UnityEngine;

namespace Common.GameModel.Chat.View.SITUAN
{
    public class GameQAView : ModelingViewInTime<GameQAModel>, IPlayerInfoSubView
    {
        [Header("人物信息归一化的初始化：")] [SerializeField]
        string viewPath = "QuestionBubble";

        [SerializeField] private BubbleViewHub bubbles;
        [SerializeField] private PortraitsView portraitsView;

        [TestModel("")] [SerializeField] private GameQAModel testModel;

        protected override void UpdateModel(GameQAModel model, ref float timeTaken)
        {
            if (bubbles == null)
            {
                return;
            }

            // popTime stays 0 when no audio manager instance exists, and the guard below then
            // replaces it.
            var popTime = 0f;
            if (PokerAudioManager<SITUANAudioManager>.Instance != null)
            {
                if (model.isAsk)
                {
                    popTime = PokerAudioManager<SITUANAudioManager>.Instance.PlayPopQuestion((TSeatType) model.index, model.qaId);
                }
                else
                {
                    popTime = PokerAudioManager<SITUANAudioManager>.Instance.PlayPopAnswer((TSeatType) model.index, model.qaId);
                }
            }
            // Any time under 0.01 seconds, including the 0 above, is treated as having no clip.
            if (popTime < 0.01f) //防护
            {
                popTime = bubbles.DefaultShowTime;
            }

            // The bubble text is the enum value's name for the id, not a title string.
            var info = model.isAsk ? ((PopQuestionType) model.qaId).ToString() : ((PopAnswerType) model.qaId).ToString();

            // With a portrait, the bubble waits for the portrait's onPlay callback and both use
            // popTime; without one, the bubble shows at once.
            if (portraitsView != null && model.showPortrait)
            {
                portraitsView.ShowPortrait(new PortraitsModel.Act()
                {
                    seat = (TSeatType) model.index,
                    onPlay = () => { bubbles.ShowBubble(model.index, info, popTime); },
                    playTime = popTime
                });
            }
            else
            {
                bubbles.ShowBubble(model.index, info, popTime);
            }
        }

        /// <summary>
        /// Child i of trans is taken as player slot i, and each slot must hold a child at viewPath
        /// with a BubbleView.
        /// </summary>
        public virtual void Init(Transform trans, int playerCount)
        {
            bubbles.bubbles = new BubbleView[playerCount];
            for (var i = 0; i < playerCount; i++)
            {
                bubbles.bubbles[i] = trans.GetChild(i).Find(viewPath).GetComponent<BubbleView>();
            }
        }

        /// <summary>
        /// 开发辅助方法
        /// </summary>
        [ClickMe]
        private void TestShowAll()
        {
            // Pushes the test model to seats 0 to 3 so every bubble can be checked at once.
            for (var i = 0; i < 4; i++)
            {
                UpdateModel(new GameQAModel()
                {
                    index = i,
                    qaId = testModel.qaId,
                    isAsk = testModel.isAsk,
                    showPortrait = testModel.showPortrait,
                });
            }
        }
    }
}
