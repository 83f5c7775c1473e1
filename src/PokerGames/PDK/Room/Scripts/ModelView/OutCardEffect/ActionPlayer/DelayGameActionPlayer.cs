/*
 * Base for effects that wait a configured delay on a DOTween sequence and then call DelayPlay with
 * the same model. Subclasses implement DelayPlay instead of Play.
 */
using DG.Tweening;
using PDK;
using UnityEngine;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer
{
    public abstract class DelayGameActionPlayer : GameActionPlayer
    {
        [SerializeField]
        private float delay;
        protected abstract void DelayPlay(OutCardEffectModel model);
        public override void Play(OutCardEffectModel model)
        {
            DOTween.Sequence().AppendInterval(delay).AppendCallback(() =>
            {
                DelayPlay(model);
            });
        }
    }
}
