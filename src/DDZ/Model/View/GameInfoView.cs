/*
 * In-game header that shows the called score and the bomb count from successive GameInfoModels. A
 * model with both values at -1 resets the view, and one with both at 0 plays the entrance
 * animation. Any other model updates only the values that differ from _cachedModel. Start sends
 * the -1/-1 model.
 */
using Components;
using Components.UIAnimation;
using DDZ.Model;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DDZ.Model.View
{
    /// <summary>
    /// 游戏信息界面，处理叫分、炸弹等数据的更新
    /// </summary>
    public class GameInfoView : ModelingViewInTime<GameInfoModel>
    {
        [SerializeField]
        private UIAnimationPlaylist _viewAnimation; //整体播放进入动画
        
        [SerializeField]
        private Text _txtAskedScore;
        
        [SerializeField]
        private RankTextEffect bombTextEffect;

        /// <summary>
        /// The last values shown. Each field is compared separately, so an unchanged value causes
        /// no text change or animation. The cache is replaced with a fresh model on reset.
        /// </summary>
        private GameInfoModel _cachedModel = new GameInfoModel();

        [TestModel("")]
        public GameInfoModel testModel;

        void Start()
        {
            UpdateModel(new GameInfoModel { askedScore = -1, bombCount = -1 });
        }
        private void ResetView() {
            _cachedModel = new GameInfoModel();
            _viewAnimation.ResetToStartState();
            _txtAskedScore.text = string.Empty;
            bombTextEffect.Hide();
        }

        protected override void UpdateModel(GameInfoModel model, ref float timeTaken)
        {
            if (model.askedScore == -1 && model.bombCount == -1) {
                //都是-1时，说明是来自开局时的重设
                ResetView();
                return;
            }

            // History updates at 0x return here so the entrance animation does not play;
            // other history updates still refresh the values.
            if (model.isHistory && model.askedScore == 0 && model.bombCount == 0) {
                //历史数据不播动画
                return;
            }

            //0倍
            if (model.askedScore == 0 && model.bombCount == 0) {
                //只有在进入0倍时才播放二倍场景的动画
                if (_viewAnimation != null)
                {
                    _viewAnimation.Play();
                }
                return;
            }

            // An askedScore of 0 or below clears the text. For example, 3 after 2 shows "3" and
            // plays its animation unless the update is history.
            if (_cachedModel.askedScore != model.askedScore)
            {
                if (model.askedScore > 0)
                {
                    _txtAskedScore.text = model.askedScore.ToString();
                    PlayAnimOnComponent(_txtAskedScore, model.isHistory);
                }
                else
                {
                    _txtAskedScore.text = string.Empty;
                }
                _cachedModel.askedScore = model.askedScore;
            }

            if (_cachedModel.bombCount != model.bombCount)
            {
                // Only positive counts are passed to the effect; the cache is updated either way.
                if (model.bombCount > 0)
                {
                    bombTextEffect.SetValue(model.bombCount);
                }
                _cachedModel.bombCount = model.bombCount;
            }
        }

        //播放动画
        private void PlayAnimOnComponent(Component comp, bool isHistory)
        {
            // History updates still set the text but skip the animation.
            if (comp == null || isHistory)
            {
                return;
            }
            var animation = comp.GetComponent<UIAnimationPlaylist>();
            if (animation != null)
            {
                animation.Play();
            }
        }
    }
}
