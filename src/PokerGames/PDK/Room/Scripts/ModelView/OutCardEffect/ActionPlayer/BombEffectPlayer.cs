/*
 * Bomb effect that starts two independent timers from the moment Play is called. After soundDelay
 * it fires the seat's audio event and vibrates. After blowAwayDelay it tells the layout helper to
 * blow away the other seats' played cards. The two delays are not chained, so either one may fire
 * first.
 */
using GameBase;
using PDK;
using UnityEngine;
using UnityEngine.UI;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer
{
    public class BombEffectPlayer : GameActionPlayer
    {        
        [SerializeField]
        private float soundDelay;

        [SerializeField]
        private float blowAwayDelay;

        [SerializeField]
        private FxLayoutHelper _layoutHelper;

        public override void Play(OutCardEffectModel model)
        {
            StartCoroutine(GameBase.EngineImport.PureCoroutine.Delay(() =>
            {
                audioEvent?.Invoke(model.viewSeat);
                PlayVibration();
            }, soundDelay));
            StartCoroutine(GameBase.EngineImport.PureCoroutine.Delay(() =>
            {
                _layoutHelper.BlowAwayOthersOutCards(model.viewSeat);
            }, blowAwayDelay));
        }
    }
}
