/*
 * Plays the pass voice for the passing seat and reports waitDuration as the time taken. History
 * models do neither and leave timeTaken unchanged.
 */
using Components;
using DDZ.Model;
using DDZ.View;
using UnityEngine;

namespace DDZ.Model.View
{
    //不出牌时的view
    public class PassView : ModelingViewInTime<PassModel>
    {
        [SerializeField] private float waitDuration = 0.3f;

        protected override void UpdateModel(PassModel model, ref float timeTaken)
        {
            if (model.isHistory) {
                return;
            }
            //播放不要的操作
            DDZAudioSourceMgr.Instance.PlayBuYao(model.seat);
            timeTaken = waitDuration;
        }
    }
}
