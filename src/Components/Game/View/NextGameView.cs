/*
 * Renders a NextGameModel: it shows or hides the panel, labels the next-game button and binds its
 * click, and shows each tip text only when it is non-empty.
 */
using Components.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Game.View
{
    public class NextGameView : ModelingViewInTime<NextGameModel>
    {
        public FlagView vNextGame;
        public GameObject rootTips;
        public Text vTips;
        public Text vHighlightTips;

        protected override void UpdateModel(NextGameModel model, ref float timeTaken)
        {
            gameObject.SetActive(model.show);

            // The listener replaces any earlier one and calls the onClick captured from this copy
            // of the model.
            vNextGame.Show(model.txtBtn ?? string.Empty).
                SetSingleListener(() => model.onClick());

            var hasTips = !string.IsNullOrEmpty(model.txtTips);
            var hasHighlightTips = !string.IsNullOrEmpty(model.txtHighlightTips);

            // The shared tips container is visible if either tip has text.
            rootTips.SetActive(hasTips || hasHighlightTips);

            vTips.text = model.txtTips ?? string.Empty;
            vTips.gameObject.SetActive(hasTips);
            vHighlightTips.text = model.txtHighlightTips ?? string.Empty;
            vHighlightTips.gameObject.SetActive(hasHighlightTips);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
