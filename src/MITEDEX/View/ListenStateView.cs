/*
 * Reacts to listen-state updates for seat 0 only: sets the hand's ready-to-win flag and, when
 * playSound is set, switches to the ting music or back to the normal game music.
 */
using Components;
using Mahjong;

namespace MITEDEX.View
{
    public class ListenStateView : ModelingViewInTime<ListenStateModel>
    {
        [UnityEngine.SerializeField] private TileHand selfHand;

        protected override void UpdateModel(ListenStateModel model, ref float timeTaken)
        {
            if (model.seat != 0) return;
            selfHand.IsReadyToWin = model.isListen;
            if (model.playSound)
            {
                if (model.isListen)
                {
                    MahjongAudioSourceManager.Instance.PlayTingBGM();
                }
                else
                {
                    MahjongAudioSourceManager.Instance.startGame();
                }
            }
        }
    }
}
