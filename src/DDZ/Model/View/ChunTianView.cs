/*
 * Shows or hides the spring effect from a GameInfoModel. When isSpring is set, it also plays the
 * spring sound and reports _defaultTimeTaken as its time taken; otherwise it reports 0. Start
 * pushes a freshly constructed model.
 */
using Components;
using DDZ.Model;
using DDZ.View;
using UnityEngine;

namespace DDZ.Model.View
{
    public class ChunTianView : ModelingViewInTime<GameInfoModel>
    {
        
        /// <summary>
        /// 春天特效的GameObject
        /// </summary>
        [SerializeField] 
        private GameObject _springFx;

        void Start()
        {
            UpdateModel(new GameInfoModel());
        }


        protected override void UpdateModel(GameInfoModel model, ref float timeTaken)
        {
            //是否显示春天
            if (model.isSpring) {
                _springFx.SetActive(true);
                //播放声音
                DDZAudioSourceMgr.Instance.PlaySpringSfx();                
            }
            else {
                _springFx.SetActive(false);
            }

            // 停留时间(有春天特效则出现，否则不停留时间)
            timeTaken = model.isSpring ? _defaultTimeTaken : 0;
        }
    }
}
