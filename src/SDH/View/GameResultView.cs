/*
 * Shows the end-of-game result panel. A reset model fades it out and hides every rank animation.
 * Otherwise the first rank animation that matches the rank and win level is activated, and the
 * panel fades in and stays for HoldTimeSec. Then the model's callback runs and the next-game view
 * closes. The result sound plays as the sequence starts.
 */
using System;
using GameBase;
using DG.Tweening;
using static PrettyLog;
using SDH.Scoring;

namespace SDH.View
{
    using Components.Game;
    using UnityEngine;
    using Components;
    using Components.Effects;
    using UnityEngine.Test;

    public class GameResultView : ModelingViewInTime<GameResultView.Model>
    {
        /// <summary>
        ///     窗体界面
        /// </summary>
        [SerializeField]
        Components.Effects.FadeInOutEffect _view;
        /// <summary>
        ///     排名动画界面表
        /// </summary>
        [SerializeField]
        RankAnim[] AnimConfig;
        /// <summary>
        ///     窗口驻留时间
        /// </summary>
        [SerializeField]
        float HoldTimeSec;

        [SerializeField]
        float ViewWaitSec;

        public Components.Game.View.NextGameView vNextGame;
        public string tipsNextGame;

        [TestModel]
        public Model testModel;

        [EventQueueMessage("game.sdh.view", "game")]
        [Serializable]
        public class Model
        {
            //消息类型设置：是否清空对话框 
            public bool Reset;
            //消息类型设置：Rank级别
            public ScoreRank Rank;

            public int winLevel;

            //消息类型设置：是否自己赢了
            public bool isSelfWin;
            //消息类型设置：动作播放完回调事件
            public Action onComplete;

            public NextGameModel nextGameModel;
        }
        /// <summary>
        /// On reset, the fade-out runs and the method returns before timeTaken is changed.
        /// </summary>
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (model.Reset)
            {//消息类型设置：是否清空对话框 
                _view.FadeOut();
                TypeUtility.ForEach(
                    AnimConfig,
                    a => {
                        if (a.AnimRoot != null)
                        {
                            a.AnimRoot.SetActive(false);
                        }
                    });
                return;
            }

            // The first AnimConfig entry that matches both rank and win level wins, so list order
            // matters.
            var anim = Array.Find(
                AnimConfig,
                item => item.IsMatch(model.Rank, model.winLevel)
                );
            if (anim.AnimRoot != null)
            {
                anim.AnimRoot.SetActive(true);
            }
            // timeTaken is replaced, not added to, and ViewWaitSec is independent of the fade-in
            // plus HoldTimeSec.
            timeTaken = ViewWaitSec;


            if (vNextGame != null) {
                // The next-game model is given a click handler that closes the view. The same view
                // is also closed when the hold ends.
                vNextGame.UpdateModel(model.nextGameModel.WrapOnClick(
                    () => {
                        vNextGame.Close();
                    })
                    );
            }

            DOTween.Sequence()
                .Append(_view.FadeIn())  //窗体显示动画
                .AppendInterval(HoldTimeSec)  // 动画停顿
                .OnComplete(() => {
                    model.onComplete?.Invoke();  //执行动画完成回调事件
                    if (vNextGame != null)
                    {
                        vNextGame.Close();
                    }
                });

            SDHAudioSourceMgr.Instance.PlayResultSfx(model.isSelfWin);
        }

      

    }
}
