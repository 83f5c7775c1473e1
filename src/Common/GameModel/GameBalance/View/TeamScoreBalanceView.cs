/*
 * Settlement screen for team games: it shows the balance panel and waits for a continue click or a
 * timeout. After that it plays the money change view, waits tWaitMoneyChange seconds and then runs
 * the model's afterBalance callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.GameModel.View;
using Components;
using Components.UI;
using Common.GameModel.GameBalance;
using UniRx;
using UnityEngine;
using GameBase.LogModel;

namespace Common.GameModel.GameBalance.View
{
    public class TeamScoreBalanceView : ModelingViewInTime<TeamScoreBalanceModel>
    {
        [SerializeField] private float tCanConitnue = 2.0f;
        [SerializeField] private float tAutoConitnue = 5.0f;
        [SerializeField] private float tWaitMoneyChange = 2.0f;
        [SerializeField] TeamScoreBalancePanel balance;
        /// <summary>
        /// Holds the panel's continue-wait coroutine so that the continue callback can stop it.
        /// </summary>
        private Coroutine c;

        [SerializeField] private MoneyChangeView vMoneyChanges;

        protected override void UpdateModel(TeamScoreBalanceModel model, ref float timeTaken)
        {
            // tCanConitnue and tAutoConitnue go to the panel's wait coroutine; once continue
            // fires, the stored coroutine is stopped and cleared before the money step starts.
            c = StartCoroutine(balance.SetConitnueClick(() =>
            {
                if (c != null)
                {
                    StopCoroutine(c);
                    c = null;
                }

                StartCoroutine(ChangeMoney(model.afterBalance, model.moneyChanges));
            }, tCanConitnue, tAutoConitnue));
            balance.Show(model);

        }


        /// <summary>
        /// Starts the money change view first and invokes the callback only after the fixed wait,
        /// so the callback runs even if the animation has not finished.
        /// </summary>
        IEnumerator ChangeMoney(Action call, MoneyChangeModel model)
        {
            vMoneyChanges.UpdateModel(model);
            yield return  new WaitForSeconds(tWaitMoneyChange);

            call?.Invoke();
        }


    }
}
