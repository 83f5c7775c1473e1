/*
 * Sets up or clears a question. The question number widget is always refreshed, then the model
 * either resets the scene by hiding the tile pool and hand, or fills the pool with a code range
 * minus the excluded codes, wires tile selection back to the caller and builds the hand.
 */
using System;
using Components;
using MJSchool.UI;
using MJSchool.World;

namespace MJSchool.View
{
    [Serializable]
    [GameBase.EventQueueMessage("PrepareLevelModel", "game.mjschool.view")]
    public class PrepareLevelModel
    {
        public bool needReset;
        
        public int level;
        public int totalLevelNum;
        
        public int poolStartCode;
        public int poolEndCode;
        public int[] poolExcludedCodes;
    
        public int[] handCodes;
        public int answerCount;

        public Action<int, bool> onTileSelected;
    }
    
    
    public class PrepareLevelView : ModelingViewInTime<PrepareLevelModel>
    {
        [UnityEngine.SerializeField] private QuestionNumWidget _numUI;
        [UnityEngine.SerializeField] private SelectPool _pool;
        [UnityEngine.SerializeField] private QuestionHandTiles _hand;
        
        [TestModel]
        public PrepareLevelModel testModel;
    
        protected override void UpdateModel(PrepareLevelModel model, ref float timeTaken)
        {
            _numUI.UpdateData(model.level, model.totalLevelNum, model.answerCount);
        
            // A reset completes at once with zero time, while a real setup reports the base
            // class's default duration.
            timeTaken = model.needReset ? 0f : _defaultTimeTaken;
            if (!model.needReset)
            {
                _pool.gameObject.SetActive(true);
                _hand.gameObject.SetActive(true);

                _pool.Spawn(model.poolStartCode, model.poolEndCode, model.poolExcludedCodes);
                // Assignment replaces the previous level's selection callback instead of adding
                // another one.
                _pool.onTileSelected = model.onTileSelected;
                _hand.MakeHand(model.handCodes);
            }
            else
            {
                _pool.gameObject.SetActive(false);
                _hand.gameObject.SetActive(false);
            }
        }
    }
}
