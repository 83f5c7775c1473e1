/*
 * Shows the game's short name and version from a config, and hides the whole object when the model
 * has no config.
 */
using static Common.GameConfig;
using Components;
using UnityEngine;
using UnityEngine.UI;

namespace Home3D
{
    /// <summary>
    /// 游戏和版本view
    /// </summary>
    public class GameTitleVersionView : ModelingViewInTime<GameTitleVersionView.Model>
    {
        [SerializeField] private Text titleTxt;
        [SerializeField] private Text versionTxt;
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // A null config hides the view, and the texts keep their last values.
            if(model.cfg == null){
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            titleTxt.text = model.cfg.ShortGameName;
            versionTxt.text = model.cfg.Version;
        }

        public class Model
        {
            public ConfigBase cfg;
        }
    }
}
