/*
 * Runs the beginner hint: each queued NewbieHelpModel makes the tile pool play its help-arrow
 * coroutine for the given answer codes, started on this view so it belongs to this view's
 * lifetime.
 */
using System;
using Components;
using MJSchool.World;

namespace MJSchool.View
{
    [Serializable]
    [GameBase.EventQueueMessage("NewbieHelpModel", "game.mjschool.view")]
    public class NewbieHelpModel
    {
        public int[] answers;
    }
    
    
    public class NewbieHelpView : ModelingViewInTime<NewbieHelpModel>
    {
        [UnityEngine.SerializeField] private SelectPool _pool;
        
        [TestModel]
        public NewbieHelpModel testModel;
        
        protected override void UpdateModel(NewbieHelpModel model, ref float timeTaken)
        {
            StartCoroutine(_pool.ShowHelpArrowsCo(model.answers));
        }
    }
}
