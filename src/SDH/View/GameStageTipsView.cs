using System;

namespace SDH.View
{
    using Components;

    using UnityEngine;
    using GameBase;

    /// <summary>
    /// Shows the tip of the current game phase and hides the others; phases without a tip, such
    /// as NotStarted (the model's default), show none.
    /// </summary>
    public class GameStageTipsView : ModelingViewInTime<GameStageTipsView.Model>
    {
        [SerializeField, ArrayLabel(typeof(SDHGamePhase))]
        GameObject[] _phaseTips;

        [TestModel]
        public Model testModel;

        [EventQueueMessage("", "game.sdh.view")]
        [Serializable]
        public class Model
        {
            public SDHGamePhase phase;

            public Model()
            {
            }

            public Model(SDHGamePhase phase)
            {
                this.phase = phase;
            }
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            timeTaken = 0f;
            for (int i = 0; i < _phaseTips.Length; i++)
            {
                if (_phaseTips[i] != null)
                {
                    _phaseTips[i].SetActive(i == (int)model.phase);
                }
            }
        }
    }
}
