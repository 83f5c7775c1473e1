/*
 * Turns a GameQASelectModel into a two-tab button drawer, with one tab for questions and one for
 * answers, and routes a click back to the model's callback. Each id is used twice: it is cast to
 * PopQuestionType or PopAnswerType for the press tip, and it indexes the matching title array for
 * the button label. The title arrays must therefore stay in the order of those enums. When both id
 * arrays are null or empty, the drawer is hidden and nothing else changes.
 */
using System;
using Components;
using Components.UI;
using GameBase;
using SITUAN;
using SITUAN.Comm;
using UnityEngine;

namespace Common.GameModel.Chat.View.SITUAN
{
    /// <summary>
    /// 问答选择View
    /// </summary>
    /// <warning>
    /// UI界面选项要和代码设置的一致。如果要变更，请优先联系策划。
    /// </warning>
    public class GameQASelectView : ModelingViewInTime<GameQASelectModel>
    {
        [SerializeField] private ButtonDrawerHub buttons;
        // 问
        [SerializeField] private string questionTab = "问";
        /// <summary>
        /// Holds one label per PopQuestionType value, indexed by the enum's integer, so an id of 3
        /// shows the fourth entry.
        /// </summary>
        [ArrayLabel(typeof(PopQuestionType))] [SerializeField]
        private string[] questionTitle = new[]
        {"我出", "你出", "下分", "2", "王", "单", "对子", "三张", "别出", "要牌"};

        // 答
        [SerializeField] private string answerTab = "答";
        [ArrayLabel(typeof(PopAnswerType))] [SerializeField]
        private string[] answerTitle = new[]
        {"0", "1", "2", "3", "4", "5", "6", "好的", "不行", "一般", "很多"};

        protected override void UpdateModel(GameQASelectModel model, ref float timeTaken)
        {
            if (model.questionIds.IsNullOrEmpty() && model.answerIds.IsNullOrEmpty())
            {
                buttons.show = false;
                return;
            }

            // Tips and labels are built in the same order as the ids, so position idx in each row
            // refers to the same option.
            string[] questionTips =
                Array.ConvertAll(model.questionIds,
                    id => ((PopQuestionType) id).ToString());
            string[] answerTips = Array.ConvertAll(model.answerIds, id => ((PopAnswerType) id).ToString());

            string[] questionStrings =
                Array.ConvertAll(model.questionIds, id => questionTitle[id]);
            string[] answerStrings = Array.ConvertAll(model.answerIds, id => answerTitle[id]);

            buttons.buttonTabs = new[] {questionTab, answerTab};
            buttons.pressTips = new[] {questionTips, answerTips};
            buttons.buttons = new[] {questionStrings, answerStrings};
            // groupIdx follows the buttonTabs order: 0 is the question row and anything else is
            // the answer row. The clicked position is mapped back to its id, so picking the second
            // answer with answerIds {4, 7} reports (false, 7). The drawers close after the
            // callback runs.
            buttons.onClick = (groupIdx, idx) =>
            {
                var isQuestion = groupIdx == 0;
                var index = isQuestion ? model.questionIds[idx] : model.answerIds[idx];
                model.onSelect(isQuestion, index);
                buttons.HideDrawers();
            };
            buttons.show = true;
        }
    }
}
