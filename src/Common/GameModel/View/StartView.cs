/*
 * Applies a StartModel by showing the start button, wiring its action and playing start audio,
 * optionally after a delay run as a tween.
 */
using DG.Tweening;
using Components;
using Components.Attributes;
using Components.UI;
using GameBase;

namespace Common.GameModel.View
{
    public class StartView : ModelingViewInTime<StartModel>
    {
        [AllowNone]
        public ButtonView btnReturn;

        protected override void UpdateModel(StartModel model, ref float timeTaken)
        {
            // A new model kills any pending delayed tween, so only the latest model ever takes
            // effect.
            DOTween.Kill(this);
            var delay = model.delayShow;
            if (delay > 0)
            {
                // Zeroing the delay before re-dispatching makes the delayed call take the
                // immediate path instead of scheduling again; e.g. delayShow 3 applies the model
                // once, after 3 seconds.
                model.delayShow = 0;  // hand over delayShow
                DOTween.Sequence().AppendInterval(delay)
                    .AppendCallback(
                        () =>
                        {
                            UpdateModel(model);
                        })
                    .SetId(this);

                return;
            }

            if (this.btnReturn != null)
            {
                this.btnReturn.gameObject.SetActive(model.canStart);
                this.btnReturn.SetSingleListener(() => model.onStart());
            }

            // Audio runs only when the model asks for it and the audio manager exists; the three
            // calls go in this order.
            if (model.useStartAudio && AudioSourceMgr.instance() != null)
            {
                AudioSourceMgr.instance().playGameStart();
                AudioSourceMgr.instance().startGame();
                AudioSourceMgr.instance().playBackground(1);
            }
        }
    }
}
