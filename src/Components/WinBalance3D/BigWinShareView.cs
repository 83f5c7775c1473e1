/*
 * Shows a big-win share tip and a per-game download image when a BigWinShareModel arrives; models
 * with isShow false leave the display unchanged. The tip fills tipFormat with the username and the
 * game's configured name.
 */
using UnityEngine;
using Cheers;
using Common;
using GameBase;

namespace Components.WinBalance3D
{
    public class BigWinShareView : ModelingViewInTime<BigWinShareModel>
    {
        public UI.FlagView shareTip;
        public UI.FlagView download;

        [ArrayLabel(typeof(GameType))]
        public Sprite[] downloadImgs;

        private const string tipFormat = "您的黄金岛好友<color=#F2E102>{0}</color>在{1}中大胜！";

        protected override void UpdateModel(BigWinShareModel model, ref float timeTaken)
        {
            if (!model.isShow)
            {
                return;
            }

            var gameName = Configs.GetGameConfig(model.gameSign).GameName;
            var tip = string.Format(tipFormat, model.username, gameName);
            
            shareTip.Show(tip, false);
            // The parsed game sign, cast to int, picks the image; an index past the end falls back
            // to 0, for example 5 with three images.
            var imgIdx = (int)GameSigns.Parse(model.gameSign);
            if (imgIdx >= downloadImgs.Length)
            {
                imgIdx = 0;
            }
            download.Show(downloadImgs[imgIdx]);
        }

        private void SetActive(bool isActive)
        {
            shareTip.Show(isActive);
            download.Show(isActive);
        }
    }
}
