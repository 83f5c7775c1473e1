/*
 * Shows the next-game view for a game-over message. It finishes when the button is clicked,
 * passing true, or after m_DelayShowSec, passing false. Finishing clears the win and dishi
 * effects, closes the view and calls OnFinish.
 */
using System;
using Components.Game;
using Components.Game.View;
using UniRx;
using UnityEngine;

namespace PDK
{
    public class GameOverView : Components.ModelingViewInTime<GameOverModel>
    {
        [SerializeField] private EffectsMgr m_EffectMgr;
        [SerializeField] private NextGameView m_skipBalanceView;
        [SerializeField] private float m_DelayShowSec;

        private GameOverModel m_model;
        private IDisposable m_delayFinishTask;

        protected override void UpdateModel(GameOverModel model, ref float timeTaken)
        {
            m_model = model;
            m_skipBalanceView.UpdateModel(model.NextGameModel.WrapOnClick(() =>
            {
                // Cancels the pending timer so that a click made before it fires does not also run
                // the timed finish.
                m_delayFinishTask?.Dispose();
                Finish(true);
            }));
            m_delayFinishTask = UniRx.Observable.Timer(TimeSpan.FromSeconds(m_DelayShowSec))
                .Subscribe(_ => { Finish(false); });
            // Adds the display delay to the time this view reports.
            timeTaken += m_DelayShowSec;
        }

        private void Finish(bool skipToNextGame)
        {
            m_EffectMgr.clearWinEffect(); //清除赢得效果
            m_EffectMgr.clearDishiEffect();
            m_skipBalanceView.Close();
            m_model.OnFinish?.Invoke(skipToNextGame);
        }
    }
}
