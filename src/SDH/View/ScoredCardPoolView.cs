/*
 * Applies card-pool models to a SmallCardPool. Set replaces the pool's cards and Add adds to them,
 * with animation unless the model replays history. Any other action does nothing, and timeTaken is
 * never changed. Test models and a clickable Clear are exposed for the inspector.
 */
using System;

using UnityEngine;

using ChinesePokerAI;

using Cheers;
using Components;

namespace SDH.View
{
    public class ScoredCardPoolView : ModelingViewInTime<ScoredCardPoolView.Model>
    {
        [Serializable, GameBase.EventQueueMessage("", "game.sdh.view")]
        public class Model
        {
            public enum Action { Set, Add }
            public Action action;
            public TCardNo[] cards;
            public bool isHistory;
        }

        [SerializeField]
        SmallCardPool _pool;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            switch (model.action)
            {
                case Model.Action.Set:
                    _pool.SetCards(model.cards, !model.isHistory);
                    break;
                case Model.Action.Add:
                    _pool.AddCards(model.cards, !model.isHistory);
                    break;
                default:
                    break;
            }
        }

        [TestModel("Set")]
        public Model testSetModel;

        [TestModel("Add")]
        public Model testAddModel;

        [TestModel("Clear")]
        public Model testClearModel;

        /// <summary>
        /// Empties the pool directly, outside the model flow.
        /// </summary>
        [ClickMe]
        void Clear()
        {
            _pool.Clear();
        }
    }
}
