/*
 * Final screen after a game. It can play the give-up animations, hands a next-game model to
 * NextGameView, and closes either by a timer or by the next-game click. Both paths hide the view
 * and call onFinish: the timer passes false and the click passes true. The click disposes the
 * timer first, so onFinish is not called twice. A model with isReset hides the view and disposes
 * any pending timer without calling onFinish.
 */
using System;
using Components;
using Components.Game;
using Components.Game.View;
using Components.UIAnimation;
using DDZ.View;
using UniRx;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace DDZ.Model.View
{
    /// <summary>
    ///     全局结束界面
    /// </summary>
    public class GameOverView : ModelingViewInTime<GameOverView.Model>
    {
        [Serializable]
        public struct Model
        {
            //因为快速退出再次登录，导致GameOver界面仍然显示
            //因此必须在model中添加一个isReset参数，用于指示该界面被强行置回初始状态
            public bool isReset; //是否置为初始状态

            public NextGameModel nextGameModel;
            public Action<bool> onFinish;

            public bool isGiveUp; //是否为遗弃的房间结算
        }

        [TestModel("")]
        public Model testModel;

        //遗弃文字和背景动画
        [SerializeField]
        private UIAnimationPlaylist _giveUpBgAnim;

        [SerializeField]
        private UIAnimationPlaylist _giveUpTextAnim;

        [SerializeField]
        private NextGameView _nextGameView;

        /// <summary>
        /// The last timer subscription, kept so that a reset model can cancel it.
        /// </summary>
        private IDisposable _timerTask;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (model.isReset)
            {
                if (_timerTask != null)
                    _timerTask.Dispose();
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            _giveUpBgAnim.gameObject.SetActive(model.isGiveUp);
            _giveUpTextAnim.gameObject.SetActive(model.isGiveUp);

            if (model.isGiveUp)
            {
                _giveUpTextAnim.Play();
                _giveUpBgAnim.Play();
            }

            //播放入场动画，一段时间后隐藏界面并回调
            var task = Observable
                .Timer(TimeSpan.FromSeconds(_defaultTimeTaken))
                .Subscribe(a =>
                {
                    gameObject.SetActive(false);
                    if (model.onFinish != null)
                        model.onFinish(false);
                });
            _timerTask = task;
            //帐单的小房子
            _nextGameView.UpdateModel(model.nextGameModel.WrapOnClick(() =>
            {
                task.Dispose();
                gameObject.SetActive(false);
                if (model.onFinish != null)
                    model.onFinish(true);
            }));
        }
    }
}
