/*
 * Score-calling UI with four buttons for the local player and a score text for each seat.
 * UpdateModel first announces each seat whose score differs from the cached model, with a voice, a
 * bubble and a text. It then sets the buttons from the calling state and stores a clone of the
 * model as the new cache. askScore forwards a button's score to the cached model's
 * onAskScoreClick.
 */
using System;
using Components;
using Components.UI;
using DDZ.View;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DDZ.Model.View {
    public class ScoreView : ModelingViewInTime<AskScoreModel> {
        [SerializeField]
        private Button[] buttons;
        [SerializeField]
        private AskScoreValueHub scoreValueHub;
        private AskScoreModel cacheModel = null;

        [SerializeField]
        private int destorySeconds = 2;

        [TestModel("分数模型")]
        public AskScoreModel AskModel;

        protected override void UpdateModel([NotNull] AskScoreModel model, ref float timeTaken) {
            // Buttons are used by index: 0 is not calling and 1 to 3 are the scores, so any count
            // other than four throws.
            if (buttons.Length != 4) {
                throw new ApplicationException("对象不完整");
            }

            timeTaken = UpdateText(model);
            UpdateButtons(model);
            // The stored clone is the baseline for the comparison in UpdateText and the source of
            // the callback used by askScore.
            cacheModel = model.Clone();
        }

        /// <summary>
        /// 点击叫分按钮的回调
        /// </summary>
        /// <param name="score"></param>
        public void askScore(int score) {
            if (cacheModel != null && cacheModel.onAskScoreClick != null) {
                cacheModel.onAskScoreClick(score);
            }
        }

        private float UpdateText(AskScoreModel Model) {
            if (Model.askScores == null) {
                throw new ArgumentException("askScores不能为空");
            }

            for (int i = 0; i < Model.askScores.Length; i++) {
                int score = Model.askScores[i];
                //从上个状态到这个状态发生了变化
                if (cacheModel == null || score != cacheModel.askScores[i]) {
                    switch (score)
                    {
                        case -1:
                            break;
                        case 0:
                            DDZAudioSourceMgr.Instance.playJiaoFen(((GameBase.TSeatType)i), score);
                            Model.onUpdateBubble(i, "不叫");
                            ShowText("不叫", i);
                            break;
                        case 1:
                            DDZAudioSourceMgr.Instance.playJiaoFen(((GameBase.TSeatType)i), score);
                            Model.onUpdateBubble(i, "1分");
                            ShowText("1分", i);
                            break;
                        case 2:
                            DDZAudioSourceMgr.Instance.playJiaoFen(((GameBase.TSeatType)i), score);
                            Model.onUpdateBubble(i, "2分");
                            ShowText("2分", i);
                            break;
                        case 3:
                            DDZAudioSourceMgr.Instance.playJiaoFen(((GameBase.TSeatType)i), score);
                            Model.onUpdateBubble(i, "3分");
                            ShowText("3分", i);
                            break;
                        default:
                            break;
                    }
                }
            }

            // When calling is over, all texts hide after destorySeconds and that time is returned
            // as timeTaken; otherwise 0 is returned.
            if (Model.AskScoreState == AskScoreState.Over) {
                HideAllTexts(destorySeconds);
                return destorySeconds;
            }

            return 0;
        }

        private void UpdateButtons(AskScoreModel Model) {
            if (Model.AskScoreState == AskScoreState.Over) {
                HideAllButton();
                return;
            }

            // Buttons are visible only while the local player has not yet selected. Any other
            // state before Over leaves them hidden and disabled.
            bool activate = Model.AskScoreState == AskScoreState.NotSelected;

            for (int i = 1; i < buttons.Length; i++) {
                Button btn = buttons[i];
                btn.gameObject.SetActive(activate);
                // Score buttons below minScore stay visible but disabled. For example, minScore 2
                // enables only buttons 2 and 3.
                btn.interactable = activate && i >= Model.minScore;
            }
            buttons[0].gameObject.SetActive(activate);
            // The not-calling button is enabled only when canNotAskScore is set.
            buttons[0].interactable = activate && Model.canNotAskScore;
        }

        private void ShowText(string textStr, int seatIndex) {
            if (scoreValueHub != null) {
                scoreValueHub.ShowScore(false, seatIndex, textStr, destorySeconds);
            }
        }

        private void HideAllTexts(float time = 0) {
            if (scoreValueHub != null) {
                scoreValueHub.HideAll(true, time);
            }
        }

        private void HideAllButton() {
            foreach (var btn in buttons) {
                btn.gameObject.SetActive(false);
            }
        }
    }
}
