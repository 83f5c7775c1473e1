/*
 * Shows the target after delay and fires the seat's audio event at the same moment. It hides the
 * target again after a further duration.
 */
using DG.Tweening;
using PDK;
using UnityEngine;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer
{
    public class SetActivePlayer : GameActionPlayer
    {
        public GameObject target;
        public float delay;
        public float duration;

        public override void Play(OutCardEffectModel model)
        {
            // With no target, nothing is scheduled and no audio plays.
            if (target == null)
            {
                return;
            }

            DOTween.Sequence()
                .AppendInterval(delay)
                .AppendCallback(() =>
                {
                    target.SetActive(true);
                    audioEvent?.Invoke(model.viewSeat);
                })
                .AppendInterval(duration)
                .AppendCallback(() =>
                {
                    target.SetActive(false);
                });
        }
    }
}
