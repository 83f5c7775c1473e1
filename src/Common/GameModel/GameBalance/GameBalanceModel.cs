/*
 * Settlement data that bundles players, grade, money and tax changes with a typed game result and
 * a follow-up callback; the team-score form is the one queued on the game channel.
 */
using System;
using Common.GameModel.GameBalance;
using Common.GameModel.GameResult;
using DG.Tweening;
using GameBase;
using GameBase.LogModel;
using UnityEngine;
namespace Common.GameModel.GameBalance
{
    public class GameBalanceModel<T>
    {
        public PlayerModel[] players;
        public GradeChangeModel gradeChanges;
        public MoneyChangeModel moneyChanges;
        public TaxCostModel taxCost;
        public T gameResult;

        public Action afterBalance;

        /// <summary>
        /// Overwrites every field and returns the same instance, so creation and filling can be
        /// chained in a single expression.
        /// </summary>
        public GameBalanceModel<T> Init(PlayerModel[] players, GradeChangeModel gradeChanges, MoneyChangeModel moneyChanges,
            TaxCostModel taxCost, T gameResult, Action afterBalance)
        {
            this.players = players;
            this.gradeChanges = gradeChanges;
            this.moneyChanges = moneyChanges;
            this.taxCost = taxCost;
            this.gameResult = gameResult;
            this.afterBalance = afterBalance;

            return this;
        }
    }

    /// <summary>
    /// Closes the generic model over TeamScoreResult so it can carry the event-queue attribute.
    /// </summary>
    [Serializable,EventQueueMessage("","game", Channel = "game")]
    public class TeamScoreBalanceModel : GameBalanceModel<GameResult.TeamScoreResult>
    {
        
    }
}
